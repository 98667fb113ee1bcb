/*
 * Extends IEntityServiceBase for RolDTO; its listing returns a concrete List rather than an
 * IEnumerable.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public interface IRolService : IEntityServiceBase<RolDTO>
    {
        List<RolDTO> ListarRol(Dictionary<string, object> parameters);
    }
}
