/*
 * Extends IEntityServiceBase<CategoriaDTO> with one synchronous listing filtered by a string-keyed
 * parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface ICategoriaService : IEntityServiceBase<CategoriaDTO>
    {
        IEnumerable<CategoriaDTO> ListarCategoria(Dictionary<string, object> parameters);
    }
}
