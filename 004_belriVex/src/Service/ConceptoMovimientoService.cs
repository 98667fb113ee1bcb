/*
 * Lists ConceptoMovimiento records. ListConceptoMovimiento forwards a filter dictionary to
 * IConceptoMovimientoRepository, maps the entities to DTOs with AutoMapper's static Mapper and
 * returns them as a list. Errors are logged through the class's static NLog logger and then
 * rethrown.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class ConceptoMovimientoService : IEntityServiceBase<ConceptoMovimientoDTO>, IConceptoMovimientoService
    {
        /// <summary>
        /// Set once by the constructor; it is the only dependency the listing uses.
        /// </summary>
        private IConceptoMovimientoRepository conceptoMovimientoRepository;
        public ConceptoMovimientoService(IConceptoMovimientoRepository conceptoMovimientoRepository)
        {
            this.conceptoMovimientoRepository = conceptoMovimientoRepository;
        }

        /// <summary>
        /// Static, so all instances write to the same logger, which NLog names after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public void Create(ConceptoMovimientoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(ConceptoMovimientoDTO entity)
        {
            throw new NotImplementedException();
        }

        public ConceptoMovimientoDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(ConceptoMovimientoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<ConceptoMovimientoDTO> entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The parameters dictionary goes to the repository unchanged, and the result is
        /// materialized with ToList after mapping. A failure in either the query or the mapping is
        /// logged before it propagates.
        /// </summary>
        public IEnumerable<ConceptoMovimientoDTO> ListConceptoMovimiento(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<IEnumerable<ConceptoMovimiento>, IEnumerable<ConceptoMovimientoDTO>>(conceptoMovimientoRepository.ListConceptoMovimiento(parameters)).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public ConceptoMovimientoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<ConceptoMovimientoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<ConceptoMovimientoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(ConceptoMovimientoDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
