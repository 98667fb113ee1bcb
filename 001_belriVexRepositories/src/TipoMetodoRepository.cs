/*
 * Returns the TipoMetodo set as a materialized list, with no filter conditions added and no
 * related entities loaded.
 */
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class TipoMetodoRepository : RepositoryBase<TipoMetodo>,ITipoMetodoRepository
    {
        public TipoMetodoRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        /// <summary>
        /// ToList runs the query immediately, so the caller receives the rows loaded at call time
        /// rather than a deferred query.
        /// </summary>
        public IEnumerable<TipoMetodo> ListarTipoMetodo()
        {

            var query = PredicateBuilder.True<TipoMetodo>();

            return _applicationDbContext.TipoMetodo.Where(query).ToList();
        }
    }
}
