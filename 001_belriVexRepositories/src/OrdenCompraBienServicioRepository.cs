/*
 * Queries and deletes OrdenCompraBienServicio rows, the goods or service lines of a purchase
 * order. Filters are built by starting from PredicateBuilder.True and adding an And clause for
 * each recognised key in a parameter dictionary. SearchFor pairs this class's IncludeEntity list
 * with BuildWhere and hands both to the base ExecuteSearch. The report and list methods query the
 * context directly and eager-load the parent OrdenCompra's client, payment, currency and staff
 * data, so callers can read those relations after the list is materialised. DeleteItem removes one
 * line inside its own database transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class OrdenCompraBienServicioRepository:RepositoryBase<OrdenCompraBienServicio>, IOrdenCompraBienServicioRepository
    {
        public OrdenCompraBienServicioRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
            
        }

        /// <summary>
        /// Gives SearchFor the navigation names "BienServicio" and "UnidadMedida" to pass to
        /// ExecuteSearch.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { "BienServicio", "UnidadMedida" };
        }

        public override Expression<Func<OrdenCompraBienServicio, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<OrdenCompraBienServicio, bool>> query = PredicateBuilder.True<OrdenCompraBienServicio>();
            if (parameterList.ContainsKey("ordenCompraId"))
            {
                // Convert.ToInt32 throws if the value cannot be read as an integer, for example
                // the string "abc".
                var ordenCompraId = Convert.ToInt32(parameterList["ordenCompraId"]);
                query = PredicateBuilder.And<OrdenCompraBienServicio>(query, x => x.OrdenCompraId == ordenCompraId);
            }
            return query;
        }
        public override List<OrdenCompraBienServicio> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            // pageCount is not passed on, so results depend only on the includes, the filter and
            // orderBy.
            return base.ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        public IEnumerable<OrdenCompraBienServicio> ReporteOrdenCompra(int ordenCompraId)
        {
            // The Include paths reach through OrdenCompra, so one query also loads the company via
            // PeriodoEmpresa, Sucursal and Empresa, plus the product's UnidadMedida.
            return _applicationDbContext.OrdenCompraBienServicio.Include(x=>x.OrdenCompra.Cliente).Include(x=>x.OrdenCompra.FormaPago).Include(x=>x.OrdenCompra.Moneda).Include(x=>x.OrdenCompra.Personal).
                Include(x=>x.OrdenCompra.PeriodoEmpresa.Sucursal.Empresa).Include(x=>x.BienServicio.UnidadMedida).Where(x =>  x.OrdenCompraId== ordenCompraId).ToList();
        }
        /// <summary>
        /// The filters are cumulative: {"ordenCompraId": 5, "almacenId": 2} keeps only lines of
        /// order 5 whose order also has AlmacenId 2. Keys not listed here are ignored.
        /// </summary>
        public IEnumerable<OrdenCompraBienServicio> ListarOrdenCompra(Dictionary<string, object> parameters)
        {
            Expression<Func<OrdenCompraBienServicio, bool>> query = PredicateBuilder.True<OrdenCompraBienServicio>();
            if (parameters.ContainsKey("ordenCompraId"))
            {
                var ordenCompraId = Convert.ToInt32(parameters["ordenCompraId"]);
                query = PredicateBuilder.And<OrdenCompraBienServicio>(query, x => x.OrdenCompraId == ordenCompraId);
            }
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                // codigo is compared with OrdenCompra.Codigo by exact equality, not by substring.
                query = PredicateBuilder.And<OrdenCompraBienServicio>(query, x => x.OrdenCompra.Codigo==codigo);
            }
            if (parameters.ContainsKey("almacenId"))
            {
                var almacenId = Convert.ToInt32(parameters["almacenId"]);
                query = PredicateBuilder.And<OrdenCompraBienServicio>(query, x => x.OrdenCompra.AlmacenId == almacenId);
            }
            return _applicationDbContext.OrdenCompraBienServicio.Include(x => x.OrdenCompra.Cliente.Direccion).Include(x => x.OrdenCompra.FormaPago).Include(x => x.OrdenCompra.Moneda).Include(x => x.OrdenCompra.Personal).Include(x => x.OrdenCompra.Impuesto).
        Include(x => x.BienServicio.UnidadMedida).Include(x => x.BienServicio.TipoImpuesto).Where(query).ToList();

        }
        public IEnumerable<OrdenCompraBienServicio> ReporteOrdenCompraConDireccion(int ordenCompraId)
        {
           var query = PredicateBuilder.True<OrdenCompraBienServicio>();

            // Unlike ReporteOrdenCompra, this loads the client's Direccion and the line's own
            // UnidadMedida and TipoImpuesto, not the unit reached through BienServicio.
            return _applicationDbContext.OrdenCompraBienServicio.Include(x => x.OrdenCompra.Cliente.Direccion).Include(x => x.OrdenCompra.FormaPago).Include(x => x.OrdenCompra.Moneda)
                .Include(x => x.OrdenCompra.Personal).Include(x => x.OrdenCompra.PeriodoEmpresa.Sucursal.Empresa)
               .Include(x => x.UnidadMedida).Include(x => x.TipoImpuesto).Include(x => x.BienServicio).Where(x => x.OrdenCompraId == ordenCompraId).ToList();
        }

        /// <summary>
        /// Returns the removed entity so the caller can still read its values after the delete is
        /// saved.
        /// </summary>
        public OrdenCompraBienServicio DeleteItem(int id)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // First throws when no line has this OrdenCompraBienId. That exception is
                    // caught below, so the transaction is rolled back and the error goes on to the
                    // caller.
                    var item = _applicationDbContext.OrdenCompraBienServicio.Where(x => x.OrdenCompraBienId == id).First();
                    _applicationDbContext.OrdenCompraBienServicio.Remove(item);
                    _applicationDbContext.SaveChanges();
                    // Commit happens only after SaveChanges succeeds. Any failure up to this point
                    // reaches the rollback instead.
                    transaction.Commit();
                    return item;
                }
                catch(Exception e)
                {
                    transaction.Rollback();
                    throw e;
                }
            }
        }

    }

}
