/*
 * Provides TipoImpuesto lookups: a single row by exact Codigo, or the whole set as a list.
 */
using System.Linq;
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories.Contratos;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class TipoImpuestoRepository : RepositoryBase<TipoImpuesto>, ITipoImpuestoRepository
    {
        public TipoImpuestoRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        /// <summary>
        /// FirstOrDefault returns null when no row has exactly this codigo, so callers need to
        /// check the result before using it.
        /// </summary>
        public TipoImpuesto GetTipoImpuesto(string codigo)
        {
                var query = PredicateBuilder.True<TipoImpuesto>();           
                var tipoImpuesto = _applicationDbContext.TipoImpuesto.Where(x => x.Codigo == codigo).FirstOrDefault();
                return tipoImpuesto;
        }

        /// <summary>
        /// The result holds every TipoImpuesto row, whatever keys the parameters dictionary
        /// contains.
        /// </summary>
        public IEnumerable<TipoImpuesto> ListarTipoImpuesto(Dictionary<string, object> parameters)
        {

            var query = PredicateBuilder.True<TipoImpuesto>();

            return _applicationDbContext.TipoImpuesto.Where(query).ToList();
        }
    }
}
