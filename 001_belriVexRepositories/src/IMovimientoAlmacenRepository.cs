/*
 * Defines the MovimientoAlmacen repository contract over the generic base contract, covering
 * inventories, ingresos, general movements and transfers. Each write takes a MovimientoAlmacen and
 * returns one: ImportarIventario and ImportarIngreso run synchronously, and the insert, update and
 * approve methods are asynchronous. Transfers have their own insert, update and approve trio,
 * while AprobarInventario and AprobarIngreso take only an id. The listings are synchronous and
 * filter by dictionary, and BuscarInventarioId and BuscarMovimientoId fetch one row by integer id
 * asynchronously.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;
using System.Data.Entity;
using System.Threading.Tasks;


namespace belriVex.Repositories
{
    public interface IMovimientoAlmacenRepository : IRepositoryBase<MovimientoAlmacen>
    {
        MovimientoAlmacen ImportarIventario(MovimientoAlmacen movimiento);
        MovimientoAlmacen ImportarIngreso(MovimientoAlmacen movimiento);
        Task<MovimientoAlmacen> InsertarIventario(MovimientoAlmacen movimiento);
        Task<MovimientoAlmacen> ActualizarIventario(MovimientoAlmacen movimiento);
        Task<MovimientoAlmacen> InsertarMovimiento(MovimientoAlmacen movimiento);
        Task<MovimientoAlmacen> InsertarTransferencia(MovimientoAlmacen movimiento);
        Task<MovimientoAlmacen> ActualizarTransferencia(MovimientoAlmacen movimiento);
        Task<MovimientoAlmacen> AprobarTransferencia(MovimientoAlmacen movimiento);
        Task<MovimientoAlmacen> AprobarInventario(int movimientoAlmacenId);
        Task<MovimientoAlmacen> AprobarIngreso(int movimientoAlmacenId);
        IEnumerable<MovimientoAlmacen> ListarInventario(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacen> ListarMovimiento(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacen> ListarTransferencia(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacen> ListarRecepcionTransferencia(Dictionary<string, object> parameters);
        Task<MovimientoAlmacen> BuscarInventarioId(int id);   
        Task<MovimientoAlmacen> BuscarMovimientoId(int id);
    }
}
