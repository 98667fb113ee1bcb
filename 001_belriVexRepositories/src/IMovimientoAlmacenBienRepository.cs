/*
 * Defines the MovimientoAlmacenBien repository contract, made up of listings only. Three
 * synchronous listings take a filter dictionary, and a fourth, ReporteAlmacenBien, takes a single
 * movimientoBienId. ListarmovAlmacenBien is the only asynchronous one.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;
using System.Data.Entity;
using System.Threading.Tasks;


namespace belriVex.Repositories
{
    public interface IMovimientoAlmacenBienRepository : IRepositoryBase<MovimientoAlmacenBien>
    {
        IEnumerable<MovimientoAlmacenBien> ListarMovimientoBien(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenBien> ReporteAlmacenBien(int movimientoBienId);
        IEnumerable<MovimientoAlmacenBien> ListarOrdenItem(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenBien> ListarMovimiento(Dictionary<string, object> parameters);
        Task<IEnumerable<MovimientoAlmacenBien>> ListarmovAlmacenBien(Dictionary<string, object> parameters);

    }
}
