/*
 * Builds on IServiceBase for SaldoItemDTO, adding a single list query driven by a parameter
 * dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISaldoItemService : IServiceBase<SaldoItemDTO>
    {
        IEnumerable<SaldoItemDTO> ListarSaldoItem(Dictionary<string, object> parameters);
    }
}
