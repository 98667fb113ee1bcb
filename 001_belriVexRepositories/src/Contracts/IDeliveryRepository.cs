/*
 * Repository contract for Delivery: asynchronous create, update and remove calls that each return
 * a Delivery, plus a synchronous listing filtered by named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface IDeliveryRepository : IRepositoryBase<Delivery>
    {
        Task<Delivery> CreateDelivery(Delivery delivery);
        IEnumerable<Delivery> ListarDelivery(Dictionary<string, object> parameters);
        Task<Delivery> RemoveDelivery(Delivery delivery);
        Task<Delivery> UpdateDelivery(Delivery delivery);
    }
}
