using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    /// <summary>
    /// Hands out the next number of a counter (PeriodoCorrelativo) chosen by the "tabla" code and
    /// the company period, branch or warehouse in the parameters.
    /// </summary>
    public interface IPeriodoCorrelativoRepository : IRepositoryBase<PeriodoCorrelativo>
    {
        string ObtenerCodigoProducto(Dictionary<string, object> parameters);
        string ObtenerCorrelativo(Dictionary<string, object> parameters);
        string OperacionFolio(Dictionary<string, object> parameters);
    }
}
