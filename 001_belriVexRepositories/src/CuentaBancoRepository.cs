/*
 * Creates, reads and updates bank accounts (CuentaBanco) through the context shared from
 * RepositoryBase. Reads eager-load the bank, company and currency. Writes run in a database
 * transaction that commits only after SaveChanges succeeds. On an entity validation failure, the
 * transaction rolls back and a plain Exception is rethrown with the message from
 * GetEntityValidationErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class CuentaBancoRepository : RepositoryBase<CuentaBanco>, ICuentaBancoRepository
    {
        #region Constructor
        public CuentaBancoRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }
        #endregion

        /// <summary>
        /// Adds the account and saves it within a transaction of its own; nothing is returned.
        /// </summary>
        public void CrearCuentaBanco(CuentaBanco cuentaBanco)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.CuentaBanco.Add(cuentaBanco);
                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();
                }
                catch (DbEntityValidationException exp)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(exp));
                }
            }
        }

        /// <summary>
        /// Overrides the base lookup to include the bank, company and currency. FirstOrDefault
        /// yields null when no account has the id, unlike the First used for quotes.
        /// </summary>
        public override CuentaBanco GetById(int id)
        {
            return _applicationDbContext.CuentaBanco.
                                                    Include(a => a.Banco).
                                                    Include(a => a.Empresa).
                                                    Include(a => a.Moneda).
                                                    Where(x => x.CuentaBancoId == id).FirstOrDefault();
        }

        /// <summary>
        /// Adds no condition to the starting predicate. ToList runs the query here, with the bank,
        /// company and currency loaded.
        /// </summary>
        public IEnumerable<CuentaBanco> ListarCuentas(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<CuentaBanco>();
            var cuenta = _applicationDbContext.CuentaBanco.
                                                Include(x => x.Banco).
                                                Include(x => x.Empresa).
                                                Include(x => x.Moneda).
                                                Where(predicate).ToList();
            return cuenta;
        }

        /// <summary>
        /// Loads the stored account with the same id and copies the editable fields onto it, so
        /// SaveChanges writes the tracked changes; the company is not changed. If no account has
        /// the id, nothing is written and the transaction still commits.
        /// </summary>
        public void UpdateCuentaBanco(CuentaBanco cuentaBanco)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.CuentaBanco.Where(x => x.CuentaBancoId == cuentaBanco.CuentaBancoId).ToList().ForEach(a =>
                    {
                        a.BancoId = cuentaBanco.BancoId;
                        a.MonedaId = cuentaBanco.MonedaId;
                        a.NumeroCuenta = cuentaBanco.NumeroCuenta;
                        a.NumeroCuentaCi = cuentaBanco.NumeroCuentaCi;
                        a.Telefono = cuentaBanco.Telefono;
                        a.Asesor = cuentaBanco.Asesor;
                        a.SaldoInicial = cuentaBanco.SaldoInicial;
                        // The balance fields are taken as given and are not derived from one
                        // another here.
                        a.SaldoActual = cuentaBanco.SaldoActual;
                        a.TotalCheque = cuentaBanco.TotalCheque;
                        a.SaldoDisponible = cuentaBanco.SaldoDisponible;
                    });
                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();
                }
                catch (DbEntityValidationException exp)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(exp));
                }
            }
        }
    }
}
