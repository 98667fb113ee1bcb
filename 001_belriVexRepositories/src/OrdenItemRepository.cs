/*
 * Reads and deletes order line items (OrdenItem) through Entity Framework 6, eager-loading related
 * order, client and product data with Include paths. SearchFor hands the IncludeEntity paths, the
 * BuildWhere predicate and the sort string to the base class's ExecuteSearch. The other query
 * methods run straight on _applicationDbContext.OrdenItem, each with its own Include chain and
 * mostly filtered by order id. Dictionary filters start from PredicateBuilder.True and add one AND
 * condition for each recognised key. DeleteItem removes one item inside a database transaction.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using Z.EntityFramework.Plus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

namespace belriVex.Repositories
{
    public class OrdenItemRepository : RepositoryBase<OrdenItem>, IOrdenItemRepository
    {
        public OrdenItemRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// Dotted paths load nested navigations, so "Orden.FormaPago" loads the parent order and
        /// that order's payment method; SearchFor uses these paths.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new[] { "Orden.FormaPago", "Orden.Cliente", "Orden.DocumentoComercial", "Orden.Personal", "UnidadMedida", "Marca", "BienServicio" };
        }

        /// <summary>
        /// Keys that are not recognised are ignored, and an empty dictionary matches all items; for
        /// example {"ordenId": "42", "cotizacion": " C-1 "} yields OrdenId == 42 &amp;&amp;
        /// Orden.Codigo.Trim() == "C-1".
        /// </summary>
        public override Expression<Func<OrdenItem, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<OrdenItem, bool>> filter = PredicateBuilder.True<OrdenItem>();

            if (parameterList.ContainsKey("ordenId"))
            {
                // Convert.ToInt32 accepts boxed numbers or numeric strings, and a non-numeric
                // string throws FormatException.
                var ordenId = Convert.ToInt32(parameterList["ordenId"]);
                // The lambda captures the converted local, so the query expression holds the
                // integer rather than the dictionary lookup.
                filter = filter.And(x => x.OrdenId == ordenId);
            }

            if (parameterList.ContainsKey("ordenCompra"))
            {
                // The value must not be null, or ToString throws before any query runs.
                var ordenCompraId = parameterList["ordenCompra"].ToString();
                filter = filter.And(x => x.Orden.Codigo == ordenCompraId);
            }

            if (parameterList.ContainsKey("pedidodoItemList"))
            {
                // A direct cast, so the value must be a List<int> and another type throws
                // InvalidCastException; the ids are matched against OrdenItemId, not the order id.
                var pedidoDoItemList = (List<int>)parameterList["pedidodoItemList"];
                filter = filter.And(p => pedidoDoItemList.Contains(p.OrdenItemId));
            }

            if (parameterList.ContainsKey("cotizacion"))
            {
                var cotizacion = parameterList["cotizacion"].ToString();
                // Both sides are trimmed, so surrounding spaces don't matter here, while
                // "ordenCompra" compares the code exactly; if both keys are present both
                // conditions apply.
                filter = filter.And(x => x.Orden.Codigo.Trim() == cotizacion.Trim());
            }
            return filter;

        }

        /// <summary>
        /// orderBy is passed through unchanged to ExecuteSearch along with the include paths and
        /// predicate.
        /// </summary>
        public override List<OrdenItem> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }


        public IEnumerable<OrdenItem> ListarInventario(Dictionary<string, object> parameters)
        {
            Expression<Func<OrdenItem, bool>> filter = PredicateBuilder.True<OrdenItem>();
            // The predicate is the bare True one, so no row is excluded; items come back newest
            // FechaCreacion first, with each order's DocumentoComercial loaded.
            return _applicationDbContext.OrdenItem.Include(x => x.Orden.DocumentoComercial).Where(filter).OrderByDescending(x => x.FechaCreacion).ToList();
        }

        public IEnumerable<KardexProducto> ListarKardex(Dictionary<string, object> parameters)
        {
            return null;
        }


        /// <summary>
        /// Filters by order and by exact estado match, and loads both the product's tax type and
        /// the item's own tax type.
        /// </summary>
        public IEnumerable<OrdenItem> ListarOrdenItem(Dictionary<string, object> parameters)
        {
            Expression<Func<OrdenItem, bool>> filter = PredicateBuilder.True<OrdenItem>();

            if (parameters.ContainsKey("ordenId"))
            {
                int _ordenId = Convert.ToInt32(parameters["ordenId"]);
                filter = filter.And(x => x.OrdenId == _ordenId);
            }

            if (parameters.ContainsKey("estado"))
            {
                var _estado = Convert.ToString(parameters["estado"]);
                filter = filter.And(x => x.Estado == _estado);
            }

            return _applicationDbContext.OrdenItem.Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.BienServicio.TipoImpuesto).Include(x => x.TipoImpuesto).Include(x => x.Marca).Include(x => x.UnidadMedida)
                .Include(x => x.Orden.Cliente).Where(filter).ToList();
        }

        /// <summary>
        /// Returns the items of one order with client and product loaded, or an empty list if the
        /// order has none.
        /// </summary>
        public IEnumerable<OrdenItem> ListarFactura(int id)
        {
            return _applicationDbContext.OrdenItem.Include(x=>x.Orden.Cliente).Include(x => x.BienServicio).Where(x => x.OrdenId == id).ToList();
        }

        /// <summary>
        /// Runs the same query as ListarFactura.
        /// </summary>
        public IEnumerable<OrdenItem> ListarOrdenCompra(int id)
        {
            return _applicationDbContext.OrdenItem.Include(x=>x.Orden.Cliente).Include(x => x.BienServicio).Where(x => x.OrdenId == id).ToList();
        }

        /// <summary>
        /// Also runs the same query as ListarFactura, as an overload of ListarInventario taking an
        /// order id.
        /// </summary>
        public IEnumerable<OrdenItem> ListarInventario(int id)
        {
            return _applicationDbContext.OrdenItem.Include(x => x.Orden.Cliente).Include(x => x.BienServicio).Where(x => x.OrdenId == id).ToList();
        }

        /// <summary>
        /// Loads what a printed invoice draws on: company through period and branch, client with
        /// address, document type, currency, staff, payment method and product units.
        /// </summary>
        public IEnumerable<OrdenItem> ReporteFactura(int ordenId)
        {
            return _applicationDbContext.OrdenItem.Include(x => x.Orden.PeriodoEmpresa.Sucursal.Empresa)  
                .Include(x => x.Orden.Cliente.Direccion).Include(x => x.Orden.DocumentoComercial)
                .Include(c=>c.Orden.Moneda).Include(x=>x.BienServicio.UnidadMedida)
                .Include(x => x.Orden.Personal).Include(x=>x.Orden.FormaPago).Where(x=>x.OrdenId==ordenId).ToList();
        }


        /// <summary>
        /// Matches ReporteFactura's includes except that the client's Direccion is not loaded.
        /// </summary>
        public IEnumerable<OrdenItem> ReporteNotaVenta(int ordenId)
        {
            return _applicationDbContext.OrdenItem.Include(x => x.Orden.PeriodoEmpresa.Sucursal.Empresa)
                .Include(x => x.Orden.Cliente).Include(x => x.Orden.DocumentoComercial)
                .Include(c => c.Orden.Moneda).Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.Orden.Personal).Include(x => x.Orden.FormaPago).Where(x => x.OrdenId == ordenId).ToList();
        }

        /// <summary>
        /// Without "ordenId" this returns all items; it also loads the order's TipoNota,
        /// TipoOperacion and company chain.
        /// </summary>
        public IEnumerable<OrdenItem> ListarDocumento( Dictionary<string,object> parameters)
        {

            Expression<Func<OrdenItem, bool>> filter = PredicateBuilder.True<OrdenItem>();
            if (parameters.ContainsKey("ordenId"))
            {
                int _ordenId = Convert.ToInt32(parameters["ordenId"]);
                filter = filter.And(x =>x.OrdenId== _ordenId);
            }

            return _applicationDbContext.OrdenItem.Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.TipoImpuesto).Include(x => x.UnidadMedida).Include(x => x.Orden.DocumentoComercial)
                .Include(x => x.Orden.TipoNota) .Include(x => x.Orden.TipoOperacion)
                .Include(x => x.Orden.PeriodoEmpresa.Sucursal.Empresa)
                .Where(filter).ToList();
        }

        /// <summary>
        /// Uses the same filter as ListarDocumento but loads only units, tax type and document
        /// type.
        /// </summary>
        public IEnumerable<OrdenItem> ListarNotas( Dictionary<string, object> parameters)
        {
            Expression<Func<OrdenItem, bool>> filter = PredicateBuilder.True<OrdenItem>();
            if (parameters.ContainsKey("ordenId"))
            {
                int _ordenId = Convert.ToInt32(parameters["ordenId"]);
                filter = filter.And(x => x.OrdenId == _ordenId);
            }

            return _applicationDbContext.OrdenItem.Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.TipoImpuesto).Include(x => x.UnidadMedida).Include(x => x.Orden.DocumentoComercial).Where(filter).ToList();
        }

        public OrdenItem DeleteItem(int id)
        {
            // The transaction wraps the lookup, removal and save, so a failure in SaveChanges
            // leaves the row in place.
            using (var transaccion = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // First throws InvalidOperationException when no item has this id, which the
                    // catch below rolls back and rethrows.
                    var ordenItem = _applicationDbContext.OrdenItem.Where(x => x.OrdenItemId == id).First();
                    _applicationDbContext.OrdenItem.Remove(ordenItem);
                    _applicationDbContext.SaveChanges();
                    // Commit must follow SaveChanges, and disposing the transaction uncommitted
                    // would roll back the delete.
                    transaccion.Commit();
                    // The returned entity has already been removed from the database and from the
                    // context's tracked set.
                    return ordenItem;
                }
                catch (Exception e)
                {
                    transaccion.Rollback();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Uses the same include set and order filter as ReporteNotaVenta.
        /// </summary>
        public IEnumerable<OrdenItem> ListarNotaCredito(int id)
        {
            return _applicationDbContext.OrdenItem.Include(x => x.Orden.PeriodoEmpresa.Sucursal.Empresa)
                .Include(x => x.Orden.Cliente).Include(x => x.Orden.DocumentoComercial)
                .Include(c => c.Orden.Moneda).Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.Orden.Personal).Include(x => x.Orden.FormaPago).Where(x => x.OrdenId == id).ToList();
        }

        /// <summary>
        /// Identical to ListarNotaCredito, taking the order id under a different name.
        /// </summary>
        public IEnumerable<OrdenItem> ReporteNotaCredito(int ordenId)
        {
            return _applicationDbContext.OrdenItem.Include(x => x.Orden.PeriodoEmpresa.Sucursal.Empresa)
                .Include(x => x.Orden.Cliente).Include(x => x.Orden.DocumentoComercial)
                .Include(c => c.Orden.Moneda).Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.Orden.Personal).Include(x => x.Orden.FormaPago).Where(x => x.OrdenId == ordenId).ToList();
        }
    }

}   
