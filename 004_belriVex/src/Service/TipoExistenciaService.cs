/*
 * Maps TipoExistencia records between TipoExistenciaDTO and the domain TipoExistencia around an
 * ITipoExistenciaRepository, covering create, update, delete, lookup by id and filtered search.
 * Writes map the incoming DTO to the domain type and pass it on; reads map the repository's result
 * back to DTOs. All mapping uses the static AutoMapper Mapper, so its configuration must be in
 * place before the first call. Exceptions from mapping or from the repository are caught and
 * rethrown, so callers receive the same exception object.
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
    public class TipoExistenciaService : IEntityServiceBase<TipoExistenciaDTO>, ITipoExistenciaService
    {
        /// <summary>
        /// Readonly, so the repository passed to the constructor is the one every working method of
        /// this instance uses.
        /// </summary>
        private readonly ITipoExistenciaRepository _tipoProductoRepository;
        public TipoExistenciaService(ITipoExistenciaRepository tipoProductoRepository)
        {
            _tipoProductoRepository = tipoProductoRepository;
        }
        public void Create(TipoExistenciaDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoExistencia>(entity);
                _tipoProductoRepository.Insert(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Update(TipoExistenciaDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoExistencia>(entity);
                _tipoProductoRepository.Update(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Delete(TipoExistenciaDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoExistencia>(entity);
                // The single-argument Map builds a new TipoExistencia from the DTO, so the
                // repository receives that new object and not the caller's DTO.
                _tipoProductoRepository.Delete(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public TipoExistenciaDTO GetById(int id)
        {
            try
            {
                // The id goes to the repository unchanged, and the single entity it returns is
                // mapped to a DTO.
                return Mapper.Map<TipoExistenciaDTO>(_tipoProductoRepository.GetById(id));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public List<TipoExistenciaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Runs the paged overload with pageCount fixed at 0.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TipoExistenciaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // The two-type-argument Map turns the whole List<TipoExistencia> into a
                // List<TipoExistenciaDTO>; ToList then copies it into a new list.
                return Mapper.Map<List<TipoExistencia>, List<TipoExistenciaDTO>>(_tipoProductoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Insert(List<TipoExistenciaDTO> entity) { throw new NotImplementedException(); }
    }
}
