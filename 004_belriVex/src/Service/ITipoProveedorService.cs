/*
 * The entity type here is TipoPersonaDTO; GetTipoProveedor returns a single DTO selected by a
 * dictionary of named parameters.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public interface ITipoProveedorService : IEntityServiceBase<TipoPersonaDTO>
    {
        TipoPersonaDTO GetTipoProveedor(Dictionary<string, object> parameters);
    }
}
