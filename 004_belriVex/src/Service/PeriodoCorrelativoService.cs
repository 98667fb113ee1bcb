/*
 * Gives access to the period counters through the inherited entity operations and adds
 * ObtenerCorrelativo, which reads the next number inside its own transaction.
 */
using System.Collections.Generic;
using System.Transactions;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class PeriodoCorrelativoService : EntityService<PeriodoCorrelativoDTO, PeriodoCorrelativo>, IPeriodoCorrelativoService
    {
        private readonly IPeriodoCorrelativoRepository periodoCorrelativoRepository;

        public PeriodoCorrelativoService(IPeriodoCorrelativoRepository periodoCorrelativoRepository) : base(periodoCorrelativoRepository)
        {
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
        }

        /// <summary>
        /// Next document number of the series the parameters name; the counter moves on in the
        /// same transaction.
        /// </summary>
        public string ObtenerCorrelativo(Dictionary<string, object> parameterList)
        {
            // Complete runs before the return, so leaving the using block commits the advanced
            // counter. An exception from the repository skips Complete, the scope rolls back, and
            // the counter stays as it was.
            using (var scope = new TransactionScope())
            {
                var correlativo = periodoCorrelativoRepository.ObtenerCorrelativo(parameterList);
                scope.Complete();
                return correlativo;
            }
        }

        public IEnumerable<PeriodoCorrelativoDTO> ListarPeriodoCorrelativo(Dictionary<string, object> parameters)
        {
            // A plain SearchFor with the given filters and no order.
            return SearchFor(parameters);
        }
    }
}
