/*
 * Extends IServiceBase for SaldoDTO with a dictionary-driven list query and CreateSaldo, which
 * takes and returns a SaldoDTO.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISaldoService : IServiceBase<SaldoDTO>
    {
        IEnumerable<SaldoDTO> ListarSaldo(Dictionary<string, object> parameters);
        SaldoDTO CreateSaldo(SaldoDTO saldoDTO);
    }
}
