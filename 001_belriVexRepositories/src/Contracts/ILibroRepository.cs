/*
 * Repository contract for Libro that adds one listing driven by a parameter dictionary to the base
 * members.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface ILibroRepository : IRepositoryBase<Libro>
    {
        IEnumerable<Libro> ListarLibro(Dictionary<string, object> parameters);
    }
}
