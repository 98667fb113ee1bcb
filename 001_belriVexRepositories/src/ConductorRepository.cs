/*
 * Serves Conductor data two ways. SearchFor goes through the base class's ExecuteSearch, using
 * IncludeEntity and BuildWhere. ListarConductor queries the Conductor set directly. Neither path
 * adds a filter from the supplied dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class ConductorRepository : RepositoryBase<Conductor>, IConductorRepository
    {
        public ConductorRepository(ApplicationDbContext applicationContext) : base(applicationContext) { }
        /// <summary>
        /// No navigation names are listed, so nothing related is requested for loading.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { };
        }
        /// <summary>
        /// parameterList is not consulted; the starting predicate is returned as is.
        /// </summary>
        public override Expression<Func<Conductor, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<Conductor>();
            return predicate;
        }
        public override List<Conductor> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
        /// <summary>
        /// ToList runs the query here, so callers get the materialized rows rather than a deferred
        /// query.
        /// </summary>
        public IEnumerable<Conductor> ListarConductor(Dictionary<string, object> paramters)
        {
            {
                var predicate = PredicateBuilder.True<Conductor>();
                return _applicationDbContext.Conductor.Where(predicate).ToList();
            }
        }
    }
}
