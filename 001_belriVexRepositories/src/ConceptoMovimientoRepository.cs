/*
 * Loads ConceptoMovimiento rows straight from the DbContext as a materialized list, using the
 * context held by the shared repository base.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace belriVex.Repositories
{
    public class ConceptoMovimientoRepository : RepositoryBase<ConceptoMovimiento>, IConceptoMovimientoRepository
    {
        public ConceptoMovimientoRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }
        /// <summary>
        /// No condition is added from parameters, so the dictionary does not narrow the query;
        /// ToList runs it at once.
        /// </summary>
        public IEnumerable<ConceptoMovimiento> ListConceptoMovimiento(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<ConceptoMovimiento>();
            return _applicationDbContext.ConceptoMovimiento.Where(predicate).ToList();
        }
    }
}
