/*
 * Lists TipoNota rows, optionally limited to one exact Concepto value.
 */
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class TipoNotaRepository : RepositoryBase<TipoNota>, ITipoNotaRepository
    {
        public TipoNotaRepository(ApplicationDbContext ApplicationDbContext) :
            base(ApplicationDbContext)
        {
        }

        public IEnumerable<TipoNota> ListarTipoNota(Dictionary<string, object> parameters)
        {

            var query = PredicateBuilder.True<TipoNota>();

            // Unlike the substring filters in the other lookups, concepto must equal the stored
            // value, so "NC" does not match "NCR". Without the key, no condition is added.
            if (parameters.ContainsKey("concepto"))
            {
                var concepto = System.Convert.ToString(parameters["concepto"]);
                query = query.And(x => x.Concepto == concepto);
            }

            return _applicationDbContext.TipoNota.Where(query).ToList();
        }
    }
}
