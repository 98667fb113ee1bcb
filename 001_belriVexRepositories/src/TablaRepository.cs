/*
 * Provides Tabla lookups filtered by substring on Codigo and Nombre, in two ways. SearchFor hands
 * BuildWhere's predicate to the base ExecuteSearch path. ListarTabla applies the same conditions
 * directly to the context's Tabla set and returns a materialized list.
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
    public class TablaRepository : RepositoryBase<Tabla>, ITablaRepository
    {
        public TablaRepository(ApplicationDbContext applicationDbContext) :
            base(applicationDbContext)
        {
        }

        /// <summary>
        /// Each key that is present adds one condition joined with And, so when both keys are given
        /// a row must satisfy both. Absent keys add nothing to the predicate.
        /// </summary>
        public override Expression<System.Func<Tabla, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var query = PredicateBuilder.True<Tabla>();

            if (parameterList.ContainsKey("codigo"))
            {
                var codigo = System.Convert.ToString(parameterList["codigo"]);
                // Under Entity Framework, string Contains becomes a SQL LIKE match on any part of
                // the column. For example, codigo "01" matches "01", "A01" and "010".
                query = query.And(x => x.Codigo.Contains(codigo));
            }

            if (parameterList.ContainsKey("nombre"))
            {
                var nombre = System.Convert.ToString(parameterList["nombre"]);
                query = query.And(x => x.Nombre.Contains(nombre));
            }

            return query;
        }

        /// <summary>
        /// Repeats the BuildWhere conditions inline, so a new filter key has to be added in both
        /// places to keep the two paths in step.
        /// </summary>
        public IEnumerable<Tabla> ListarTabla(Dictionary<string, object> parameters)
        {

            var query = PredicateBuilder.True<Tabla>();

            if (parameters.ContainsKey("codigo"))
            {
                var tipo = System.Convert.ToString(parameters["codigo"]);
                query = query.And(x => x.Codigo.Contains(tipo));
            }

            if (parameters.ContainsKey("nombre"))
            {
                var descripcion = System.Convert.ToString(parameters["nombre"]);
                query = query.And(x => x.Nombre.Contains(descripcion));
            }

            return _applicationDbContext.Tabla.Where(query).ToList();
        }

        /// <summary>
        /// Passes ExecuteSearch the include list from IncludeEntity and the predicate from
        /// BuildWhere, with orderBy passed through unchanged.
        /// </summary>
        public override List<Tabla> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {

            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
    }
}
