/*
 * Repository contract for TipoMovimiento: IRepositoryBase plus a lookup of one record by codigo.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface ITipoMovimientoRepository : IRepositoryBase<TipoMovimiento>
    {
        TipoMovimiento GetTipoMovimiento(string codigo);
    }
}
