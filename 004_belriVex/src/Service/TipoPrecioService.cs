/*
 * Maps TipoPrecio records between TipoPrecioDTO and the domain TipoPrecio around an
 * ITipoPrecioRepository taken from the Repositories.Contracts namespace. Create and Update map one
 * DTO with the static AutoMapper Mapper and send the result to the repository's Insert or Update.
 * GetTipoPrecio and SearchFor read domain objects from the repository and map them back to DTOs.
 * AutoMapper must be configured for both directions before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Transport;

namespace belriVex.Service
{
    public class TipoPrecioService : IEntityServiceBase<TipoPrecioDTO>, ITipoPrecioService
    {
        /// <summary>
        /// Set by the constructor and shared by Create, Update, GetTipoPrecio and SearchFor.
        /// </summary>
        private ITipoPrecioRepository tipoPrecioRepository;
        public TipoPrecioService(ITipoPrecioRepository tipoPrecioRepository)
        {
            this.tipoPrecioRepository = tipoPrecioRepository;
        }

        public void Create(TipoPrecioDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoPrecio>(entity);
                tipoPrecioRepository.Insert(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public TipoPrecioDTO GetTipoPrecio(string codigo)
        {
            try
            {
                // Looks up one price type by its code; the code is passed through as given and the
                // single result is mapped to a DTO.
                return Mapper.Map<TipoPrecioDTO>(tipoPrecioRepository.GetTipoPrecio(codigo));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public List<TipoPrecioDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Runs the paged overload with pageCount fixed at 0.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TipoPrecioDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Maps the repository's List<TipoPrecio> element by element; ToList copies the
                // result into a new list.
                return Mapper.Map<List<TipoPrecio>, List<TipoPrecioDTO>>(tipoPrecioRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Update(TipoPrecioDTO entity)
        {
            try
            {
                // Update receives a new TipoPrecio built from the DTO, not the DTO itself.
                var resultado = Mapper.Map<TipoPrecio>(entity);
                tipoPrecioRepository.Update(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Delete(TipoPrecioDTO entity) { throw new NotImplementedException(); }
        public TipoPrecioDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoPrecioDTO> entity) { throw new NotImplementedException(); }
    }
}
