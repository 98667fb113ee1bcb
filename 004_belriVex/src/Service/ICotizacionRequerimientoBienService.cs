/*
 * Extends IEntityServiceBase<CotizacionRequerimientoBienDTO> with a report returning an
 * EntidadViewModel for one cotizacionId and a dictionary-filtered listing.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface ICotizacionRequerimientoBienService : IEntityServiceBase<CotizacionRequerimientoBienDTO>
    {
        EntidadViewModel ReporteCotizacion(int cotizacionId);
        IEnumerable<CotizacionRequerimientoBienDTO> ListarCotizacionBien(Dictionary<string, object> parametersList);
    }
}
