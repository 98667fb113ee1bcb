/*
 * Extends IEntityServiceBase for VehiculoDTO with a dictionary-filtered listing and synchronous
 * create and edit operations.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IVehiculoService : IEntityServiceBase<VehiculoDTO>
    {
        IEnumerable<VehiculoDTO> ListarVehiculo(Dictionary<string, object> parameters);

        /// <summary>
        /// Create and edit both return void, so the caller gets no resulting VehiculoDTO back.
        /// </summary>
        void CreateVehiculo(VehiculoDTO vehiculo);

        void EditVehiculo(VehiculoDTO vehiculo);
    }
}
