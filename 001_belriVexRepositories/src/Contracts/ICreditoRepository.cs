/*
 * Repository contract for Credito: IRepositoryBase plus a listing filtered by named parameters.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface ICreditoRepository : IRepositoryBase<Credito>
    {
        IEnumerable<Credito> ListarCredito(Dictionary<string, object> parameters);
    }
}
