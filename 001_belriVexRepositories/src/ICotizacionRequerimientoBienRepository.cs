/*
 * Defines the CotizacionRequerimientoBien repository contract: a report listing keyed by a
 * cotizacionId and a listing filtered by a dictionary.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface ICotizacionRequerimientoBienRepository : IRepositoryBase<CotizacionRequerimientoBien>
    {
        IEnumerable<CotizacionRequerimientoBien> ReporteCotizacion(int cotizacionId);
        IEnumerable<CotizacionRequerimientoBien> ListarCotizacionBien(Dictionary<string, object> parameters);
    }
}
