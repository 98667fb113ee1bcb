/*
 * Creates, edits, cancels and lists bank account movements, keeping the running balances of the
 * linked CuentaBanco in step. Each write method opens its own transaction on the shared context,
 * saves and commits, or rolls back and rethrows on any exception. Creating a movement applies its
 * amount to SaldoActual and SaldoDisponible by movement type code. Deleting marks it inactive and
 * reverses that amount, while editing copies descriptive fields without touching balances. Listing
 * combines optional account, state and date range filters.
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
    public class BancoMovimientoRepository : RepositoryBase<BancoMovimiento>, IBancoMovimientoRepository
    {
        #region [Constructor]
        public BancoMovimientoRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {
        }
        #endregion

        #region [Queries]
        /// <summary>
        /// Only CuentaBancoId, Descripcion, TipoMovimientoId and TipoCambio are copied; Monto,
        /// Estado and the account balances stay as stored, and an id with no matching row changes
        /// nothing.
        /// </summary>
        public void ActualizarMovientoBanco(BancoMovimiento bancoMovimiento)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    _applicationDbContext.BancoMovimiento.Where(x => x.BancoMovimientoId == bancoMovimiento.BancoMovimientoId).ToList().ForEach(
                       d =>
                       {
                           d.CuentaBancoId = bancoMovimiento.CuentaBancoId;
                           d.Descripcion = bancoMovimiento.Descripcion;
                           d.TipoMovimientoId = bancoMovimiento.TipoMovimientoId;
                           d.TipoCambio = bancoMovimiento.TipoCambio;

                       }
                   );

                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }
        }

        public void CrearMovimientoBanco(BancoMovimiento bancoMovimiento)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // New movements start active with Estado "A", and DeleteMovimientoBanco only
                    // reverses balances for rows in that state.
                    bancoMovimiento.Estado = "A";
                    _applicationDbContext.BancoMovimiento.Add(bancoMovimiento);
                    // Saving here gives the new row its BancoMovimientoId, which the opening
                    // balance check below uses to leave this movement out.
                    _applicationDbContext.SaveChanges();


                    // First throws when no TipoMovimiento matches, which sends control to the
                    // rollback.
                    var tipoMovimiento = _applicationDbContext.TipoMovimiento.Where(c => c.TipoMovimientoId == bancoMovimiento.TipoMovimientoId).First();

                    _applicationDbContext.CuentaBanco.Where(x => x.CuentaBancoId == bancoMovimiento.CuentaBancoId).ToList().ForEach(
                        c =>
                        {

                            // When an account still shows SaldoActual 0 but has an opening balance,
                            // the opening amount is added once, with its first movement. Example:
                            // SaldoInicial 100, SaldoActual 0, an income of 50 gives SaldoActual 150.
                            if (c.SaldoInicial > 0 && c.SaldoActual.Equals(0)
                                && _applicationDbContext.BancoMovimiento.Where(m => m.CuentaBancoId == c.CuentaBancoId && m.BancoMovimientoId != bancoMovimiento.BancoMovimientoId).FirstOrDefault() == null)
                            {
                                // The check for other movements counts inactive ones too, so the
                                // opening amount is added only while the account has no other
                                // movement row at all.
                                c.SaldoActual += c.SaldoInicial;
                                c.SaldoDisponible += c.SaldoInicial;
                            }
                            // An income ("IG") increases both running balances.
                            if (tipoMovimiento.Codigo.Equals("IG"))
                            {
                                c.SaldoActual += bancoMovimiento.Monto;
                                c.SaldoDisponible += bancoMovimiento.Monto;
                            }
                            // An outflow ("SL") lowers both SaldoActual and SaldoDisponible.
                            if (tipoMovimiento.Codigo.Equals("SL"))
                            {
                                c.SaldoActual -= bancoMovimiento.Monto;
                                c.SaldoDisponible -= bancoMovimiento.Monto;
                            }

                        }
                    );

                    

                    // Any other type code leaves the balances untouched except for the opening
                    // amount; this save writes the account changes in the same transaction as the
                    // new row.
                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }
        }

        public void DeleteMovimientoBanco(BancoMovimiento bancoMovimiento)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.BancoMovimiento.Where(x => x.BancoMovimientoId == bancoMovimiento.BancoMovimientoId).ToList().ForEach(
                        d =>
                        {
                            // This is a soft delete: the row stays with Estado "I", and an active
                            // movement's amount is taken back out of the account balances.
                            if (d.Estado == "A")
                            {
                                // Both lookups use First, so a missing type or account throws and
                                // the whole delete is rolled back.
                                var codigo = _applicationDbContext.TipoMovimiento.Where(c => c.TipoMovimientoId == d.TipoMovimientoId).First().Codigo;
                                var cuenta = _applicationDbContext.CuentaBanco.Where(c => c.CuentaBancoId == d.CuentaBancoId).First();
                                // The signed amount is subtracted from both balances: an IG of 50
                                // gives monto 50 and lowers them by 50, an SL of 30 gives -30 and
                                // raises them by 30, and any other code gives 0.
                                var monto = codigo.Equals("IG") ? d.Monto : codigo.Equals("SL") ? -d.Monto : 0;
                                cuenta.SaldoActual -= monto;
                                cuenta.SaldoDisponible -= monto;
                            }
                            // Rows already inactive only get Estado "I" again, so deleting twice
                            // does not reverse the amount twice; an opening balance added with the
                            // movement is not taken back.
                            d.Estado = "I";
                        }
                    );

                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }
        }

        public IEnumerable<BancoMovimiento> ListarBancoMovimiento(Dictionary<string, object> parameters)
        {
            // Each key is optional and adds one And condition, so with no keys every movement of
            // every account is returned.
            System.Linq.Expressions.Expression<Func<BancoMovimiento, bool>> query = PredicateBuilder.True<BancoMovimiento>();

            if (parameters.ContainsKey("cuentaBancoId"))
            {
                var cuentaBancoId = Convert.ToInt32(parameters["cuentaBancoId"]);
                query = PredicateBuilder.And<BancoMovimiento>(query, x => x.CuentaBancoId == cuentaBancoId);
            }

            if (parameters.ContainsKey("estado"))
            {
                var estado = Convert.ToString(parameters["estado"]);
                query = PredicateBuilder.And<BancoMovimiento>(query, x => x.Estado == estado);

            }
            if (parameters.ContainsKey("fechaInicio"))
            {
                var fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);

                // TruncateTime drops the time of FechaMovimiento, so the range is compared by day:
                // a movement late on the final day still passes when fechaFinal is that day at
                // midnight.
                query = PredicateBuilder.And<BancoMovimiento>(query, x => DbFunctions.TruncateTime(x.FechaMovimiento) >= fechaInicio);


            }

            if (parameters.ContainsKey("fechaFinal"))
            {
                var fechaFinal = Convert.ToDateTime(parameters["fechaFinal"]);
                query = PredicateBuilder.And<BancoMovimiento>(query, x => DbFunctions.TruncateTime(x.FechaMovimiento) <= fechaFinal);


            }

            // Type, currency and the account with its company and bank are loaded with each
            // movement, and the highest ids come first.
            return _applicationDbContext.BancoMovimiento.Include(x => x.TipoMovimiento)
                .Include(x => x.CuentaBanco.Empresa)
                .Include(a => a.CuentaBanco.Banco)
                .Include(x => x.Moneda)
                .Where(query).OrderByDescending(c => c.BancoMovimientoId).ToList();
        }

        #endregion

        
    }
}
