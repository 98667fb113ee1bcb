/*
 * Repository for Periodo whose filters build no conditions: BuildWhere and ListarPeriodo both use
 * only the starting predicate. SearchFor therefore returns the whole set through ExecuteSearch
 * with the given orderBy, and ListarPeriodo returns it directly.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class PeriodoRepository : RepositoryBase<Periodo>, IPeriodoRepository 
    {
        public PeriodoRepository(ApplicationDbContext ApplicationDbContext) : base(ApplicationDbContext)
        {

        }

        /// <summary>
        /// An empty array gives ExecuteSearch no related entities to load with each Periodo.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { };
        }
        public override Expression<Func<Periodo, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            // parameterList adds nothing to the predicate, so keys passed to SearchFor do not
            // narrow the result.
            Expression<Func<Periodo, bool>> query = PredicateBuilder.True<Periodo>();

            return query;
        }

        public override List<Periodo> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
        public IEnumerable<Periodo> ListarPeriodo(Dictionary<string, object> parameters)
        {
            Expression<Func<Periodo, bool>> query = PredicateBuilder.True<Periodo>();
           
            // ToList runs the query at once, so callers get every Periodo row in memory rather
            // than a deferred query.
            return _applicationDbContext.Periodo.Where(query).ToList();
        }

    }
}
