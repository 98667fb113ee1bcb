/*
 * Reads category detail rows together with their subcategory and category, filtered by optional
 * category and subcategory keys and ordered by category name. GetById is overridden so single
 * lookups load the same subcategory and category chain as the list.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace belriVex.Repositories
{
    public class DetalleCategoriaRepository : RepositoryBase<DetalleCategoria>, IDetalleCategoriaRepository
    {

        public DetalleCategoriaRepository(ApplicationDbContext ApplicationDbContext) : base(ApplicationDbContext)
        {
        }

        #region IDetalleCategoriaRepository Members

        public IEnumerable<DetalleCategoria> ListarDetalleCategoria(Dictionary<string, object> parameters)
        {

            // The filters combine with And: with categoriaId 2 and subCategoriaId 5 a row must
            // satisfy both, and with neither key every row is returned.
            var whereQuery = PredicateBuilder.True<DetalleCategoria>();

            if (parameters.ContainsKey("categoriaId"))
            {
                var selectId = Convert.ToInt32(parameters["categoriaId"]);
                // The category filter goes through the subcategory navigation, matching details
                // whose subcategory belongs to that category.
                whereQuery = PredicateBuilder.And(whereQuery, x => x.SubCategoria.CategoriaId == selectId);
            }
            if (parameters.ContainsKey("subCategoriaId"))
            {
                var selectId = Convert.ToInt32(parameters["subCategoriaId"]);
                whereQuery = PredicateBuilder.And(whereQuery, x => x.SubCategoriaId == selectId);


            }
            // Rows are ordered only by category name, so rows within the same category have no
            // guaranteed order among themselves.
            return (from a in _applicationDbContext.DetalleCategoria.Include(a => a.SubCategoria.Categoria).OrderBy(a => a.SubCategoria.Categoria.Nombre)
                    .Where(whereQuery)

                    select a).ToList();
        }

        public override DetalleCategoria GetById(int id)
        {
            // Returns null when no row has this id.
            return (from u in _applicationDbContext.DetalleCategoria.Include(a => a.SubCategoria.Categoria) where u.DetalleCategoriaId == id select u).FirstOrDefault();
        }

        #endregion
    }
}
