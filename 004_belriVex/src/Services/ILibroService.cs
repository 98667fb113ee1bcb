/*
 * Builds on IServiceBase for LibroDTO and adds one listing whose filters arrive as a parameter
 * dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface ILibroService : IServiceBase<LibroDTO>
    {
        IEnumerable<LibroDTO> ListarLibro(Dictionary<string, object> parameters);
    }
}
