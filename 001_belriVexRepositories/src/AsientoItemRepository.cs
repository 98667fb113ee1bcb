/*
 * Lists accounting entry items (AsientoItem) with their PlanContable account loaded, optionally
 * limited to one entry. The filter starts always true, so without an asientoId key every item is
 * returned.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace belriVex.Repositories
{
    public class AsientoItemRepository : RepositoryBase<AsientoItem>, IAsientoItemRepository
    {

        #region [Constructor]
        public AsientoItemRepository(ApplicationDbContext context) : base(context)
        { }
        #endregion

        #region [queries]

        public IEnumerable<AsientoItem> ListarAsientoItem(Dictionary<string, object> parameters)
        {

            System.Linq.Expressions.Expression<Func<AsientoItem, bool>> query = PredicateBuilder.True<AsientoItem>();

            if (parameters.ContainsKey("asientoId"))
            {
                // Convert.ToInt32 lets a numeric string such as "15" match entry 15, while a
                // non-numeric string throws FormatException.
                var asientoId = Convert.ToInt32(parameters["asientoId"]);
                query = PredicateBuilder.And<AsientoItem>(query, x => x.AsientoId == asientoId);


            }

            return _applicationDbContext.AsientoItem.Include(x => x.PlanContable).Where(query).ToList();
        }
        #endregion




    }
}
