/*
 * Builds on IServiceBase for GrupoDTO and adds one listing whose filters arrive as a parameter
 * dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IGrupoService : IServiceBase<GrupoDTO>
    {
        IEnumerable<GrupoDTO> ListarGrupo(Dictionary<string, object> parameters);
    }
}
