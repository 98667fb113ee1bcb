/*
 * Repository contract for AsientoItem: the IRepositoryBase members plus a listing filtered by a
 * dictionary of named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IAsientoItemRepository : IRepositoryBase<AsientoItem>
    {
        IEnumerable<AsientoItem> ListarAsientoItem(Dictionary<string, object> parameters);
    }
}
