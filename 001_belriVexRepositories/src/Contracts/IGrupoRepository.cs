/*
 * Repository contract for Grupo that adds one listing driven by a parameter dictionary to the base
 * members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IGrupoRepository : IRepositoryBase<Grupo>
    {
        IEnumerable<Grupo> ListarGrupo(Dictionary<string, object> parameters);
    }
}
