/*
 * Converts DocumentoIdentidadDTO objects to DocumentoIdentidad domain objects with AutoMapper's
 * static Mapper and hands them to an injected repository. Results from the repository are mapped
 * back into DTOs. Each method that does work wraps one repository call in a try block that
 * rethrows the caught exception object, so callers see the same exception type the mapper or
 * repository raised.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class DocumentoIdentidadService : belriVex.Services.IDocumentoIdentidadService
    {
        /// <summary>
        /// The service's only data source. The constructor sets it once, and every method that does
        /// work reads or writes through it.
        /// </summary>
        private readonly IDocumentoIdentidadRepository docIdentidadRepository;

        public DocumentoIdentidadService(IDocumentoIdentidadRepository docIdentidadRepository)
        {
            this.docIdentidadRepository = docIdentidadRepository;
        }


        public void Create(DocumentoIdentidadDTO entity)
        {
            try
            {
                // This needs a DocumentoIdentidadDTO to DocumentoIdentidad map configured in the
                // static Mapper before the first call. Update uses the same map. If mapping
                // throws, the repository's Insert is never reached.
                var docIdentidadDomain = Mapper.Map<DocumentoIdentidad>(entity);
                docIdentidadRepository.Insert(docIdentidadDomain);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(DocumentoIdentidadDTO entity)
        {
            try
            {
                var docIdentidadDomain = Mapper.Map<DocumentoIdentidad>(entity);
                docIdentidadRepository.Update(docIdentidadDomain);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(DocumentoIdentidadDTO entity)
        {
            throw new NotImplementedException();
        }

        public DocumentoIdentidadDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public List<DocumentoIdentidadDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes 0 as pageCount. What 0 means is left to the repository's SearchFor.
            return this.SearchFor(parametersList, 0, orderBy);
        }

        public List<DocumentoIdentidadDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<List<DocumentoIdentidad>, List<DocumentoIdentidadDTO>>(docIdentidadRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DocumentoIdentidadDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public void Insert(DocumentoIdentidadDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<DocumentoIdentidadDTO> entity)
        {
            throw new NotImplementedException();
        }

        public DocumentoIdentidadDTO GetDocumentoIdentidadDTO(Dictionary<string, object> parameters)
        {
            try
            {
                // The repository's single result is mapped as returned. With AutoMapper's default
                // settings, a null result maps to a null DTO instead of raising.
                return Mapper.Map<DocumentoIdentidadDTO>(docIdentidadRepository.GetDocumentoIdentidad(parameters));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<DocumentoIdentidadDTO> ListarDocumentoIdentidad(Dictionary<string, object> parameters)
        {
            try
            {
                // ToList returns a List rather than the mapper's own IEnumerable result, and the
                // return type still exposes it only as IEnumerable.
                return Mapper.Map<IEnumerable<DocumentoIdentidad>, IEnumerable<DocumentoIdentidadDTO>>(docIdentidadRepository.ListarDocumentoIdentidad(parameters)).ToList();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
