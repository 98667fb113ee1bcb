/*
 * Extends IEntityServiceBase for CaracteristicaDTO with one listing whose filters come in a
 * string-to-object dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ICaracteristicaService : IEntityServiceBase<CaracteristicaDTO>
    {
        IEnumerable<CaracteristicaDTO> ListarCaracteristica(Dictionary<string, object> parameters); 
    }
}
