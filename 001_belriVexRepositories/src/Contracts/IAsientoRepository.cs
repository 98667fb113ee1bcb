/*
 * Repository contract for Asiento: adds a create call that returns an Asiento and a listing
 * filtered by named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IAsientoRepository : IRepositoryBase<Asiento>
    {
        Asiento CreateAsiento(Asiento asiento);
        IEnumerable<Asiento> ListarAsiento(Dictionary<string, object> parameters);
    }
}
