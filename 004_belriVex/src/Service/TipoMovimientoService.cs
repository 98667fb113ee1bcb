/*
 * Handles TipoMovimiento records for callers that work with TipoMovimientoDTO, mapping through the
 * static AutoMapper Mapper to and from the domain type held by an ITipoMovimientoRepository.
 * Create and Update each map one DTO and pass it to the repository's Insert or Update. SearchFor
 * and GetTipoMovimiento read from the repository and map the results back into DTOs. Maps in both
 * directions must be registered with AutoMapper before use.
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
    public class TipoMovimientoService : IEntityServiceBase<TipoMovimientoDTO>, ITipoMovimientoService
    {
        /// <summary>
        /// Set by the constructor and used by Create, Update, SearchFor and GetTipoMovimiento.
        /// </summary>
        private ITipoMovimientoRepository tipoMovimientoRepository;
        public TipoMovimientoService(ITipoMovimientoRepository tipoMovimientoRepository)
        {
            this.tipoMovimientoRepository = tipoMovimientoRepository;
        }

        public void Create(TipoMovimientoDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoMovimiento>(entity);
                tipoMovimientoRepository.Insert(resultado);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(TipoMovimientoDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoMovimiento>(entity);
                tipoMovimientoRepository.Update(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public List<TipoMovimientoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Runs the paged overload with pageCount fixed at 0.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TipoMovimientoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Maps the repository's List<TipoMovimiento> element by element, then ToList
                // copies the result into a new list.
                return Mapper.Map<List<TipoMovimiento>, List<TipoMovimientoDTO>>(tipoMovimientoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up one record by its code string; the code reaches the repository as given, with
        /// no trimming or null check here, and the single result is mapped to a DTO.
        /// </summary>
        public TipoMovimientoDTO GetTipoMovimiento(string codigo)
        {
            try
            {
                return Mapper.Map<TipoMovimientoDTO>(tipoMovimientoRepository.GetTipoMovimiento(codigo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(TipoMovimientoDTO entity) { throw new NotImplementedException(); }
        public TipoMovimientoDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoMovimientoDTO> entity) { throw new NotImplementedException(); }
    }
}
