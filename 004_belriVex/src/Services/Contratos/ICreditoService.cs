/*
 * Builds on IServiceBase for CreditoDTO and adds one listing filtered by a string-keyed parameter
 * dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ICreditoService : IServiceBase<CreditoDTO>
    {
        IEnumerable<CreditoDTO> ListarCredito(Dictionary<string, object> parameters);
    }
}
