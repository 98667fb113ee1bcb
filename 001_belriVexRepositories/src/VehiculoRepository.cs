/*
 * Data access for Vehiculo entities on RepositoryBase, using the ApplicationDbContext given to the
 * constructor. Filters are expression trees built with PredicateBuilder: they start from an
 * always-true predicate and AND in one condition per recognised dictionary key, so the database
 * does the filtering. Writes run in an explicit transaction that is committed after SaveChanges,
 * or rolled back and rethrown on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class VehiculoRepository : RepositoryBase<Vehiculo>, IVehiculoRepository, IRepositoryBase<Vehiculo>
    {
      
        public VehiculoRepository(ApplicationDbContext applicationContext)
          : base(applicationContext)
        {
        }

        /// <summary>
        /// Exact-match filter used by SearchFor. Only vehiculoId and descripcion are read and other
        /// keys are ignored, so an empty dictionary leaves the true predicate and every row
        /// matches.
        /// </summary>
        public override Expression<Func<Vehiculo, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<Vehiculo, bool>> expression = PredicateBuilder.True<Vehiculo>();
            if (parameterList.ContainsKey("vehiculoId"))
            {
                // The value is copied into a typed local first, so the lambda captures a plain int
                // that EF can pass as a query parameter. A non-numeric string makes
                // Convert.ToInt32 throw before any query runs.
                var vehiculoId = Convert.ToInt32(parameterList["vehiculoId"]);
                expression = PredicateBuilder.And<Vehiculo>(expression, x => x.VehiculoId == vehiculoId);
            }
            if (parameterList.ContainsKey("descripcion"))
            {
                var descripcion = Convert.ToString(parameterList["descripcion"]);
                expression = PredicateBuilder.And<Vehiculo>(expression, p => p.Descripcion == descripcion);
            }
            
           

            return expression;
        }

        /// <summary>
        /// Passes the base class's IncludeEntity result and this predicate to ExecuteSearch, with
        /// paging and ordering unchanged.
        /// </summary>
        public override List<Vehiculo> SearchFor(Dictionary<string, object> parameterList, int pageSize, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), pageSize, orderBy);
        }

        /// <summary>
        /// Looser than BuildWhere: descripcion, query and numeroplaca match by substring
        /// (Contains), and marca and constancia match by equality. For example,
        /// {"query":"ab","marca":"X"} gives Descripcion containing "ab" AND Marca == "X".
        /// </summary>
        public IEnumerable<Vehiculo> ListarVehiculo(Dictionary<string, object> parameters)
        {
            Expression<Func<Vehiculo, bool>> expression = PredicateBuilder.True<Vehiculo>();

            if (parameters.ContainsKey("descripcion"))
            {
                var descripcion = Convert.ToString(parameters["descripcion"]);
                expression = PredicateBuilder.And<Vehiculo>(expression, x => x.Descripcion.Contains(descripcion));
            }
            // query also filters Descripcion, so when descripcion and query are both given a row
            // must contain both substrings.
            if (parameters.ContainsKey("query"))
            {
                var query = Convert.ToString(parameters["query"]);
                expression = PredicateBuilder.And<Vehiculo>(expression, x => x.Descripcion.Contains(query));
            }
            if (parameters.ContainsKey("numeroplaca"))
            {
                var descripcion = Convert.ToString(parameters["numeroplaca"]);
                expression = PredicateBuilder.And<Vehiculo>(expression, x => x.NumeroPlaca.Contains(descripcion));
            }
            if (parameters.ContainsKey("marca"))
            {
                var v_marca = Convert.ToString(parameters["marca"]);
                expression = PredicateBuilder.And<Vehiculo>(expression, x => x.Marca == v_marca);
            }
            if (parameters.ContainsKey("constancia"))
            {
                var v_constancia = Convert.ToString(parameters["constancia"]);
                expression = PredicateBuilder.And<Vehiculo>(expression, x => x.Constancia == v_constancia);
            }
                 // ToList runs the query here and returns rows sorted highest VehiculoId first.
                 return _applicationDbContext.Vehiculo.Where(expression).OrderByDescending(x => x.VehiculoId).ToList();

        }


        public void CreateVehiculo(Vehiculo vehiculo)
        {

            // Commit is reached only when SaveChanges succeeds. Any exception rolls the
            // transaction back and is rethrown to the caller.
            using (var tran = _applicationDbContext.Database.BeginTransaction())
            {
                try { 

                _applicationDbContext.Vehiculo.Add(vehiculo);
                _applicationDbContext.SaveChanges();
                tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;

                }
            }
        }

        public void EditVehiculo(Vehiculo vehiculo)
        {
            using (var tran = _applicationDbContext.Database.BeginTransaction()) {
                try
                {
                    // Copies only Descripcion, NumeroPlaca, Marca and Constancia onto the tracked
                    // rows with a matching id, and other columns keep their stored values. When no
                    // row matches, nothing is written and the transaction still commits.
                    _applicationDbContext.Vehiculo.Where(x => x.VehiculoId == vehiculo.VehiculoId).ToList().ForEach(d =>
                    {
                        d.Descripcion = vehiculo.Descripcion;
                        d.NumeroPlaca = vehiculo.NumeroPlaca;
                        d.Marca = vehiculo.Marca;
                        d.Constancia = vehiculo.Constancia;

                    });
                    _applicationDbContext.SaveChanges();
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
            }
        }
    }

}
