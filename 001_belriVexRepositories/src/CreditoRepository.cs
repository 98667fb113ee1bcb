/*
 * Lists credit records with their company and client loaded eagerly, running the query at once
 * through ToList.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class CreditoRepository : RepositoryBase<Credito>, ICreditoRepository
    {
        #region Constructor

        public CreditoRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }
        #endregion

        public IEnumerable<Credito> ListarCredito(Dictionary<string, object> parameters)
        {
            // No condition is added to the starting predicate before the query runs.
            var predicate = PredicateBuilder.True<Credito>();
            var credito = _applicationDbContext.Credito.
                                                Include(a => a.Empresa).
                                                Include(a => a.Cliente).Where(predicate).ToList();
            return credito;
        }

    }
}
