/*
 * Reads SaldoPuntaje rows filtered by their supplier's document number and company name, and loads
 * the Proveedor navigation so that both the filter and the caller can use it.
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
    public class SaldoPuntajeRepository : RepositoryBase<SaldoPuntaje>, ISaldoPuntajeRepository
    {
        public SaldoPuntajeRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public IEnumerable<SaldoPuntaje> ListarSaldoPuntaje(Dictionary<string, object> parameters)
        {
         

            Expression<System.Func<SaldoPuntaje, bool>> query = PredicateBuilder.True<SaldoPuntaje>();
            // Each key that is present adds an And condition, so supplying both keys requires both
            // substrings to match; Contains becomes a SQL LIKE substring test, so "123" matches
            // the document "20123456".
            if (parameters.ContainsKey("numeroDocumento"))
            {
                string numeroDocumento = System.Convert.ToString(parameters["numeroDocumento"]);
                query = query.And(x => x.Proveedor.NumeroDocumento.Contains(numeroDocumento));
            }
            if (parameters.ContainsKey("razonSocial"))
            {
                string razonSocial = System.Convert.ToString(parameters["razonSocial"]);
                query = query.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
            }

            return _applicationDbContext.SaldoPuntaje
                .Include(x => x.Proveedor)
                .Where(query).ToList();
        }
    }
}
