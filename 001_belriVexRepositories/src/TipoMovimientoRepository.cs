/*
 * Provides TipoMovimiento lookups. SearchFor runs the base ExecuteSearch with a filter on a set of
 * codes and on a name substring. GetTipoMovimiento returns one row by exact code, or null.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class TipoMovimientoRepository : RepositoryBase<TipoMovimiento>, ITipoMovimientoRepository
    {

        public TipoMovimientoRepository(ApplicationDbContext applicationDbContext) :
            base(applicationDbContext)
        {
        }

        public override System.String[] IncludeEntity()
        {
            return new string[] { };
        }

        public override Expression<System.Func<TipoMovimiento, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var query = PredicateBuilder.True<TipoMovimiento>();

            if (parameterList.ContainsKey("operacion"))
            {
                // The value must be a List<string>. Any other type, such as a string array, makes
                // this cast throw InvalidCastException.
                var operacion = (List<string>)parameterList["operacion"];
                // Contains on the captured list becomes a SQL IN over Codigo. For example, a list
                // of "A" and "B" keeps the rows whose code is either of those.
                query = query.And(x => operacion.Contains(x.Codigo));
            }

            if (parameterList.ContainsKey("nombre"))
            {
                var nombre = System.Convert.ToString(parameterList["nombre"]);
                // Nombre is matched by substring through LIKE. When both keys are present, a row
                // needs a listed code and a name containing the text.
                query = query.And(x => x.Nombre.Contains(nombre));
            }

            return query;
        }

        public override List<TipoMovimiento> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        public TipoMovimiento GetTipoMovimiento(string codigo)
        {
            // Codigo must match exactly, and FirstOrDefault gives null when no row matches.
            return _DbSet.Where(x => x.Codigo == codigo).FirstOrDefault();
        }

    }
}
