/*
 * Adds one dictionary-driven list query on top of the generic PlanContableDTO entity service.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IPlanContableService : IEntityServiceBase<PlanContableDTO>
    {
        IEnumerable<PlanContableDTO> ListarPlanContable(Dictionary<string, object> parameters);
    }
}
