/*
 * The entity type here is SucursalPersonalDTO, and the contract adds one listing filtered by a
 * string-keyed parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public interface ISucursalUsuarioService : IEntityServiceBase<SucursalPersonalDTO>
    {
        IEnumerable<SucursalPersonalDTO> ListarSucursalPersonal(Dictionary<string, object> parameters);
    }
}
