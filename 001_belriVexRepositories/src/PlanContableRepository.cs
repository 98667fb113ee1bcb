/*
 * Builds the chart-of-accounts search from an optional key dictionary. Each recognised key adds
 * one more condition to a predicate that starts as always-true, and the combined filter runs as a
 * single query against _DbSet.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    /// <summary>
    /// Chart of accounts.
    /// </summary>
    public class PlanContableRepository : RepositoryBase<PlanContable>, IPlanContableRepository
    {
        public PlanContableRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// "codigo" and "nombre" match substrings; "query" (type-ahead) matches either of them.
        /// Sorted by account code.
        /// </summary>
        public IEnumerable<PlanContable> ListarPlanContable(Dictionary<string, object> parameters)
        {
            // Starting from True means an empty dictionary returns every account, and each key
            // that is present narrows the result through And.
            var predicate = PredicateBuilder.True<PlanContable>();
            if (parameters.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.Codigo.Contains(codigo));
            }
            if (parameters.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameters["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(nombre));
            }
            // The type-ahead key combines with the others. With codigo "10" and query "caja", an
            // account must contain "10" in its code and also contain "caja" in its code or name.
            if (parameters.ContainsKey("query"))
            {
                string query = Convert.ToString(parameters["query"]);
                predicate = predicate.And(x => x.Codigo.Contains(query) || x.Nombre.Contains(query));
            }
            // ToList runs the query here, so callers get a materialised list sorted by Codigo.
            return _DbSet.Where(predicate).OrderBy(x => x.Codigo).ToList();
        }
    }
}
