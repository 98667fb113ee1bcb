/*
 * Repository contract for Rol: IRepositoryBase plus a List filtered by named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    public interface IRolRepository : IRepositoryBase<Rol>
    {
        List<Rol> ListarRol(Dictionary<string, object> parameters);
    }
}
