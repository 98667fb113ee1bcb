/*
 * Repository contract for EstadoCuenta that adds one listing, filtered through a parameter
 * dictionary, to the base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IEstadoCuentaRepository : IRepositoryBase<EstadoCuenta>
    {
        IEnumerable<EstadoCuenta> ListarEstadoCuenta(Dictionary<string, object> parameters);
    }
}
