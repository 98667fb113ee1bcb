/*
 * Repository contract over UsuarioRol: IRepositoryBase plus ListarRolUsuario, a List filtered by
 * named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    public interface IRolUsuarioRepository : IRepositoryBase<UsuarioRol>
    {
        List<UsuarioRol> ListarRolUsuario(Dictionary<string, object> parameters);
    }
}
