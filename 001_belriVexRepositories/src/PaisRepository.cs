/*
 * Repository for Pais that applies no filtering: BuildWhere builds no conditions and IncludeEntity
 * names no related entities, so SearchFor hands ExecuteSearch an unconditional predicate and only
 * the orderBy value shapes the result.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using System;
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class PaisRepository : RepositoryBase<Pais>, IPaisRepository 
    {
        public PaisRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }

        /// <summary>
        /// Returns the starting predicate unchanged, so keys in parameterList have no effect on the
        /// result.
        /// </summary>
        public override Expression<Func<Pais, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<Pais, bool>> query = PredicateBuilder.True<Pais>();
            return query;
        }

        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        public override List<Pais> SearchFor(Dictionary<string,object> parameterList,int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

    }
}
