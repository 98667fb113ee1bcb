/*
 * Extends the SorteoDTO entity service with CrearSorteo, UpdateSorteo and ResultSorteo, each
 * taking and returning a SorteoDTO, plus a list query; GetSorteo fetches one record by parameter
 * dictionary or by integer id.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISorteoService : IEntityServiceBase<SorteoDTO>
    {
        IEnumerable<SorteoDTO> ListarSorteo(Dictionary<string, object> parameters);
        SorteoDTO CrearSorteo(SorteoDTO sorteoDTO);
        SorteoDTO UpdateSorteo(SorteoDTO sorteoDTO);
        SorteoDTO ResultSorteo(SorteoDTO sorteoDTO);
        SorteoDTO GetSorteo(Dictionary<string, object> parameters);
        SorteoDTO GetSorteo(int sorteoId);
    }
}
