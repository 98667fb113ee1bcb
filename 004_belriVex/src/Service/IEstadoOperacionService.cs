/*
 * Declares two ways to fetch a single EstadoOperacionDTO: by string codigo or by a string-keyed
 * parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IEstadoOperacionService : IEntityServiceBase<EstadoOperacionDTO>
    {
        EstadoOperacionDTO EstadoOperacion(string codigo);
        EstadoOperacionDTO GetEstadoOperacion(Dictionary<string, object> parameters);
    }
}
