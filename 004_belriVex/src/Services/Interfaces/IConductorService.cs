/*
 * Builds on IServiceBase for ConductorDTO, adding one list query that takes a parameter
 * dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Interfaces
{
    public interface IConductorService : IServiceBase<ConductorDTO>
    {
        IEnumerable<ConductorDTO> ListarConductor(Dictionary<string, object> paramters);
    }
}
