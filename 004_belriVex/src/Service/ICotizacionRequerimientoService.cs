/*
 * Extends IEntityServiceBase<CotizacionRequerimientoDTO>, and also lists
 * CotizacionRequerimientoBienDTO items. It declares ReporteCotizacion with the same signature as
 * ICotizacionRequerimientoBienService. Lookups are by integer id or string codigo.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface ICotizacionRequerimientoService : IEntityServiceBase<CotizacionRequerimientoDTO>
    {
        IEnumerable<CotizacionRequerimientoDTO> ListarCotizacion(Dictionary<string, object> parameters);
        IEnumerable<CotizacionRequerimientoBienDTO> ListarCotizacionBien(Dictionary<string, object> parameters);
        CotizacionRequerimientoDTO CotizacionGetById(int id);
        CotizacionRequerimientoDTO CotizacionRequerimiento(string codigo);
        /// <summary>
        /// Insert and update return a bare Task, so callers must await them to observe completion
        /// or an exception.
        /// </summary>
        Task InsertarCotizacion(CotizacionRequerimientoDTO cotizacionRequerimiento);
        Task ActualizarCotizacion(CotizacionRequerimientoDTO cotizacionRequerimiento);
        EntidadViewModel ReporteCotizacion(int cotizacionId);
    }
}
