/*
 * Loads balance lines for reading, optionally narrowed to one parent balance through the "saldoId"
 * key, with each line's PlanContable navigation filled in; the database context comes from the
 * base repository.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using belriVex.Infra.Factory;
using System.Linq.Expressions;
using System.Linq;

namespace belriVex.Repositories
{
    public class SaldoItemRepository : RepositoryBase<SaldoItem>, ISaldoItemRepository
    {
        public SaldoItemRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public IEnumerable<SaldoItem> ListarSaldoItem(Dictionary<string, object> parameters)
        {
          

            Expression<System.Func<SaldoItem, bool>> query = PredicateBuilder.True<SaldoItem>();
            // Without the key the base predicate is used unchanged; the value goes through
            // Convert.ToInt32, so a non-numeric string throws FormatException.
            if (parameters.ContainsKey("saldoId"))
            {
                int saldoId = System.Convert.ToInt32(parameters["saldoId"]);
                query = query.And(x => x.SaldoId == saldoId);
            }
           
            return _applicationDbContext.SaldoItem
                .Include(a => a.PlanContable)
                .Where(query).ToList();
        }
    }
}
