/*
 * Converts TipoBien records between their TipoBienDTO form and the domain TipoBien type for a
 * repository reached through ITipoBienRepository. Create and Update map a DTO to TipoBien with the
 * static AutoMapper Mapper and hand the result to the repository. SearchFor works the other way,
 * mapping the repository's List<TipoBien> to DTOs. The static Mapper must already hold maps in
 * both directions before any of these methods runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Services.Contratos;
using belriVex.Transport;

namespace belriVex.Service
{
    public class TipoBienService : IEntityServiceBase<TipoBienDTO>, ITipoBienService
    {
        /// <summary>
        /// Holds the repository given to the constructor; Create, Update and SearchFor all go
        /// through it.
        /// </summary>
        private ITipoBienRepository tipoBienService;
        public TipoBienService(ITipoBienRepository tipoBienService)
        {
            this.tipoBienService = tipoBienService;
        }

        public void Create(TipoBienDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoBien>(entity);
                tipoBienService.Insert(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Update(TipoBienDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoBien>(entity);
                tipoBienService.Update(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public List<TipoBienDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Runs the paged overload with pageCount fixed at 0.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TipoBienDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // ToList copies the mapped list into a new List before it is returned.
                return Mapper.Map<List<TipoBien>, List<TipoBienDTO>>(tipoBienService.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(TipoBienDTO entity) { throw new NotImplementedException(); }
        public TipoBienDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoBienDTO> entity) { throw new NotImplementedException(); }
    }
}
