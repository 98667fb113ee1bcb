/*
 * Defines the Distrito repository contract, adding an Ubigeo listing selected by a code string.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IDistritoRepository : IRepositoryBase<Distrito>
    {
        IEnumerable<Distrito> Ubigeo(string codigo);

    }
}
