/*
 * Repository contract for TipoUsuario that adds nothing to IRepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface ITipoUsuarioRepository : IRepositoryBase<TipoUsuario>
    {
    }
}
