/*
 * Repository contract for TipoPrecio that adds a single lookup by string code and a listing
 * filtered by parameter dictionary.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ITipoPrecioRepository : IRepositoryBase<TipoPrecio>
    {
        TipoPrecio GetTipoPrecio(string codigo);
        IEnumerable<TipoPrecio> ListarTipoPrecio(Dictionary<string, object> parameters);
    }
}
