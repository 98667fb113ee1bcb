using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.ViewModel;

namespace belriVex.Service
{
    /// <summary>
    /// Items of the sales documents and the printed document built from them.
    /// </summary>
    public interface IOrdenItemService : IEntityServiceBase<OrdenItemDTO>
    {
        IEnumerable<OrdenItemDTO> ListarOrdenItem(Dictionary<string, object> parameters);
        OrdenItemDTO DeleteItem(int ordenItemId);
        EntidadViewModel ReporteFactura(int ordenId);
        EntidadViewModel ReporteBoleta(int ordenId);
        EntidadViewModel ReporteNotaVenta(int ordenId);
        EntidadViewModel ReporteNotaCredito(int ordenId);
    }
}
