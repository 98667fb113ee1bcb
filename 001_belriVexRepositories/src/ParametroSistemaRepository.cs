/*
 * Reads and updates ParametroSistema rows keyed by a code. BuildWhere turns optional "codigo" and
 * "nombre" entries of a parameter dictionary into substring conditions for SearchFor.
 * GetParametroSistema and ListarParametros query the context directly and match the code exactly.
 * UpdateParams writes new values onto every row sharing a code inside one transaction.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class ParametroSistemaRepository : RepositoryBase<ParametroSistema>, IParametroSistemaRepository
    {
        public ParametroSistemaRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }


        public override Expression<Func<ParametroSistema, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<ParametroSistema, bool>> query = PredicateBuilder.True<ParametroSistema>();
            // Each recognised key adds one condition joined by And, and with neither key the
            // predicate stays at its starting value. A null dictionary throws on ContainsKey.
            if (parameterList.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameterList["codigo"]);
                // This is a substring match: codigo "IVA" also matches a row coded "IVA_TASA",
                // unlike the exact match in the methods below.
                query = query.And(x => x.Codigo.Contains(codigo));
            }
            if (parameterList.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameterList["nombre"]);
                query = query.And(x => x.Nombre.Contains(nombre));
            }

            return query;
        }
        public ParametroSistema GetParametroSistema(string codigo)
        {
            // Returns null when no row has this code. With several matches the query has no
            // ordering, so which one comes back is not fixed here.
            return _applicationDbContext.ParametroSistema.Where(x => x.Codigo == codigo).FirstOrDefault();
            
        }
        public ParametroSistema GetParametroSistema(Dictionary<string,object> parameters)
        {
            Expression<Func<ParametroSistema, bool>> query = PredicateBuilder.True<ParametroSistema>();
            // Without a "codigo" key the predicate filters nothing, and the first row of the whole
            // set is returned.
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                query = query.And(x => x.Codigo == codigo);
            }

            return _applicationDbContext.ParametroSistema.Where(query).FirstOrDefault();

        }
        public IEnumerable<ParametroSistema> ListarParametros(Dictionary<string, object> parameters)
        {
            Expression<Func<ParametroSistema, bool>> query = PredicateBuilder.True<ParametroSistema>();
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                query = query.And(x => x.Codigo == codigo);
            }
            if (parameters.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameters["nombre"]);
                query = query.And(x => x.Nombre.Contains(nombre));
            }

            return _applicationDbContext.ParametroSistema.Where(query).ToList();

        }
        public override List<ParametroSistema> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
        public async Task UpdateParams(ParametroSistema parametro)
        {

            using (var context = _applicationDbContext.Database.BeginTransaction())
            {

                // Every row with the same code is updated, and only the three value fields are
                // copied, so Nombre and other columns keep their stored values.
                _applicationDbContext.ParametroSistema.Where(x => x.Codigo == parametro.Codigo).ToList().ForEach(c =>
                {
                    c.ValorNumerico = parametro.ValorNumerico;
                    c.ValorFecha = parametro.ValorFecha;
                    c.ValorCadena = parametro.ValorCadena;

                });

                // If saving throws, Commit is skipped and the using block disposes the uncommitted
                // transaction.
                await _applicationDbContext.SaveChangesAsync();

                context.Commit();

            }
        }
    }

}
