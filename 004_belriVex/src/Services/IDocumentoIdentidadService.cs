/*
 * Extends IEntityServiceBase for DocumentoIdentidadDTO with a dictionary-filtered listing and a
 * single-result lookup that takes the same kind of dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IDocumentoIdentidadService : IEntityServiceBase<DocumentoIdentidadDTO>
    {
        IEnumerable<DocumentoIdentidadDTO> ListarDocumentoIdentidad(Dictionary<string, object> parameters);

        DocumentoIdentidadDTO GetDocumentoIdentidadDTO(Dictionary<string, object> parameters);
    }
}
