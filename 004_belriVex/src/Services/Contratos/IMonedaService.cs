/*
 * Adds to the generic MonedaDTO entity service a single-record lookup and a list query, both
 * taking a string-to-object parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IMonedaService : IEntityServiceBase<MonedaDTO>
    {
        MonedaDTO GetMoneda(Dictionary<string, object> parameter);
        IEnumerable<MonedaDTO> ListarMoneda(Dictionary<string, object> parameters);
    }
}
