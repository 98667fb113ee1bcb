/*
 * Stores and reads delivery detail rows through the shared Entity Framework context. Create and
 * update each wrap one SaveChanges in an explicit transaction, rolling back on validation failure
 * and rethrowing it as a plain Exception whose message comes from the base class. The read returns
 * every detail with its delivery and full location chain loaded.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;

namespace belriVex.Repositories
{
    public class DeliveryDetalleRepository : RepositoryBase<DeliveryDetalle>, IDeliveryDetalleRepository
    {
        public DeliveryDetalleRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }

        public void CreateDetails(DeliveryDetalle deliveryDetalle)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // SaveChanges runs inside the open transaction, so nothing is durable until
                    // Commit.
                    _applicationDbContext.DeliveryDetalle.Add(deliveryDetalle);
                    _applicationDbContext.SaveChanges();
                    context.Commit();
                }
                catch (DbEntityValidationException e)
                {
                    context.Rollback();
                    // Only validation errors are caught here; any other exception leaves the using
                    // block, and disposing an uncommitted transaction rolls it back.
                    throw new Exception(GetEntityValidationErrorMessage(e));
                }
            }
        }

        /// <summary>
        /// The Include chain loads each detail's district, its province and that province's
        /// department in the same query.
        /// </summary>
        public IEnumerable<DeliveryDetalle> GetAllDelivery(Dictionary<string, object> parameters)
        {
            return (from a in _applicationDbContext.DeliveryDetalle
                    .Include(c => c.Delivery)
                    .Include(c => c.Distrito.Provincia.Departamento)
                    select a).ToList();

        }

        public void UpdateDetails(DeliveryDetalle deliveryDetalle)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Marking the entity Modified attaches it if needed and writes all its scalar
                    // columns, not just the ones that changed.
                    _applicationDbContext.Entry(deliveryDetalle).State = EntityState.Modified;
                    _applicationDbContext.SaveChanges();
                    context.Commit();
                }
                catch (DbEntityValidationException e)
                {
                    context.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(e));
                }
            }
        }
    }
}
