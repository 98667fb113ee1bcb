/*
 * Repository contract for DeliveryDetalle: void create and update calls for one detail and
 * GetAllDelivery, which lists details filtered by named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IDeliveryDetalleRepository : IRepositoryBase<DeliveryDetalle>
    {
        void CreateDetails(DeliveryDetalle deliveryDetalle);
        IEnumerable<DeliveryDetalle> GetAllDelivery(Dictionary<string, object> parameters);
        void UpdateDetails(DeliveryDetalle deliveryDetalle);
    }
}
