/*
 * Repository contract for Sorteo. Create, update and result calls each take a Sorteo and return
 * one. GetSorteo is overloaded to look up by parameter dictionary or by sorteoId.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ISorteoRepository : IRepositoryBase<Sorteo>
    {
        IEnumerable<Sorteo> ListarSorteo(Dictionary<string, object> parameters);
        Sorteo CrearSorteo(Sorteo sorteo);
        Sorteo UpdateSorteo(Sorteo sorteo);
        Sorteo ResultSorteo(Sorteo sorteo);
        Sorteo GetSorteo(Dictionary<string, object> parameters);
        Sorteo GetSorteo(int sorteoId);
    }
}
