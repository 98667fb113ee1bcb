/*
 * Extends the VentaSaldoItemDTO entity service with one dictionary-driven list, named
 * ListarSaldoItem as in ISaldoItemService.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IVentaSaldoItemService : IEntityServiceBase<VentaSaldoItemDTO>
    {
        IEnumerable<VentaSaldoItemDTO> ListarSaldoItem(Dictionary<string, object> parameters);
    }
}
