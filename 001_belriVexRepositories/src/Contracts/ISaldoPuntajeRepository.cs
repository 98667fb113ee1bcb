/*
 * Repository contract for SaldoPuntaje that adds one listing filtered through a parameter
 * dictionary to the base members.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface ISaldoPuntajeRepository : IRepositoryBase<SaldoPuntaje>
    {
        IEnumerable<SaldoPuntaje> ListarSaldoPuntaje(Dictionary<string, object> parameters);
    }
}
