using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class DistritoRepository : RepositoryBase<Distrito>, IDistritoRepository
    {
        public DistritoRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// Only "provinciaId" filters; the other ubigeo keys the screens send are ignored.
        /// </summary>
        public override Expression<Func<Distrito, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<Distrito>();
            if (parameterList.ContainsKey("provinciaId"))
            {
                int provinciaId = Convert.ToInt32(parameterList["provinciaId"]);
                predicate = predicate.And(x => x.ProvinciaId == provinciaId);
            }
            return predicate;
        }

        /// <summary>
        /// Districts whose ubigeo code starts with codigo: a full six-digit code gives one
        /// district, "1501" the districts of that province.
        /// </summary>
        public IEnumerable<Distrito> Ubigeo(string codigo)
        {
            return _DbSet.Include(x => x.Provincia.Departamento)
                         .Where(x => x.Codigo.StartsWith(codigo))
                         .OrderBy(x => x.Codigo)
                         .ToList();
        }
    }
}
