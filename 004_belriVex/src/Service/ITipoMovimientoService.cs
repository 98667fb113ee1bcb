/*
 * Extends IEntityServiceBase for TipoMovimientoDTO with a lookup that takes a string code and
 * returns one DTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    public interface ITipoMovimientoService : IEntityServiceBase<TipoMovimientoDTO>
    {
        TipoMovimientoDTO GetTipoMovimiento(string codigo);
    }
}
