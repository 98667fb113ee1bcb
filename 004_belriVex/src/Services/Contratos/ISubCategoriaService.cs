/*
 * Extends IServiceBase for SubCategoriaDTO with a dictionary-driven list and its own Delete.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISubCategoriaService : IServiceBase<SubCategoriaDTO>
    {
        IEnumerable<SubCategoriaDTO> ListarSubCategoria(Dictionary<string, object> parameters);
        /// <summary>
        /// Declared with new, so it hides any inherited Delete of the same signature; a call
        /// through an IServiceBase reference binds to that base member rather than this one.
        /// </summary>
        new void Delete(SubCategoriaDTO entity);
    }
}
