/*
 * Extends IEntityServiceBase for PeriodoCorrelativoDTO; ObtenerCorrelativo returns its result as a
 * string rather than a numeric type, alongside a dictionary-filtered listing.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public interface IPeriodoCorrelativoService : IEntityServiceBase<PeriodoCorrelativoDTO>
    {
        string ObtenerCorrelativo(Dictionary<string, object> parameterList);

        IEnumerable<PeriodoCorrelativoDTO> ListarPeriodoCorrelativo(Dictionary<string, object> parameters);
    }
}
