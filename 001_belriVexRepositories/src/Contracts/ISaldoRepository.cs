/*
 * Repository contract for Saldo that adds a dictionary-driven listing and a create call returning
 * a Saldo.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ISaldoRepository : IRepositoryBase<Saldo>
    {
        IEnumerable<Saldo> ListarSaldo(Dictionary<string, object> parameters);
        Saldo CreateSaldo(Saldo saldo);        
    }
}
