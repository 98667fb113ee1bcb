/*
 * Defines the CotizacionRequerimiento repository contract: a dictionary-filtered listing, lookup
 * by integer id or by codigo string, and asynchronous insert and update that each return a
 * CotizacionRequerimiento. ReporteCotizacion returns CotizacionRequerimientoBien rows, with the
 * same signature as in ICotizacionRequerimientoBienRepository.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface ICotizacionRequerimientoRepository : IRepositoryBase<CotizacionRequerimiento>
    {
        IEnumerable<CotizacionRequerimiento> ListarCotizacion(Dictionary<string, object> parameters);
        CotizacionRequerimiento CotizacionGetById(int id);
        CotizacionRequerimiento CotizacionRequerimiento(string codigo);
        Task<CotizacionRequerimiento> InsertarCotizacion(CotizacionRequerimiento cotizacionRequerimiento);
        Task<CotizacionRequerimiento> ActualizarCotizacion(CotizacionRequerimiento cotizacionRequerimiento);
        IEnumerable<CotizacionRequerimientoBien> ReporteCotizacion(int cotizacionId);
    }
}
