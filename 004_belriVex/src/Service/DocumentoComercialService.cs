/*
 * Maps commercial document types for the service layer. The code lookup and the filtered list both
 * delegate to IDocumentoComercialRepository and convert the entities to DocumentoComercialDTO.
 */
using System.Collections.Generic;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class DocumentoComercialService : EntityService<DocumentoComercialDTO, DocumentoComercial>, IDocumentoComercialService
    {
        private readonly IDocumentoComercialRepository documentoComercialRepository;

        public DocumentoComercialService(IDocumentoComercialRepository documentoComercialRepository) : base(documentoComercialRepository)
        {
            this.documentoComercialRepository = documentoComercialRepository;
        }

        public DocumentoComercialDTO GetDocumentoComercial(string codigo)
        {
            // A single lookup by code, mapped as one DTO rather than a list.
            return Mapper.Map<DocumentoComercialDTO>(documentoComercialRepository.GetDocumentoComercial(codigo));
        }

        public IEnumerable<DocumentoComercialDTO> ListarDocumentoComercial(Dictionary<string, object> parameters)
        {
            // The parameter dictionary goes to the repository unchanged, and mapping produces a
            // List behind the IEnumerable.
            return Mapper.Map<IEnumerable<DocumentoComercial>, List<DocumentoComercialDTO>>(documentoComercialRepository.ListarDocumentoComercial(parameters));
        }
    }
}
