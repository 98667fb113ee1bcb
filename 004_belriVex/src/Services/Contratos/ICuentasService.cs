/*
 * Builds on IServiceBase for CuentasDTO and adds one listing whose filters arrive as a parameter
 * dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ICuentasService:IServiceBase<CuentasDTO>
    {
        IEnumerable<CuentasDTO> ListarCuentas(Dictionary<string, object> parameters);
    }
}
