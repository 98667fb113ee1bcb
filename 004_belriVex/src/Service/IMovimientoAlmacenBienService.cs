/*
 * Like IBienPrecioService, this derives from IServiceBase in the Core namespace, here over
 * MovimientoAlmacenBienDTO. Both listings and ReporteAlmacenBien are synchronous.
 * ReporteInventario and the two exports are asynchronous, and the exports yield raw bytes.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IMovimientoAlmacenBienService : IServiceBase<MovimientoAlmacenBienDTO>
    {
        IEnumerable<MovimientoAlmacenBienDTO> ListarMovimientoBien(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenBienDTO> ListarOrdenItem(Dictionary<string, object> parameters);
        EntidadViewModel ReporteAlmacenBien(int movimientoBienId);
        Task<EntidadViewModel> ReporteInventario(Dictionary<string, object> parameters);
        Task<byte[]> ExportTransferencia(Dictionary<string, object> parameters);
        Task<byte[]> ExportCompras(Dictionary<string, object> parameters);
    }
}
