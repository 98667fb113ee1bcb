/*
 * Opens, closes and lists daily petty-cash registers, one row per currency, through the repository
 * base's Entity Framework context. Today's registers are found by truncating the stored
 * FechaInicio to the day and comparing it with DateTime.Now from the application server, narrowed
 * by branch and staff member. CrearCajaChica writes the rows, CajaChicaAperturado and
 * ListarCajaSession read today's, and CerrarCajaChica changes the state of today's rows.
 * ListarCajaChica serves date ranges.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;



namespace belriVex.Repositories
{
    public class CajaChicaRepository : RepositoryBase<CajaChica>, ICajaChicaRepository
    {
        public CajaChicaRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        /// <summary>
        ///Retorna la caja chica aperturada del día o null de lo contrario.
        /// </summary>
        /// <param name="parameters">Contiene personalId, sucursalId</param>
        public CajaChica CajaChicaAperturado(Dictionary<string, object> parameters)
        {
            #region Expression
            Expression<Func<CajaChica, bool>> searchFilter = PredicateBuilder.True<CajaChica>();

            var fechaInicio = DateTime.Now;
            searchFilter = searchFilter.And(x => DbFunctions.TruncateTime(x.FechaInicio) == DbFunctions.TruncateTime(fechaInicio));
            // Only registers in state A count as open here, and CerrarCajaChica is what changes
            // this state.
            searchFilter = searchFilter.And(x => x.EstadoCaja.Equals("A"));

            if (parameters.ContainsKey("sucursalId"))
            {
                int suId = Convert.ToInt32( parameters["sucursalId"]);
                searchFilter = searchFilter.And(x => x.SucursalId == suId);
            }
            if (parameters.ContainsKey("personalId"))
            {
                int perId = Convert.ToInt32(parameters["personalId"]);
                searchFilter = searchFilter.And(x => x.PersonalId == perId);
            }
            #endregion 

            // When the day has one row per currency, FirstOrDefault returns one of them, and no
            // ordering decides which.
            return _applicationDbContext.CajaChica.Where(searchFilter).FirstOrDefault();
        }


        /// <summary>
        /// Applies the incoming EstadoCaja to all of today's rows for the branch and staff member,
        /// whatever their current state. It returns the argument, not the updated rows.
        /// </summary>
        public CajaChica CerrarCajaChica(CajaChica cajaChica)
        {
          using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try {
                    var fechaInicio = DateTime.Now;
                    // Rows are matched only by branch, staff member and day, so both currency rows
                    // change together. With no match nothing is saved and the call still commits.
                    _applicationDbContext.CajaChica.Where(a => a.SucursalId == cajaChica.SucursalId 
                    && a.PersonalId == cajaChica.PersonalId 
                    && DbFunctions.TruncateTime(a.FechaInicio) == DbFunctions.TruncateTime(fechaInicio)).ToList().ForEach(d =>
                    {
                        d.EstadoCaja = cajaChica.EstadoCaja;
                        // Each row gets its own DateTime.Now, so the stamps can differ slightly
                        // from one another.
                        d.FechaModificacion = DateTime.Now;
                    });
                    _applicationDbContext.SaveChanges();

                    transaction.Commit();
                }
                catch(Exception exc)
                {
                    // Any failure rolls back the transaction and is rethrown to the caller.
                    transaction.Rollback();
                    throw (exc);
                }
                
            }
            return cajaChica;
        }

        /// <summary>
        /// Saves the same object once per currency found, changing only MonedaId between saves, so
        /// the returned object carries the values of the last save.
        /// </summary>
        public async Task<CajaChica> CrearCajaChica(CajaChica cajaChica)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction()) {
                try
                {
                    List<string> codigos = new List<string>() { "PEN", "USD" };

                    // Codes are trimmed before comparison, so a stored code with surrounding
                    // spaces still matches. If neither PEN nor USD exists, the loop never runs and
                    // the transaction commits with nothing written.
                    var req = _applicationDbContext.Moneda.Where(x =>  codigos.Contains(x.Codigo.Trim())).ToList();

                    foreach(var moneda in req)
                    {
                        cajaChica.MonedaId = moneda.MonedaId;
                        _applicationDbContext.CajaChica.Add(cajaChica);
                        // Saving inside the loop writes each currency's row before MonedaId is
                        // overwritten for the next one.
                        await _applicationDbContext.SaveChangesAsync();
                    }                    

                    transaction.Commit();
                    return cajaChica;
                }
                catch(DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
        }
        /// <summary>
        /// Se lista la caja chica por fecha o por sucursalId o personalId, parameters LECTURA
        /// </summary>   
        public IEnumerable<CajaChica> ListarCajaChica(Dictionary<string, object> parameters)
        {
            // Filters combine as in the movement listing, and an empty dictionary returns every
            // register with its staff member, currency and branch loaded.
            Expression<Func<CajaChica, bool>> searchExpression = PredicateBuilder.True<CajaChica>();

            if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                DateTime fechFinal   = Convert.ToDateTime(parameters["fechaFinal"]);
                searchExpression = searchExpression.And(x => DbFunctions.TruncateTime(x.FechaInicio) >= fechaInicio && DbFunctions.TruncateTime(x.FechaInicio) <= fechFinal);
            }
            else if (parameters.ContainsKey("fechaInicio"))
            {
                DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                searchExpression = searchExpression.And(x => DbFunctions.TruncateTime(x.FechaInicio) == fechaInicio);
            }

            if (parameters.ContainsKey("sucursalId"))
            {
                int sucursId = Convert.ToInt32(parameters["sucursalId"]);
                // Here the branch filter reads SucursalId on the register itself.
                searchExpression = searchExpression.And(x => x.SucursalId == sucursId);
            }
            if (parameters.ContainsKey("personalId"))
            {
                int personalId = Convert.ToInt32(parameters["personalId"]);
                searchExpression = searchExpression.And(x => x.PersonalId == personalId);
            }

            return _applicationDbContext.CajaChica.Include(x=>x.Personal).Include(x=>x.Moneda).Include(x=>x.Sucursal).Where(searchExpression).ToList();
            
        }

        /// <summary>
        /// Returns today's registers for the staff member in any state, open or closed, without
        /// related data.
        /// </summary>
        public IEnumerable<CajaChica> ListarCajaSession(int personaId)
        {
            var fechaInicio = DateTime.Now;
             
            return _applicationDbContext.CajaChica.Where(x => DbFunctions.TruncateTime(x.FechaInicio) == DbFunctions.TruncateTime(fechaInicio) && x.PersonalId == personaId).ToList();

        }

        
    }
}
