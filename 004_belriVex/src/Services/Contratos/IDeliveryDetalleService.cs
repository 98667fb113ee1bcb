/*
 * Stands alone without a base service and exposes a dictionary-filtered listing plus void create
 * and update methods for DeliveryDetalleDto.
 */
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IDeliveryDetalleService
    {
        IEnumerable<DeliveryDetalleDto> GetAllDelivery(Dictionary<string, object> parameters);

        void CreateDetails(DeliveryDetalleDto deliverdto);

        void UpdateDetails(DeliveryDetalleDto deliverdto);
    }
}
