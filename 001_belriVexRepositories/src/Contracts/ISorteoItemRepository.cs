/*
 * Repository contract for SorteoItem that adds one listing filtered through a parameter dictionary
 * to the base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ISorteoItemRepository : IRepositoryBase<SorteoItem>
    {
        IEnumerable<SorteoItem> ListarSorteoItem(Dictionary<string, object> parameters);
    }
}
