/*
 * Returns districts as DTOs: the paged and ordered search and the Ubigeo lookup both call the
 * district repository and map the results with AutoMapper's static Mapper. Create, GetById, the
 * single-result SearchFor and the two Insert overloads throw NotSupportedException.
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
    public class DistritoService : IDistritoService
    {
        private readonly IDistritoRepository _distritoRepository;

        public DistritoService(IDistritoRepository distritoRepository) 
        {
            _distritoRepository = distritoRepository;
        }


        public void Update(DistritoDTO entity) { }

        public void Delete(DistritoDTO entity) { }

        public void Create(DistritoDTO entity) { throw new NotSupportedException(); }

        public DistritoDTO GetById(int id) { throw new NotSupportedException(); }

        public List<DistritoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes pageCount 0 through to the paged overload; its meaning is left to the
            // repository.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<DistritoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return AutoMapper.Mapper.Map<List<Distrito>, List<DistritoDTO>>(_distritoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DistritoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotSupportedException();
        }

        public void Insert(DistritoDTO entity) { throw new NotSupportedException(); }

        public IEnumerable<DistritoDTO> Ubigeo(string codigo)
        {

            try
            {
                
                // The code string goes to the repository unchanged, and ToList materialises the
                // mapped districts inside the try.
                return AutoMapper.Mapper.Map<IEnumerable<Distrito>, IEnumerable<DistritoDTO>>(_distritoRepository.Ubigeo(codigo)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Insert(List<DistritoDTO> entity) { throw new NotSupportedException(); }
    }
}
