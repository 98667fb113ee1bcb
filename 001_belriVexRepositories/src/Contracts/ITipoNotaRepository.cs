/*
 * Repository contract for TipoNota that adds one listing filtered through a parameter dictionary
 * to the base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ITipoNotaRepository : IRepositoryBase<TipoNota>
    {
        IEnumerable<TipoNota> ListarTipoNota(Dictionary<string, object> parameters);
    }
}
