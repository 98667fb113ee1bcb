/*
 * Repository contract for SaldoItem that adds one listing filtered through a parameter dictionary
 * to the base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ISaldoItemRepository : IRepositoryBase<SaldoItem>
    {
        IEnumerable<SaldoItem> ListarSaldoItem(Dictionary<string, object> parameters);
    }
}
