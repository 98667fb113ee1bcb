/*
 * Repository contract for VentaSaldoItem whose added listing is named ListarSaldoItem but returns
 * VentaSaldoItem records.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IVentaSaldoItemRepository : IRepositoryBase<VentaSaldoItem>
    {
        IEnumerable<VentaSaldoItem> ListarSaldoItem(Dictionary<string, object> parameters);
    }
}
