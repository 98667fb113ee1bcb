/*
 * Extends IEntityServiceBase for DireccionClienteDTO with one listing filtered by a string-keyed
 * parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IDireccionService : IEntityServiceBase<DireccionClienteDTO>
    {
        IEnumerable<DireccionClienteDTO> ListarDireccion(Dictionary<string, object> parameters);
    }
}
