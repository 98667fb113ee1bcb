/*
 * Exposes ConceptoTraslado records to callers as ConceptoTrasladoDTO objects through the
 * repository injected at construction. Its search path runs in one direction: the two-argument
 * SearchFor forwards to the paged overload, which asks the repository for domain entities and
 * converts the whole list to DTOs with AutoMapper's static Mapper. The mapping needs a
 * ConceptoTraslado-to-DTO map registered in the static configuration before the first call.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Transport;

namespace belriVex.Services
{
    public class ConceptoTrasladoService : IEntityServiceBase<ConceptoTrasladoDTO>, IConceptoTrasladoService
    {
        #region Declarations
        private IConceptoTrasladoRepository conceptoTrasladoRepository;
        #endregion

        #region Constructors
        public ConceptoTrasladoService(IConceptoTrasladoRepository conceptoTrasladoRepository)
        {
            this.conceptoTrasladoRepository = conceptoTrasladoRepository;
        }
        #endregion


        public void Create(ConceptoTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(ConceptoTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }

        public ConceptoTrasladoDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(ConceptoTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<ConceptoTrasladoDTO> entity)
        {
            throw new NotImplementedException();
        }

        public ConceptoTrasladoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets the page count to 0 and delegates to the paged overload, so both overloads share
        /// one mapping path. What a page count of 0 means is decided by the repository's SearchFor.
        /// </summary>
        public List<ConceptoTrasladoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return this.SearchFor(parametersList, 0, orderBy);
        }

        public List<ConceptoTrasladoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Maps List<ConceptoTraslado> to List<ConceptoTrasladoDTO> in a single call using
                // the maps registered in the static Mapper. ToList then returns a new list copied
                // from the mapped result.
                return Mapper.Map<List<ConceptoTraslado>, List<ConceptoTrasladoDTO>>(conceptoTrasladoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList<ConceptoTrasladoDTO>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update(ConceptoTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }

        
    }
}
