/*
 * Extends IEntityServiceBase for UsuarioRolDTO with a dictionary-filtered listing that returns a
 * concrete List.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public interface IRolUsuarioService : IEntityServiceBase<UsuarioRolDTO>
    {
        List<UsuarioRolDTO> ListarRolUsuario(Dictionary<string, object> parameters);
    }
}
