/*
 * Repository contract for PlanContable that adds one listing driven by a parameter dictionary to
 * the base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IPlanContableRepository : IRepositoryBase<PlanContable>
    {
        IEnumerable<PlanContable> ListarPlanContable(Dictionary<string, object> parameters);
    }
}
