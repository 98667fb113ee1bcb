/*
 * Reads VentaSaldoItem rows through the shared ApplicationDbContext, optionally narrowed to one
 * sale balance, and loads each item's UnidadMedida in the same query.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

namespace belriVex.Repositories
{
  public  class VentaSaldoItemRepository : RepositoryBase<VentaSaldoItem>, IVentaSaldoItemRepository, IRepositoryBase<VentaSaldoItem>

    {

        public VentaSaldoItemRepository(ApplicationDbContext applicationContext)
          : base(applicationContext)
        { }

        public IEnumerable<VentaSaldoItem> ListarSaldoItem(Dictionary<string, object> parameters)
        {
            Expression<Func<VentaSaldoItem, bool>> expression = PredicateBuilder.True<VentaSaldoItem>();
            // Without a ventaSaldoId key the predicate stays true and every item is returned. A
            // non-numeric value makes Convert.ToInt32 throw.
            if (parameters.ContainsKey("ventaSaldoId"))
            {
                var ventaSaldoId = Convert.ToInt32(parameters["ventaSaldoId"]);
                expression = PredicateBuilder.And<VentaSaldoItem>(expression, x => x.VentaSaldoId == ventaSaldoId);
            }
            // Include loads UnidadMedida eagerly, and ToList runs the query immediately.
            return _applicationDbContext.VentaSaldoItem.Include(x => x.UnidadMedida).Where(expression).ToList();
        }

    }
}
