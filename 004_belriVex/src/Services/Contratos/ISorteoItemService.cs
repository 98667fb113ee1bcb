/*
 * Extends the generic SorteoItemDTO entity service with one list query taking a parameter
 * dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISorteoItemService : IEntityServiceBase<SorteoItemDTO>
    {
        IEnumerable<SorteoItemDTO> ListarSorteoItem(Dictionary<string, object> parameters);
    }
}
