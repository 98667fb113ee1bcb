/*
 * Defines the BienAlmacen repository contract, layering stock queries and writes over the generic
 * base contract. Most queries take a dictionary of named filters, while a few take a text query
 * with a warehouse id, a single id, or a commercial code string. Several members work on
 * stored-procedure shapes such as BienServicioStore, BienAlmacenStore and BienMovimientoStore
 * rather than on the entity. Writes cover inserting and updating from a BienServicio, bulk import
 * of store rows, and recording an initial inventory or a single movement.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;


namespace belriVex.Repositories
{
    public interface IBienAlmacenRepository : IRepositoryBase<BienAlmacen>
    {
        IEnumerable<BienAlmacen> ListarBienAlmacenExcel(Dictionary<string, object> parameters);

        IEnumerable<BienAlmacen> ListarBienAlmacen(Dictionary<string, object> parameters);
        IEnumerable<BienAlmacen> ListarBienAlmacenPOS(Dictionary<string, object> parameters);

        Task<IEnumerable<BienServicioStore>> ListarProductos(Dictionary<string, object> parameterList);

        Task<IEnumerable<BienAlmacen>> ListarBienServicio(Dictionary<string, object> parameters);
        Task<IEnumerable<BienAlmacen>> ListarVentaRapida(Dictionary<string, object> parameters);
        Task<IEnumerable<BienAlmacen>> ListarBienAlmacen(string query, int almacenId);
        Task<IEnumerable<BienAlmacen>> ListarBienPrecios(Dictionary<string, object> parameters);
        IEnumerable<BienAlmacen> ListarStockValorizado(Dictionary<string, object> parameters);
        Task<IEnumerable<BienServicioStore>> ListarBienAlmacenStore(Dictionary<string, object> parameters);
        BienAlmacen BienAlmacenById(int bienAlmacenId);
        Task InsertarBienAlmacen(BienServicio bienServicio);
        /// <summary>
        /// Unlike InsertarBienAlmacen, the update also receives the almacenId the BienServicio is
        /// applied to.
        /// </summary>
        Task UpdateBienAlmacen(BienServicio bienServicio, int almacenId);
        Task<BienAlmacen> GetBienAlmacen(Dictionary<string, object> parameters);
        BienAlmacen RefrecarBienes(Dictionary<string, object> parameters);
        Task<List<BienAlmacenStore>> ImportarBienAlmacen(List<BienAlmacenStore> stores);
        Task<BienMovimientoStore> InsertarInventarioInicial(List<BienMovimientoStore> stores);
        Task<BienMovimientoStore> InsertarMovimientoAlmacen(BienMovimientoStore entidad);
        Task<IEnumerable<BienAlmacen>> ListarBienAlmacenRegistro(Dictionary<string, object> parameters);

        BienAlmacen GetBienAlmacen(string codigoComercial);
    }
}
