/*
 * Lists subcategories, optionally only those under one category through the "categoriaId" key,
 * with the parent Categoria loaded and results sorted alphabetically by the category's Nombre.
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
    public class SubCategoriaRepository : RepositoryBase<SubCategoria>, ISubCategoriaRepository
    {
        public SubCategoriaRepository(ApplicationDbContext ApplicationDbContext) : base(ApplicationDbContext)
        {
        }

        public IEnumerable<SubCategoria> ListarSubCategoria(Dictionary<string, object> parameters)
        {
            Expression<System.Func<SubCategoria, bool>> query = PredicateBuilder.True<SubCategoria>();
            if (parameters.ContainsKey("categoriaId"))
            {
                int categoriaId = System.Convert.ToInt32(parameters["categoriaId"]);
                // Convert.ToInt32 throws FormatException for non-numeric text; without the key the
                // base predicate is used as built.
                query = query.And(x => x.CategoriaId == categoriaId);
            }
            // Ordering is by the parent's name only, so subcategories within one category come
            // back in no guaranteed order.
            return _applicationDbContext.SubCategoria.Include(a => a.Categoria).Where(query).OrderBy(a => a.Categoria.Nombre).ToList();
        }
    }
}
