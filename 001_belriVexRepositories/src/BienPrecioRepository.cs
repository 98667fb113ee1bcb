/*
 * Queries BienPrecio rows, which reach the item and the warehouse through their BienAlmacen link.
 * BuildWhere and SearchFor plug into the RepositoryBase search with TipoPrecio included by name.
 * ListarBienPrecio and ListarBienServicio query the context directly and eager-load
 * BienAlmacen.BienServicio and TipoPrecio. All filters come from an optional dictionary and
 * combine with AND.
 */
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
    public class BienPrecioRepository : RepositoryBase<BienPrecio>, IBienPrecioRepository
    {
        public BienPrecioRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        public override string[] IncludeEntity()
        {
            // Navigation path that SearchFor hands to ExecuteSearch; it must match a property name
            // on BienPrecio exactly as spelled.
            return new string[] { "TipoPrecio" };
        }

        /// <summary>
        /// bienServicioId and almacenId are tested through the BienAlmacen navigation, and
        /// bienAlmacenId on the price row itself. For {almacenId: 3, bienServicioId: 7}, only
        /// prices whose BienAlmacen has both values match. A key present with a null value converts
        /// to 0.
        /// </summary>
        public override Expression<Func<BienPrecio, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var result = PredicateBuilder.True<BienPrecio>();

            if (parameterList.ContainsKey("bienServicioId"))
            {
                int bienServicioId = Convert.ToInt32(parameterList["bienServicioId"]);
                result = result.And(x => x.BienAlmacen.BienServicioId == bienServicioId);
            }

            if (parameterList.ContainsKey("bienAlmacenId"))
            {
                int bienAlmacenId = Convert.ToInt32(parameterList["bienAlmacenId"]);
                result = result.And(x => x.BienAlmacenId == bienAlmacenId);
            }

            if (parameterList.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameterList["almacenId"]);
                result = result.And(x => x.BienAlmacen.AlmacenId == almacenId);
            }

            return result;
        }

        public override List<BienPrecio> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return base.ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        /// <summary>
        /// Adds a tipoPrecioId filter to the BuildWhere filters. With an empty dictionary every
        /// price row is returned with no limit, each carrying its item and price type.
        /// </summary>
        public IEnumerable<BienPrecio> ListarBienPrecio(Dictionary<string, object> parameters)
        {
            var query = PredicateBuilder.True<BienPrecio>();
            if (parameters.ContainsKey("bienServicioId"))
            {
                var bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                query = query.And(x => x.BienAlmacen.BienServicioId == bienServicioId);
            }

            if (parameters.ContainsKey("bienAlmacenId"))
            {
                int bienAlmacenId = Convert.ToInt32(parameters["bienAlmacenId"]);
                query = query.And(x => x.BienAlmacenId == bienAlmacenId);

            }

            if (parameters.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameters["almacenId"]);
                query = query.And(x => x.BienAlmacen.AlmacenId == almacenId);
            }
            if (parameters.ContainsKey("tipoPrecioId"))
            {
                int tipoPrecioId = Convert.ToInt32(parameters["tipoPrecioId"]);
                query = query.And(x => x.TipoPrecioId == tipoPrecioId);
            }

            var precio = _applicationDbContext.BienPrecio
                .Include(x => x.BienAlmacen.BienServicio)
                .Include(x => x.TipoPrecio)
                .Where(query).ToList();

            return precio;
        }

        /// <summary>
        /// Uses the same filters and includes as ListarBienPrecio except tipoPrecioId, which is
        /// ignored here, so prices of every type are returned for the matched BienAlmacen rows.
        /// </summary>
        public IEnumerable<BienPrecio> ListarBienServicio(Dictionary<string, object> parameters)
        {
            var query = PredicateBuilder.True<BienPrecio>();
            if (parameters.ContainsKey("bienServicioId"))
            {
                var bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                query = query.And(x => x.BienAlmacen.BienServicioId == bienServicioId);
            }

            if (parameters.ContainsKey("bienAlmacenId"))
            {
                int bienAlmacenId = Convert.ToInt32(parameters["bienAlmacenId"]);
                query = query.And(x => x.BienAlmacenId == bienAlmacenId);

            }

            if (parameters.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameters["almacenId"]);
                query = query.And(x => x.BienAlmacen.AlmacenId == almacenId);

            }

            var precio = _applicationDbContext.BienPrecio.
                Include(x => x.BienAlmacen.BienServicio).
                Include(x => x.TipoPrecio).
                Where(query).ToList();

            return precio;
        }
    }
}
