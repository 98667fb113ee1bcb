/*
 * Defines the DocumentoComercial repository contract: single lookups by code string or by filter
 * dictionary, and a dictionary-filtered listing that returns many rows.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using belriVex.Domain;


namespace belriVex.Repositories
{
    public interface IDocumentoComercialRepository : IRepositoryBase<DocumentoComercial>
    {
        DocumentoComercial GetDocumentoComercial(string codigo);

        DocumentoComercial GetDocumentoComercial(Dictionary<string, object> parameters);

        IEnumerable<DocumentoComercial> ListarDocumentoComercial(Dictionary<string, object> parameters);
    }
}
