/*
 * Adds one lookup, Ubigeo, that returns a sequence of DistritoDTO for a string codigo.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IDistritoService : IEntityServiceBase<DistritoDTO>
    {
        IEnumerable<DistritoDTO> Ubigeo(string codigo);
    }
}
