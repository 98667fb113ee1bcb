/*
 * Extends IServiceBase for VentaReporteDTO with an async list query and two async calls returning
 * raw byte arrays, all three taking the same kind of parameter dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface IReporteService : IServiceBase<VentaReporteDTO>
    {
        Task<IEnumerable<VentaReporteDTO>> ListarUtilidadAsync(Dictionary<string, object> parameters);
        Task<byte[]> FileUtilidad(Dictionary<string, object> parameters);
        Task<byte[]> ExcelUtilidad(Dictionary<string, object> parameters);
    }
}
