/*
 * TipoUsuario service contract, adding nothing to IEntityServiceBase<TipoUsuarioDTO>.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    public interface ITipoUsuarioService : IEntityServiceBase<TipoUsuarioDTO>
    {
    }
}
