/*
 * Repository contract for TipoOperacion: IRepositoryBase plus a lookup of one record by codigo.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface ITipoOperacionRepository : IRepositoryBase<TipoOperacion>
    {
        TipoOperacion GetTipoOperacion(string codigo);
    }
}
