/*
 * Extends the generic SaldoPuntajeDTO entity service with one list query taking a parameter
 * dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISaldoPuntajeService : IEntityServiceBase<SaldoPuntajeDTO>
    {
        IEnumerable<SaldoPuntajeDTO> ListarSaldoPuntaje(Dictionary<string, object> parameters);
    }
}
