/*
 * Extends IEntityServiceBase for TablaDTO with one listing whose filters are passed as a
 * string-to-object dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public interface ITablaService : IEntityServiceBase<TablaDTO>
    {
        IEnumerable<TablaDTO> ListarTabla(Dictionary<string, object> parameters);
    }
}
