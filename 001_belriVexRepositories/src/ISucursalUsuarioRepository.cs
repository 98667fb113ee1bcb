/*
 * Repository contract over SucursalPersonal: IRepositoryBase plus ListarSucursalPersonal, filtered
 * by a dictionary of named parameters.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface ISucursalUsuarioRepository : IRepositoryBase<SucursalPersonal>
    {
        IEnumerable<SucursalPersonal> ListarSucursalPersonal(Dictionary<string, object> parameters);
    }
}
