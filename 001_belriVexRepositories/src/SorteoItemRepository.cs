/*
 * Returns every SorteoItem row, with the related Sorteo and Proveedor loaded eagerly by Include so
 * callers can read them once the query has run, in whatever order the database yields.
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
    public class SorteoItemRepository : RepositoryBase<SorteoItem>, ISorteoItemRepository
    {
        public SorteoItemRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public IEnumerable<SorteoItem> ListarSorteoItem(Dictionary<string, object> parameters)
        {
            return this._applicationDbContext.SorteoItem.Include(x => x.Sorteo).Include(a => a.Proveedor).ToList();
        }
    }
}
