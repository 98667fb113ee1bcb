/*
 * Extends IEntityServiceBase<DocumentoComercialDTO> with a single-record lookup by string codigo
 * and a synchronous dictionary-filtered listing.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IDocumentoComercialService : IEntityServiceBase<DocumentoComercialDTO>
    {
        DocumentoComercialDTO GetDocumentoComercial(string codigo);
        IEnumerable<DocumentoComercialDTO> ListarDocumentoComercial(Dictionary<string, object> parameters);
    }
}
