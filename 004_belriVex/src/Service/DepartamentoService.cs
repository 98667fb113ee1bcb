/*
 * Returns departments as DTOs: the two list overloads pass filters, page count and ordering to the
 * repository and map the resulting list with AutoMapper's static Mapper. The create, update,
 * delete, single-lookup and insert members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class DepartamentoService : IDepartamentoService
    {
        /// <summary>
        /// The only data source; the service adds DTO mapping and nothing else.
        /// </summary>
        private readonly IDepartamentoRepository _departamentoRepository;

        public DepartamentoService(IDepartamentoRepository departamentoRepository) 
        {
            _departamentoRepository = departamentoRepository;
        }


        public void Create(DepartamentoDTO entity) { throw new NotSupportedException(); }

        public void Update(DepartamentoDTO entity) { throw new NotSupportedException(); }

        public void Delete(DepartamentoDTO entity) { throw new NotSupportedException(); }

        public DepartamentoDTO GetById(int id) { throw new NotSupportedException(); }

        

        public List<DepartamentoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes pageCount 0 through to the paged overload; how 0 is treated is left to the
            // repository.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<DepartamentoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Any repository or mapping exception is caught and rethrown unchanged to the
                // caller.
                return AutoMapper.Mapper.Map<List<Departamento>, List<DepartamentoDTO>>(_departamentoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DepartamentoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotSupportedException();
        }

        public void Insert(DepartamentoDTO entity) { throw new NotSupportedException(); }

        public void Insert(List<DepartamentoDTO> entity) { throw new NotSupportedException(); }
    }
}
