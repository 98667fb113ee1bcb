/*
 * Serves province lookups: the SearchFor overloads that take an ordering pass the filters, page
 * count and order to the province repository and map the returned Provincia list to ProvinciaDTO
 * with AutoMapper.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using AutoMapper;
using belriVex.Repositories;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class ProvinciaService : IEntityServiceBase<ProvinciaDTO>, IProvinciaService
    {
        private readonly IProvinciaRepository _provinciaRepository;

        public ProvinciaService(IProvinciaRepository provinciaRepository)
        {
            _provinciaRepository = provinciaRepository;
        }

        public void Create(ProvinciaDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Update(ProvinciaDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(ProvinciaDTO entity)
        {
            throw new NotImplementedException();
        }

        public ProvinciaDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fixes the page count at 0 and forwards to the paged overload, so both overloads end in
        /// the same repository call.
        /// </summary>
        public List<ProvinciaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return SearchFor(parametersList, 0, orderBy);
        }
        public List<ProvinciaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Filters, page count and ordering are passed through unchanged; the repository
                // decides how they apply.
                var data = _provinciaRepository.SearchFor(parametersList, pageCount, orderBy);
                var dataDTO = Mapper.Map<List<Provincia>, List<ProvinciaDTO>>(data);

                // Repository and mapping errors reach the caller through the rethrow below.
                return dataDTO.ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }

        public ProvinciaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();

        }

        public void Insert(ProvinciaDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<ProvinciaDTO> entity)
        {
            throw new NotImplementedException();
        }
 
    }
}
