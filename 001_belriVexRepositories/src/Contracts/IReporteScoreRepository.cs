/*
 * Reporting contract typed on ReporteScore. It adds three listings that share that row type and
 * take a parameter dictionary, so customer, product and stock results all come back in one shape.
 */
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IReporteScoreRepository : IRepositoryBase<ReporteScore>
    {
        IEnumerable<ReporteScore> ListarTopCustomer(Dictionary<string, object> parameters);
        IEnumerable<ReporteScore> ListarTopProducto(Dictionary<string, object> parameters);
        IEnumerable<ReporteScore> ListarStockProduct(Dictionary<string, object> parameters);
    }
}
