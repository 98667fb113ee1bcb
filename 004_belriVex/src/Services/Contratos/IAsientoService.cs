/*
 * Builds on IServiceBase for AsientoDTO and adds a dictionary-filtered listing plus a synchronous
 * CreateAsiento that takes and returns an AsientoDTO.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IAsientoService:IServiceBase<AsientoDTO>
    {
        IEnumerable<AsientoDTO> ListarAsiento(Dictionary<string, object> parameters);

        AsientoDTO CreateAsiento(AsientoDTO asientoDTO);
    }
}
