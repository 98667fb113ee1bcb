/*
 * Defines the EstadoOperacion repository contract with two single-row lookups, one by code string
 * and one by filter dictionary.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using belriVex.Domain;


namespace belriVex.Repositories
{
    public interface IEstadoOperacionRepository : IRepositoryBase<EstadoOperacion>
    {
        EstadoOperacion EstadoOperacion(string codigo);
        EstadoOperacion GetEstadoOperacion(Dictionary<string, object> parameters);
    }
}
