/*
 * Extends IEntityServiceBase for TipoOperacionDTO with a lookup that takes a string code and
 * returns one DTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    public interface ITipoOperacionService : IEntityServiceBase<TipoOperacionDTO>
    {
        TipoOperacionDTO GetTipoOperacion(string codigo);
    }
}
