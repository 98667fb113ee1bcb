/*
 * Records petty-cash movements and lists them with Entity Framework, using the context held by the
 * repository base. CrearMovimientoCaja adds a movement's amount to the matching petty-cash balance
 * and inserts the movement, both inside one transaction. CreateCajaChicaMovimiento only inserts,
 * attaching the movement to the petty cash opened today for its currency and branch. The two
 * listing methods build the same optional filter from a dictionary with fechaInicio, fechaFinal,
 * sucursalId and personalId. They differ in the related data they load, in tracking and in a row
 * cap.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;



namespace belriVex.Repositories
{
    public class CajaChicaMovimientoRepository : RepositoryBase<CajaChicaMovimiento>, ICajaChicaMovimientoRepository
    {
        public CajaChicaMovimientoRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public async Task<CajaChicaMovimiento> CrearMovimientoCaja(CajaChicaMovimiento movimiento) {
            // Repeatable read holds the petty-cash rows read below so that another transaction
            // cannot change them before this balance update commits.
            using (var transaction = _applicationDbContext.Database.BeginTransaction(IsolationLevel.RepeatableRead))
            {
                try
                {
                    // First throws when no currency has the movement's MonedaId, and only
                    // validation exceptions are caught below. That error therefore leaves the
                    // block without Commit.
                    var monedas = _applicationDbContext.Moneda
                      .Where(c => c.MonedaId == movimiento.MonedaId).First();
                    var _cajaChica = _applicationDbContext.CajaChica
                      .Where(c => c.CajaChicaId == movimiento.CajaChicaId).ToList();
                    // Every row with that CajaChicaId is updated, and the amount is added as
                    // given, so a negative Monto lowers the balance. For example, Monto 50 on a
                    // USD movement turns MontoDolares 200 into 250.
                    _cajaChica.ForEach(c =>
                    {
                        // The match is exact and case-sensitive, so only the code USD goes to
                        // MontoDolares, and every other currency code is added to MontoSoles.
                        if (monedas.Codigo.Equals("USD"))
                            c.MontoDolares += movimiento.Monto;
                        else
                            c.MontoSoles += movimiento.Monto;
                    });

                    // The balance change is saved before the movement is inserted. Both writes sit
                    // in the same transaction and become permanent only at Commit.
                    _applicationDbContext.SaveChanges();

                    _applicationDbContext.CajaChicaMovimiento.Add(movimiento);
                    await _applicationDbContext.SaveChangesAsync();

                    transaction.Commit();
                    return movimiento;
                }
                catch (DbEntityValidationException exc)
                {
                    // A validation failure rolls back both writes and is rethrown as a plain
                    // Exception, with a message built by GetEntityValidationErrorMessage from the
                    // validation errors.
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(exc));
                }
            }
        }

        /// <summary>
        /// Unlike CrearMovimientoCaja, this leaves petty-cash balances unchanged and only links and
        /// inserts the movement.
        /// </summary>
        public async Task<CajaChicaMovimiento> CreateCajaChicaMovimiento(CajaChicaMovimiento cajaChicaMovimiento,int sucursalId)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // One DateTime.Now value both picks today's petty cash and stamps
                    // FechaCreacion, so the two use the same instant, taken from the application
                    // server's clock.
                    var fechaInicio = DateTime.Now;
                    // First throws InvalidOperationException when the branch has no petty cash
                    // opened today in the movement's currency, and this method does not catch that
                    // exception.
                    var _cajaChica = _applicationDbContext.CajaChica
                    .Where(a => DbFunctions.TruncateTime(a.FechaInicio) == DbFunctions.TruncateTime(fechaInicio) && a.MonedaId == cajaChicaMovimiento.MonedaId 
                    && a.SucursalId == sucursalId).First();

                    cajaChicaMovimiento.CajaChicaId = _cajaChica.CajaChicaId;
                    cajaChicaMovimiento.FechaCreacion = fechaInicio;
                    _applicationDbContext.CajaChicaMovimiento.Add(cajaChicaMovimiento);
                    await _applicationDbContext.SaveChangesAsync();

                    transaction.Commit();
                    return cajaChicaMovimiento;

                }

                catch (DbEntityValidationException exc)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(exc));
                }
            }
        }

        /// <summary>
        /// Each filter is ANDed onto an always-true predicate, so an empty dictionary returns every
        /// movement.
        /// </summary>
        public IEnumerable<CajaChicaMovimiento> ListarCajaChicaMovimiento(Dictionary<string, object> parameters)
        {
           

            Expression<Func<CajaChicaMovimiento, bool>> searchExpression = PredicateBuilder.True<CajaChicaMovimiento>();

            // fechaFinal is used only together with fechaInicio and is ignored on its own. Both
            // ends are inclusive and are compared against the stored date truncated to the day,
            // while the parameters themselves are not truncated. Callers should therefore pass
            // date-only values.
            if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
            {
                // Convert.ToDateTime parses strings with the current culture and throws
                // FormatException on text it cannot parse.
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
                // The branch is read through the linked petty cash, not from the movement itself.
                searchExpression = searchExpression.And(x => x.CajaChica.SucursalId == sucursId);
            }
            if (parameters.ContainsKey("personalId"))
            {
                int personalId = Convert.ToInt32(parameters["personalId"]);
                searchExpression = searchExpression.And(x => x.PersonalId == personalId);
            }
            

            // The query is tracked and unbounded. It eagerly loads the currency, the movement
            // type, the petty cash, and the order with its client and its branch and company
            // chain.
            return _applicationDbContext.CajaChicaMovimiento.Include(x => x.Moneda).Include(x => x.TipoMovimiento).Include(x => x.CajaChica).Include(a => a.Orden.Cliente).Include(c => c.Orden.PeriodoEmpresa.Sucursal.Empresa).Where(searchExpression).ToList();

        }

        /// <summary>
        /// Applies the same filters as ListarCajaChicaMovimiento but loads the petty cash's branch
        /// and company instead of the order's. It returns untracked entities and stops at 1500
        /// rows.
        /// </summary>
        public async Task<IEnumerable<CajaChicaMovimiento>> ListarmovCajaChica(Dictionary<string, object> parameters)
        {


            Expression<Func<CajaChicaMovimiento, bool>> searchExpression = PredicateBuilder.True<CajaChicaMovimiento>();

            if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                DateTime fechFinal = Convert.ToDateTime(parameters["fechaFinal"]);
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
                searchExpression = searchExpression.And(x => x.CajaChica.SucursalId == sucursId);
            }
            if (parameters.ContainsKey("personalId"))
            {
                int personalId = Convert.ToInt32(parameters["personalId"]);
                searchExpression = searchExpression.And(x => x.PersonalId == personalId);
            }


            // Take has no OrderBy, so when more than 1500 rows match, the database decides which
            // ones come back.
            return await _applicationDbContext.CajaChicaMovimiento.Include(x => x.Moneda).Include(x => x.Orden).Include(x => x.TipoMovimiento)
                .Include(x => x.CajaChica.Sucursal.Empresa).Where(searchExpression).AsNoTracking().Take(1500).ToListAsync();

        }






    }
}
