using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    /// <summary>
    /// Sale forms (cash, credit, ...).
    /// </summary>
    public class FormaVentaRepository : RepositoryBase<FormaVenta>, IFormaVentaRepository
    {
        public FormaVentaRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// Only "estado" filters; other keys the payment screens share (ordenId, almacenId,
        /// codigo of a series) are ignored.
        /// </summary>
        public IEnumerable<FormaVenta> ListarFormaVenta(Dictionary<string, object> map)
        {
            var predicate = PredicateBuilder.True<FormaVenta>();
            if (map.ContainsKey("estado"))
            {
                string estado = Convert.ToString(map["estado"]);
                predicate = predicate.And(x => x.Estado == estado);
            }
            return _DbSet.Where(predicate).OrderBy(x => x.Codigo).ToList();
        }

        public FormaVenta GetFormaVenta(string codigo)
        {
            return _DbSet.Where(x => x.Codigo == codigo).FirstOrDefault();
        }
    }
}
