/*
 * Extends IEntityServiceBase<MarcaDTO> with a lookup by string codigo and a synchronous
 * dictionary-filtered listing.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IMarcaService : IEntityServiceBase<MarcaDTO>
    {
        MarcaDTO GetMarca(string codigo);
        IEnumerable<MarcaDTO> ListarMarca(Dictionary<string, object> parameters);
    }
}
