/*
 * Repository contract for Caracteristica: the IRepositoryBase members plus a listing filtered by
 * named parameters.
 */
using System;
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ICaracteristicaRepository : IRepositoryBase<Caracteristica>
    {
        IEnumerable<Caracteristica> ListarCaracteristica(Dictionary<string, object> parameters);
    }
}
