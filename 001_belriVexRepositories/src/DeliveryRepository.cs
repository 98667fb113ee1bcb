/*
 * Creates, lists, deletes and updates Delivery records through the shared context. Each write runs
 * inside its own transaction that commits after SaveChangesAsync or rolls back and rethrows the
 * exception. Create and remove return the same instance they were given. Update copies selected
 * fields onto the tracked rows with the matching id and then returns the caller's object.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class DeliveryRepository : RepositoryBase<Delivery>, IDeliveryRepository
    {
        public DeliveryRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }

        public async Task<Delivery> CreateDelivery(Delivery delivery)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Delivery.Add(delivery);
                    await _applicationDbContext.SaveChangesAsync();
                    context.Commit();
                    // After SaveChangesAsync, store-generated values such as an identity key are
                    // filled into this instance, so the caller receives the saved record.
                    return delivery;
                }
                catch (Exception ex)
                {
                    context.Rollback();
                    throw ex;
                }
            }
        }

        public IEnumerable<Delivery> ListarDelivery(Dictionary<string, object> parameters)
        {
            // Each delivery comes back with its company loaded.
            return (from a in _applicationDbContext.Delivery.Include(a => a.Empresa)
                    select a).ToList();
        }

        public async Task<Delivery> RemoveDelivery(Delivery delivery)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Setting Deleted attaches the instance if untracked, so only its key has to
                    // be right; if no row matches, the save fails and the transaction is rolled
                    // back.
                    _applicationDbContext.Entry(delivery).State = EntityState.Deleted;
                    await _applicationDbContext.SaveChangesAsync();
                    context.Commit();
                    return delivery;
                }
                catch (Exception ex)
                {
                    context.Rollback();
                    throw ex;
                }

            }
        }

        public async Task<Delivery> UpdateDelivery(Delivery delivery)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Only five fields are copied; other columns keep their stored values. If no
                    // row has this id, nothing is written and the caller's object is still
                    // returned.
                    _applicationDbContext.Delivery.Where(x => x.DeliveryId == delivery.DeliveryId).ToList().ForEach(d =>
                    {
                        d.CostoEnvio = delivery.CostoEnvio;
                        d.DiaInicio = delivery.DiaInicio;
                        d.DiaFinal = delivery.DiaFinal;
                        d.Nombre = delivery.Nombre;
                        d.Principal = delivery.Principal;

                    });
                    await _applicationDbContext.SaveChangesAsync();
                    context.Commit();

                    // This is the caller's instance, not the reloaded row, so it does not show
                    // columns that were left unchanged in the database.
                    return delivery;
                }
                catch (Exception ex)
                {
                    context.Rollback();
                    throw ex;
                }

            }
        }
    }
}
