/*
 * Adds one list query taking a parameter dictionary to the generic TipoNotaDTO entity service.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ITipoNotaService : IEntityServiceBase<TipoNotaDTO>
    {
        IEnumerable<TipoNotaDTO> ListarTipoNota(Dictionary<string, object> parameters);
    }
}
