/*
 * Extends IEntityServiceBase for TipoPrecioDTO with a lookup by string code that returns one DTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    public interface ITipoPrecioService : IEntityServiceBase<TipoPrecioDTO>
    {
        TipoPrecioDTO GetTipoPrecio(string codigo);
    }
}
