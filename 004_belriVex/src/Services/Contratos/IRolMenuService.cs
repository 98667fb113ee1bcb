/*
 * Extends the RolMenuDTO entity service with a dictionary-driven list of RolMenuDTO and a second
 * list that returns ModuloDTO instead.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IRolMenuService : IEntityServiceBase<RolMenuDTO>
    {
        IEnumerable<RolMenuDTO> ListarRolMenu(Dictionary<string, object> parameters);
        IEnumerable<ModuloDTO> ListarModulo(Dictionary<string, object> parameters);
    }
}
