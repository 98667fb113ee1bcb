/*
 * Adds to IEntityServiceBase over PeriodoDTO one listing whose filters arrive as a string-keyed
 * dictionary of objects.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public interface IPeriodoService : IEntityServiceBase<PeriodoDTO>
    {
        IEnumerable<PeriodoDTO> ListarPeriodo(Dictionary<string, object> parameters);
    }
}
