/*
 * Builds on IServiceBase for DetalleBienServicioDTO with a filtered listing and EliminarDetalle,
 * which returns a DTO instead of void.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IDetalleBienServicioService:IServiceBase<DetalleBienServicioDTO>
    {
        IEnumerable<DetalleBienServicioDTO> ListarDetalleBienServicio(Dictionary<string, object> paramters);

        DetalleBienServicioDTO EliminarDetalle(DetalleBienServicioDTO detalleBienServicioDTO);
    }
}
