/*
 * Serves periods through the inherited entity operations; ListarPeriodo is SearchFor with the
 * given filters and no order.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class PeriodoService : EntityService<PeriodoDTO, Periodo>, IPeriodoService
    {
        public PeriodoService(IPeriodoRepository periodoRepository) : base(periodoRepository)
        {
        }

        public IEnumerable<PeriodoDTO> ListarPeriodo(Dictionary<string, object> parameters)
        {
            return SearchFor(parameters);
        }
    }
}
