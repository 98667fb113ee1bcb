/*
 * Persists and reads balances (Saldo) with their line items. Creating and editing each run inside
 * an explicit database transaction. The transaction commits only after SaveChanges succeeds and
 * rolls back before the exception is rethrown, so a balance and its lines are written together or
 * not at all. Reads load the related Cliente.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using belriVex.Infra.Factory;
using System.Linq.Expressions;
using System.Linq;

namespace belriVex.Repositories
{
    public class SaldoRepository : RepositoryBase<Saldo>, ISaldoRepository
    {
        public SaldoRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public Saldo CreateSaldo(Saldo saldo)
        {
            using (var transaction = this._applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Lines and header are queued together and written by the single SaveChanges
                    // below, so a failure on any line also discards the header.
                    this._applicationDbContext.SaldoItem.AddRange(saldo.SaldoItem);
                    this._applicationDbContext.Saldo.Add(saldo);
                    this._applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (System.Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }

            return saldo;
        }

        /// <summary>
        /// Saves an edited balance: its header fields are copied onto the stored row and the posted
        /// lines replace the stored ones, in one transaction.
        /// </summary>
        public override void Update(Saldo saldo)
        {
            using (var transaction = this._applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // First throws InvalidOperationException when no stored balance has this id,
                    // which lands in the catch and rolls back.
                    var guardado = this._applicationDbContext.Saldo.First(x => x.SaldoId == saldo.SaldoId);
                    guardado.ClienteId = saldo.ClienteId;
                    guardado.FechaEmision = saldo.FechaEmision;
                    guardado.Descripcion = saldo.Descripcion;
                    // Stored lines are deleted rather than matched, so every posted line is
                    // inserted as new; SaldoId is set on each so it belongs to this balance
                    // whatever id it arrived with.
                    this._applicationDbContext.SaldoItem.RemoveRange(this._applicationDbContext.SaldoItem.Where(x => x.SaldoId == saldo.SaldoId));
                    foreach (var item in saldo.SaldoItem)
                    {
                        item.SaldoId = saldo.SaldoId;
                    }
                    this._applicationDbContext.SaldoItem.AddRange(saldo.SaldoItem);
                    this._applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (System.Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException rather than returning null when the id is not found.
        /// </summary>
        public override Saldo GetById(int id)
        {
            return this._applicationDbContext.Saldo
                .Include(a => a.Cliente)
                .First(a => a.SaldoId == id);
        }

        public IEnumerable<Saldo> ListarSaldo(Dictionary<string, object> parameters)
        {
            Expression<System.Func<Saldo, bool>> query = PredicateBuilder.True<Saldo>();

            // Results come back newest first by FechaCreacion.
            return this._applicationDbContext.Saldo
                .Include(x => x.Cliente)
                .Where(query).OrderByDescending(x => x.FechaCreacion).ToList();
        }
    }
}
