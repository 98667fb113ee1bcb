/*
 * Repository contract for DocumentoIdentidad: both calls take named-parameter filters,
 * GetDocumentoIdentidad returning one record and ListarDocumentoIdentidad a sequence.
 */
using belriVex.Infra.Factory;
using belriVex.Domain;
using System.Collections.Generic;
using System;

namespace belriVex.Repositories.Contracts
{
    public interface IDocumentoIdentidadRepository : IRepositoryBase<DocumentoIdentidad>
    {
        DocumentoIdentidad GetDocumentoIdentidad(Dictionary<string, object> parameters);
        IEnumerable<DocumentoIdentidad> ListarDocumentoIdentidad(Dictionary<string, object> parameters);
    }
}
