/*
 * Builds on IServiceBase for DeliveryDTO with a synchronous dictionary-filtered listing and
 * asynchronous create, update and remove operations.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface IDeliveryService : IServiceBase<DeliveryDTO>
    {
        IEnumerable<DeliveryDTO> ListarDelivery(Dictionary<string, object> parameters);

        Task<DeliveryDTO> CreateDelivery(DeliveryDTO delivery);

        Task<DeliveryDTO> UpdateDelivery(DeliveryDTO delivery);

        /// <summary>
        /// Removal also returns a DeliveryDTO through its Task, just as create and update do.
        /// </summary>
        Task<DeliveryDTO> RemoveDelivery(DeliveryDTO delivery);
    }
}
