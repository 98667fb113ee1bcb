/*
 * Connects Linea to the generic RepositoryBase search. No related entities are loaded and no
 * filter is built, so SearchFor returns every line whatever parameters it receives.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class LineaRepository : RepositoryBase<Linea>, ILineaRepository
    {
       
        public LineaRepository(ApplicationDbContext applicationDbContext)
           : base(applicationDbContext)
        {

        }

        public override string[] IncludeEntity()
        {
            return new string[]
            {

            };
        }

        /// <summary>
        /// Returns an always-true predicate, so every key in parameterList is ignored.
        /// </summary>
        public override Expression<Func<Linea, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<Linea, bool>> criteria = PredicateBuilder.True<Linea>();

            return criteria;
        }

        /// <summary>
        /// pageCount is unused. Only orderBy reaches ExecuteSearch.
        /// </summary>
        public override List<Linea> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

    }
}
