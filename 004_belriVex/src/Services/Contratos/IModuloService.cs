/*
 * Inherits no base service and exposes ModuloDTO lookups: two list calls taking a parameter
 * dictionary and one fetch by integer id.
 */
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IModuloService
    {
        List<ModuloDTO> ListarModulo(Dictionary<string, object> parameters);
        IEnumerable<ModuloDTO> GetModulos(Dictionary<string, object> parameters);
        ModuloDTO GetModulo(int moduloId);
    }
}
