/*
 * Records raffle payments and lists them. Creating a payment inserts it and charges its Costo
 * against the paying client's point balance within one transaction, so the payment and the
 * deduction commit together. Reads load the related Sorteo and Proveedor. Listing filters by
 * raffle and supplier name and orders the results newest first.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using belriVex.Infra.Factory;
using System.Data.Entity.Validation;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class SorteoPaymentRepository : RepositoryBase<SorteoPayment>, ISorteoPaymentRepository
    {
        public SorteoPaymentRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }

        public SorteoPayment CreateSorteoPayment(SorteoPayment sorteoPayment)
        {
            using (var transaction = this._applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    this._applicationDbContext.SorteoPayment.Add(sorteoPayment);                   
                    // The payment is saved first, so its generated key exists before the balance
                    // update; the open transaction keeps this write from becoming permanent until
                    // Commit.
                    this._applicationDbContext.SaveChanges();
                    this._applicationDbContext.Cliente.Where(x => x.ClienteId == sorteoPayment.ClienteId).ToList().ForEach(a =>
                    {
                        // For example, a client with SaldoPuntos 500 paying a Costo of 120 is left
                        // with 380.
                        a.SaldoPuntos = a.SaldoPuntos - sorteoPayment.Costo;
                    });
                    this._applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
                
            }
            return sorteoPayment;
        }

        public SorteoPayment GetSorteoPayment(int sorteoPaymentId)
        {
            // First throws InvalidOperationException when the id is unknown.
            return this._applicationDbContext.SorteoPayment
                .Include(x => x.Sorteo)
                .Include(x => x.Proveedor)
                .Where(x => x.SorteoPaymentId == sorteoPaymentId)
                .First();
        }

        public IEnumerable<SorteoPayment> ListarSorteoPayment(Dictionary<string, object> parameters)
        {
            Expression<System.Func<SorteoPayment, bool>> query = PredicateBuilder.True<SorteoPayment>();

            if (parameters.ContainsKey("sorteoId"))
            {
                int sorteoId = Convert.ToInt32(parameters["sorteoId"]);
                query = query.And(x => x.sorteoId == sorteoId);
            }

            // Both filters combine with And; razonSocial is a substring match on the supplier's
            // name.
            if (parameters.ContainsKey("razonSocial"))
            {
                string razonSocial = Convert.ToString(parameters["razonSocial"]);
                query = query.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
            }

            return this._applicationDbContext.SorteoPayment
                    .Include(x => x.Sorteo)
                    .Include(x => x.Proveedor)
                    .Where(query)
                    .OrderByDescending(x => x.FechaCreacion)
                    .ToList();
        }
    }
}
