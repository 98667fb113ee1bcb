/*
 * Repository contract for Serie. It adds two separate listings, both taking a parameter
 * dictionary, and callers choose between them by member name.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;


namespace belriVex.Repositories.Contracts
{
    public interface ISerieRepository : IRepositoryBase<Serie>
    {
        IEnumerable<Serie> ListarSerie(Dictionary<string, object> parameters);
        IEnumerable<Serie> ListarSerieVenta(Dictionary<string, object> parameters);        
    }
}
