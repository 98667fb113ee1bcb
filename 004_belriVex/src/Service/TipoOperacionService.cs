/*
 * Exposes TipoOperacion records as TipoOperacionDTO objects over an ITipoOperacionRepository.
 * Create maps a DTO to TipoOperacion with the static AutoMapper Mapper and inserts it.
 * GetTipoOperacion and SearchFor read from the repository and map what it returns back to DTOs.
 * Each of these methods wraps its work in a catch that rethrows the caught exception, so callers
 * see whatever the mapper or repository threw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class TipoOperacionService : IEntityServiceBase<TipoOperacionDTO>, ITipoOperacionService
    {
        /// <summary>
        /// Holds the repository handed to the constructor; Create, GetTipoOperacion and SearchFor
        /// all go through it.
        /// </summary>
        private ITipoOperacionRepository _tipoOperacionRepository;
        public TipoOperacionService(ITipoOperacionRepository tipoOperacionRepository)
        {
            _tipoOperacionRepository = tipoOperacionRepository;
        }
        public void Create(TipoOperacionDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoOperacion>(entity);
                _tipoOperacionRepository.Insert(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public TipoOperacionDTO GetTipoOperacion(string codigo)
        {
            try
            {
                // The code string reaches the repository unchanged, and the single TipoOperacion
                // it returns is mapped to a DTO.
                return Mapper.Map<TipoOperacionDTO>(_tipoOperacionRepository.GetTipoOperacion(codigo));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public List<TipoOperacionDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Runs the paged overload with pageCount fixed at 0.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TipoOperacionDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Maps the whole List<TipoOperacion> to a DTO list; ToList then copies it into a
                // new List.
                return Mapper.Map<List<TipoOperacion>, List<TipoOperacionDTO>>(_tipoOperacionRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Delete(TipoOperacionDTO entity) { throw new NotImplementedException(); }
        public TipoOperacionDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoOperacionDTO> entity) { throw new NotImplementedException(); }
        public void Update(TipoOperacionDTO entity) { throw new NotImplementedException(); }
    }
}
