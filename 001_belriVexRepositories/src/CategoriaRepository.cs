/*
 * Queries Categoria rows by code, name and id. The code and name filters are substring matches,
 * combined with AND when both are given. IncludeEntity and BuildWhere override hooks of the base
 * repository. SearchFor passes both of them, along with the sort key, to the base ExecuteSearch.
 * ListarBandeja and ListarCategoria build their own predicates and query the context directly, and
 * ListarCategoria sorts its result by name.
 */
using belriVex.Infra.Factory;
using belriVex.Domain;
using belriVex.Infra.Data;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class CategoriaRepository : RepositoryBase<Categoria>, ICategoriaRepository
    {
        public CategoriaRepository(ApplicationDbContext applicationDbContext)
         : base(applicationDbContext) { }
        /// <summary>
        /// Returns an empty array, so ExecuteSearch gets no related entities to load with each
        /// Categoria.
        /// </summary>
        public override string[] IncludeEntity()
        {
            var includeExpressions = new string[]
            {
            };
            return includeExpressions;
        }
        /// <summary>
        /// Each key present adds a Contains condition. For example, codigo "AB" with nombre "x"
        /// keeps only rows whose Codigo contains "AB" and whose Nombre contains "x". With neither
        /// key, the builder's starting predicate is returned unchanged.
        /// </summary>
        public override Expression<Func<Categoria, bool>> BuildWhere(Dictionary<String, Object> parameterList)
        {
            var predicate = PredicateBuilder.True<Categoria>();


            if (parameterList.ContainsKey("codigo"))
            {
                // Converted into a local so the expression captures a plain string instead of a
                // Convert call that the query would have to translate.
                string Codigo = Convert.ToString(parameterList["codigo"]);
                predicate = predicate.And(x => x.Codigo.Contains(Codigo));
            }
            if (parameterList.ContainsKey("nombre"))
            {
                string Nombre = Convert.ToString(parameterList["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(Nombre));
            }
            return predicate;
        }
        /// <summary>
        /// Feeds this class's include list and predicate, together with orderBy, to the base
        /// ExecuteSearch, which produces the list.
        /// </summary>
        public override List<Categoria> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            var includes = IncludeEntity();
            var predicate = BuildWhere(parameterList);

            return ExecuteSearch(includes, predicate, orderBy);

        }
        /// <summary>
        /// Applies the same code and name filters as BuildWhere but queries the Categoria set
        /// directly with no ordering. Row order is therefore whatever the database returns.
        /// </summary>
        public List<Categoria> ListarBandeja(Dictionary<String, Object> parameters)
        {
            var predicate = PredicateBuilder.True<Categoria>();

            if (parameters.ContainsKey("codigo"))
            {
                string Codigo = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.Codigo.Contains(Codigo));
            }
            if (parameters.ContainsKey("nombre"))
            {
                string Nombre = Convert.ToString(parameters["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(Nombre));
            }

            var categorias = _applicationDbContext.Categoria.Where(predicate).ToList();


            return categorias;
        }
        public IEnumerable<Categoria> ListarCategoria(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<Categoria>();

            if (parameters.ContainsKey("categoriaId"))
            {
                int CategoriaId = Convert.ToInt32(parameters["categoriaId"]);
                // An exact match on CategoriaId, unlike the substring matches used for codigo and
                // nombre.
                predicate = predicate.And(x => x.CategoriaId == CategoriaId);
            }
            if (parameters.ContainsKey("codigo"))
            {
                string Codigo = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.Codigo.Contains(Codigo));
            }
            if (parameters.ContainsKey("nombre"))
            {
                string Nombre = Convert.ToString(parameters["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(Nombre));
            }

            // Sorted by Nombre ascending and loaded in full by ToList before it is returned.
            return _applicationDbContext.Categoria.Where(predicate)
                                                  .OrderBy(a=> a.Nombre)
                                                  .ToList();

        }
    }
}
