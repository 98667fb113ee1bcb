/*
 * Repository contract for RolMenu that adds one listing driven by a parameter dictionary to the
 * base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IRolMenuRepository : IRepositoryBase<RolMenu>
    {
        IEnumerable<RolMenu> ListarRolMenu(Dictionary<string, object> parameters);
    }
}
