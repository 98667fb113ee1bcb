/*
 * Reads and deletes warehouse (Almacen) rows through the ApplicationDbContext held by the base
 * repository. Filtered reads build a predicate that starts always true and is narrowed with And
 * for each recognized key in the parameter dictionary, so an empty dictionary returns every row.
 * SearchFor hands the include paths and that predicate to the inherited search routine. The
 * ListarAlmacen overloads query the context directly and load the related Sucursal.
 * EliminarAlmacen removes a warehouse together with its dependent rows inside one database
 * transaction.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class AlmacenRepository : RepositoryBase<Almacen>, IAlmacenRepository
    {
        #region [constructor]
        public AlmacenRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {
        }
        #endregion

        #region [include]
        /// <summary>
        /// Navigation path that SearchFor passes on with each search, so results come with their
        /// branch and its company loaded.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[]{
                "Sucursal.Empresa"
            };
        }
        #endregion [include]

        #region [where]
        /// <summary>
        /// BuildWhere construye el filtro a partir de los parametros recibidos.
        /// </summary>
        /// <param name="parameterList"> Diccionario con los valores para se comparados en el filtros, key del diccionario representa el campo y el value es su valor
        /// el filtro siempre debera agregarse un valor por defecto true para evitar problemas de implementacion
        /// </param>
        public override System.Linq.Expressions.Expression<Func<Almacen, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            // Starting from true means each matching key below only narrows the filter, and keys
            // not listed here are ignored.
            Expression<Func<Almacen, bool>> where = PredicateBuilder.True<Almacen>();
            if (parameterList.ContainsKey("nombre"))
            {
                // Text filters here use Contains, so they match any name that includes the given
                // text, not only equal ones.
                var nombre = Convert.ToString(parameterList["nombre"]);
                where = PredicateBuilder.And<Almacen>(where, x => x.Nombre.Contains(nombre));
            }
            if (parameterList.ContainsKey("sucursalId"))
            {
                // Convert.ToInt32 throws FormatException when the value is a string that is not a
                // number.
                var sucursalId = Convert.ToInt32(parameterList["sucursalId"]);
                where = PredicateBuilder.And<Almacen>(where, x => x.SucursalId == sucursalId);
            }
            // The company filter goes through the branch, because the company is reached through
            // Sucursal.EmpresaId.
            if (parameterList.ContainsKey("empresaId"))
            {
                var empresaId = Convert.ToInt32(parameterList["empresaId"]);
                where = PredicateBuilder.And<Almacen>(where, x => x.Sucursal.EmpresaId == empresaId);
            }
            if (parameterList.ContainsKey("sucursal"))
            {
                var sucursal = Convert.ToString(parameterList["sucursal"]);
                where = PredicateBuilder.And<Almacen>(where, x => x.Sucursal.Nombre.Contains(sucursal));
            }
            return where;
        }
        #endregion [where]

        #region [search]
        /// <summary>
        /// Ejectuta una busqueda
        /// </summary>
        /// <returns>Una lista de objetos</returns>
        public override List<Almacen> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            // The include paths and the filter are built fresh on each call and passed with
            // orderBy to the inherited search.
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
        #endregion

        #region Cuentax

        public IEnumerable<Almacen> ListarAlmacen(int almacenId)
        {
            return _applicationDbContext.Almacen.Include(x => x.Sucursal).Where(x => x.AlmacenId == almacenId).ToList();
        }

        public async Task<IEnumerable<Almacen>> ListarAlmacen(string query)
        {

            return await _applicationDbContext.Almacen.Include(x => x.Sucursal).Where(x => x.Nombre.Contains(query)).ToListAsync();
        }


        public IEnumerable<Almacen> ListarAlmacen()
        {
            return _applicationDbContext.Almacen.Include(x => x.Sucursal).ToList();
        }

        /// <summary>
        /// Only sucursalId and empresaId are recognized here, with no name filters as in
        /// BuildWhere, and Sucursal.Empresa is included so each result carries its company.
        /// </summary>
        public IEnumerable<Almacen> ListarAlmacen(Dictionary<string, object> parameters)
        {
            Expression<Func<Almacen, bool>> where = PredicateBuilder.True<Almacen>();
            if (parameters.ContainsKey("sucursalId"))
            {
                var sucursalId = Convert.ToInt32(parameters["sucursalId"]);
                where = PredicateBuilder.And<Almacen>(where, x => x.SucursalId == sucursalId);
            }
            if (parameters.ContainsKey("empresaId"))
            {
                var empresaId = Convert.ToInt32(parameters["empresaId"]);
                where = PredicateBuilder.And<Almacen>(where, x => x.Sucursal.EmpresaId == empresaId);
            }

            return _applicationDbContext.Almacen.Include(x => x.Sucursal.Empresa).Where(where).ToList();
        }

        public void EliminarAlmacen(Almacen almacen)
        {
            // All steps share one transaction, so the intermediate SaveChanges calls are undone by
            // the rollback if any later step throws.
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var serie = _applicationDbContext.Serie.Where(x => x.AlmacenId == almacen.AlmacenId).ToList();
                    _applicationDbContext.Serie.RemoveRange(serie);
                    _applicationDbContext.SaveChanges();

                    var movimientoAlmacen = _applicationDbContext.MovimientoAlmacen.Where(x => x.AlmacenId == almacen.AlmacenId).ToList();
                    // Origin links are cleared and saved before any movement is deleted, so none
                    // of this warehouse's movements still points to another when they are removed.
                    movimientoAlmacen.ForEach(c => c.MovientoAlmacenOrigenId = null);
                    _applicationDbContext.SaveChanges();

                    // Item rows are selected through their movement's warehouse and deleted before
                    // the movements themselves.
                    var movimientoAlmacenBien = _applicationDbContext.MovimientoAlmacenBien.Where(x => x.MovimientoAlmacen.AlmacenId == almacen.AlmacenId).ToList();
                    _applicationDbContext.MovimientoAlmacenBien.RemoveRange(movimientoAlmacenBien);
                    _applicationDbContext.SaveChanges();

                    var movimietoAlmacenSaldo = _applicationDbContext.MovimientoAlmacenSaldo.Where(chars => chars.AlmacenId == almacen.AlmacenId).ToList();
                    _applicationDbContext.MovimientoAlmacenSaldo.RemoveRange(movimietoAlmacenSaldo);
                    _applicationDbContext.SaveChanges();

                    var movimientoAlmacenRemove = _applicationDbContext.MovimientoAlmacen.Where(x => x.AlmacenId == almacen.AlmacenId).ToList();
                    _applicationDbContext.MovimientoAlmacen.RemoveRange(movimientoAlmacenRemove);
                    _applicationDbContext.SaveChanges();

                    // The warehouse goes last, after the serie, movement, item and balance rows
                    // tied to its AlmacenId have been removed.
                    _applicationDbContext.Almacen.Remove(almacen);
                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback undoes every step above, and the exception is then rethrown to the
                    // caller.
                    transaction.Rollback();
                    throw ex;
                }
            }
        }
        #endregion
    }
}
