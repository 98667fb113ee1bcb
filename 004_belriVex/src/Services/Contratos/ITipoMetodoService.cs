/*
 * Extends the generic TipoMetodoDTO entity service with a parameterless call listing TipoMetodoDTO
 * records.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ITipoMetodoService : IEntityServiceBase<TipoMetodoDTO>
    {
        IEnumerable<TipoMetodoDTO> ListarTipoMetodo();
    }
}
