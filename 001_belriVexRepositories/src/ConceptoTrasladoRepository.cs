/*
 * Serves ConceptoTraslado searches through the base repository's hook methods. SearchFor asks
 * IncludeEntity for navigations to load and BuildWhere for a filter, then passes both, with the
 * sort key, to ExecuteSearch.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class ConceptoTrasladoRepository : RepositoryBase<ConceptoTraslado>, IConceptoTrasladoRepository
    {
        public ConceptoTrasladoRepository(ApplicationDbContext applicationContext) : base(applicationContext) { }
        /// <summary>
        /// An empty array requests no related entities on the SearchFor path.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { };
        }
        /// <summary>
        /// No keys are read from parameterList, so the PredicateBuilder.True starting point is
        /// returned unchanged.
        /// </summary>
        public override Expression<Func<ConceptoTraslado, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<ConceptoTraslado>();
            return predicate;
        }
        public override List<ConceptoTraslado> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
    }
}
