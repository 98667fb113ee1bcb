/*
 * Repository contract for VentaSaldo. It adds a listing and a single lookup, both taking a
 * parameter dictionary. Create and update calls take a VentaSaldo and return one.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IVentaSaldoRepository : IRepositoryBase<VentaSaldo>
    {
        IEnumerable<VentaSaldo> ListarVentaSaldo(Dictionary<string, object> parameters);
        VentaSaldo CreateVentaSaldo(VentaSaldo ventaSaldo);
        VentaSaldo UpdateVentaSaldo(VentaSaldo ventaSaldo);
        VentaSaldo GetVentaSaldo(Dictionary<string, object> parameters);
    }
}
