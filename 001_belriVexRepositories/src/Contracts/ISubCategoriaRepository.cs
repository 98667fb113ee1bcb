/*
 * Repository contract for SubCategoria that adds one listing filtered through a parameter
 * dictionary to the base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ISubCategoriaRepository : IRepositoryBase<SubCategoria>
    {
        IEnumerable<SubCategoria> ListarSubCategoria(Dictionary<string, object> parameters);
    }
}
