/*
 * Extends IEntityServiceBase<MovimientoAlmacenDTO> with inventory, salida, transferencia and
 * ingreso operations. Insert, update and approve methods are asynchronous. Most return the
 * resulting MovimientoAlmacenDTO, but InsertarMovimiento, ActualizarTransferencia and
 * AprobarTransferencia return only a Task that callers must await. Listings take a parameter
 * dictionary and run synchronously, while the three lookups by id are asynchronous.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IMovimientoAlmacenService : IEntityServiceBase<MovimientoAlmacenDTO>
    {
        Task<MovimientoAlmacenDTO> InsertarInventario(MovimientoAlmacenDTO ordenDTO);
        Task<MovimientoAlmacenDTO> InsertarSalidas(MovimientoAlmacenDTO ordenDTO);
        Task<MovimientoAlmacenDTO> ActualizarIventario(MovimientoAlmacenDTO ordenDTO);
        Task InsertarMovimiento(MovimientoAlmacenDTO movimiento);
        Task<MovimientoAlmacenDTO> InsertarTransferencia(MovimientoAlmacenDTO movimiento);
        Task ActualizarTransferencia(MovimientoAlmacenDTO movimiento);
        /// <summary>
        /// AprobarTransferencia takes the whole DTO, whereas AprobarInventario and AprobarIngresos
        /// take only an integer id.
        /// </summary>
        Task AprobarTransferencia(MovimientoAlmacenDTO movimiento);
        Task<MovimientoAlmacenDTO> AprobarInventario(int movimientoAlmacenId);
        Task<MovimientoAlmacenDTO> AprobarIngresos(int movimientoAlmacenId);
        IEnumerable<MovimientoAlmacenDTO> ListarInventario(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenDTO> ListarMovimiento(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenDTO> ListarTransferencia(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenDTO> ListarRecepcionTransferencia(Dictionary<string, object> parameters);
        Task<MovimientoAlmacenDTO> BuscarInventarioId(int id);
        Task<MovimientoAlmacenDTO> BuscarMovimientoId(int id);
        Task<MovimientoAlmacenDTO> BuscarTransferenciaId(int id);
        /// <summary>
        /// Both Excel imports share one signature: rows as BienAlmacenStoreModel plus almacenId,
        /// susursalId, periodoEmpresaId and personaId. Both are synchronous and return nothing.
        /// </summary>
        void ImportarInventarioExcel(List<BienAlmacenStoreModel> listModel, int almacenId, int susursalId,
            int periodoEmpresaId, int personaId);

        void ImportarIngresoExcel(List<BienAlmacenStoreModel> listModel, int almacenId, int susursalId,
            int periodoEmpresaId, int personaId);
    }
}
