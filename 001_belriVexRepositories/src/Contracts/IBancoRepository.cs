/*
 * Repository contract for Banco: the IRepositoryBase members plus a listing filtered by named
 * parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IBancoRepository : IRepositoryBase<Banco>
    {
        IEnumerable<Banco> ListarBanco(Dictionary<string, object> parameters);
    }
}
