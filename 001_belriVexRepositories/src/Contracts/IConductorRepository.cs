/*
 * Repository contract for Conductor: the IRepositoryBase members plus a listing filtered by named
 * parameters.
 */
using System;
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface IConductorRepository : IRepositoryBase<Conductor>
    {
        IEnumerable<Conductor> ListarConductor(Dictionary<string, object> paramters);
    }
}
