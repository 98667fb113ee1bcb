/*
 * Repository contract for Sucursal with two ListarSucursal overloads. The filtered one returns
 * IEnumerable and the argument-less one returns a List. Deletion returns void.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ISucursalRepository : IRepositoryBase<Sucursal>
    {
        IEnumerable<Sucursal> ListarSucursal(Dictionary<string, object> parameters);
        List<Sucursal> ListarSucursal();
        void EliminarSucursal(Sucursal sucursal);
    }
}
