/*
 * Declares two asynchronous queries, both returning VentasReporteDto rows from the StoreProcedure
 * namespace and filtered by a parameter dictionary; the interface inherits from no base service.
 */
using belriVex.Transport.StoreProcedure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface IDashboardService
    {
        Task<IEnumerable<VentasReporteDto>> ListarVentas(Dictionary<string, object> parameters);

        Task<IEnumerable<VentasReporteDto>> ListarVentaMensual(Dictionary<string, object> parameters);
    }
}
