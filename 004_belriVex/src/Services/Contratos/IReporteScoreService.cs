/*
 * Declares three report queries with no base service, each taking a parameter dictionary and
 * returning ReporteScoreDto rows, so all share one result shape.
 */
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IReporteScoreService
    {
        IEnumerable<ReporteScoreDto> ListarTopCustomer(Dictionary<string, object> parameters);
        IEnumerable<ReporteScoreDto> ListarTopProducto(Dictionary<string, object> parameters);
        IEnumerable<ReporteScoreDto> ListarStockProduct(Dictionary<string, object> parameters);
    }
}
