/*
 * Lists Operacion records as DTOs. ListarOperacion passes its parameter dictionary to the
 * repository and maps the returned domain list with AutoMapper's static Mapper. The result is
 * copied into a new list. Exceptions from the repository or the mapper are rethrown to the caller.
 */
using AutoMapper;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class OperacionService : IEntityServiceBase<OperacionDTO>, IOperacionService
    {
        /// <summary>
        /// Repository read by ListarOperacion. The constructor sets it once.
        /// </summary>
        private IOperacionRepository operacionRepository;

        public OperacionService(IOperacionRepository operacionRepository)
        {
            this.operacionRepository = operacionRepository;
        }

        public void Create(OperacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(OperacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public OperacionDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(OperacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<OperacionDTO> entity)
        {
            throw new NotImplementedException();
        }

        public List<OperacionDTO> ListarOperacion(Dictionary<string, object> parameters)
        {
            try
            {
                // The belriVex.Domain namespace is not imported here, so the entity type is
                // written as Domain.Operacion, which resolves from within belriVex.Services.
                return Mapper.Map<List<Domain.Operacion>, List<OperacionDTO>>(operacionRepository.ListarOperacion(parameters)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public OperacionDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<OperacionDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<OperacionDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(OperacionDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
