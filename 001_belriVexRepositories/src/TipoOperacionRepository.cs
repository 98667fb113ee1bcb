/*
 * Provides TipoOperacion lookups. SearchFor feeds ExecuteSearch no includes and a predicate with
 * no added conditions. GetTipoOperacion finds one row by code while ignoring surrounding spaces.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class TipoOperacionRepository : RepositoryBase<TipoOperacion>, ITipoOperacionRepository
    {

        public TipoOperacionRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        public override System.String[] IncludeEntity()
        {
            return new string[] { };
        }

        /// <summary>
        /// parameterList is not consulted, so any keys passed to SearchFor leave the result
        /// unfiltered.
        /// </summary>
        public override Expression<System.Func<TipoOperacion, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var query = PredicateBuilder.True<TipoOperacion>();
            return query;
        }

        public override List<TipoOperacion> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        public TipoOperacion GetTipoOperacion(string codigo)
        {
            // Both sides are trimmed, so " VTA " and "VTA" match. Only leading and trailing spaces
            // are removed, so inner spacing must still agree. FirstOrDefault returns null when
            // nothing matches.
            return _applicationDbContext.TipoOperacion.Where(x => x.Codigo.Trim() == codigo.Trim()).FirstOrDefault();
        }


    }
}
