/*
 * Maps UnidadMedidaDTO objects to UnidadMedida domain objects and back with AutoMapper's static
 * Mapper around repository calls for insert, update, lookup by id, code or filter, search and
 * listing. Both SearchFor overloads end in the repository's paged search, and the two-argument
 * overload passes a page size of 0. Repository and mapping errors are rethrown to the caller
 * without logging.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class UnidadMedidaService : IEntityServiceBase<UnidadMedidaDTO>, IUnidadMedidaService
    {
        
        /// <summary>
        /// Readonly and set once in the constructor, so all methods work against the same
        /// repository instance.
        /// </summary>
        private readonly IUnidadMedidaRepository unidadMedidaRepository;

        public UnidadMedidaService(IUnidadMedidaRepository unidadMedidaRepository)
        {
            this.unidadMedidaRepository = unidadMedidaRepository;
        }

        public void Create(UnidadMedidaDTO entity)
        {
            try
            {
                // The mapped entity is a new object; the DTO passed in is not updated with
                // anything the repository sets during Insert.
                var unidadmedidaEntity = Mapper.Map<UnidadMedida>(entity);
                this.unidadMedidaRepository.Insert(unidadmedidaEntity);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(UnidadMedidaDTO entity)
        {
            try
            {
                var unidadmedidaEntity = Mapper.Map<UnidadMedida>(entity);
                unidadMedidaRepository.Update(unidadmedidaEntity);
            }
            catch (Exception ex)
            {
                throw ex;
            }
   
        }

        public void Delete(UnidadMedidaDTO entity)
        {
        }

        public UnidadMedidaDTO GetById(int id)
        {
            try
            {
                // The local holds the domain object returned by the repository, despite its name.
                var unidadmedidaRepository = this.unidadMedidaRepository.GetById(id);
                return Mapper.Map<UnidadMedidaDTO>(unidadmedidaRepository);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        /// <summary>
        /// This overload always passes a page size of 0 and forwards the orderBy argument.
        /// </summary>
        public List<UnidadMedidaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<UnidadMedidaDTO> SearchFor(Dictionary<string, object> parametersList, int pageSize, string orderBy)
        {
            try
            {
                // pageSize and orderBy go to the repository unchanged; what a page size of 0
                // selects is decided there.
                List<UnidadMedida> menuRepository = this.unidadMedidaRepository.SearchFor(parametersList, pageSize, orderBy);
                List<UnidadMedidaDTO> listResult = Mapper.Map<List<UnidadMedida>, List<UnidadMedidaDTO>>(menuRepository);

                // listResult is already a List, so ToList returns a new copy of it.
                return listResult.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up one record by its code string; the dictionary overload below does the same with
        /// filter parameters, and each maps the repository result to a DTO.
        /// </summary>
        public UnidadMedidaDTO FindUnidadMedida(string codigo)
        {
            try
            {
                return Mapper.Map<UnidadMedidaDTO>(unidadMedidaRepository.FindUnidadMedida(codigo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public UnidadMedidaDTO FindUnidadMedida(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<UnidadMedidaDTO>(unidadMedidaRepository.FindUnidadMedida(parameters));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<UnidadMedidaDTO> ListarUnidadMedida(Dictionary<string, object> parameters)
        {
            try
            {
                var lista = unidadMedidaRepository.ListarUnidadMedida(parameters);
                // ToList runs the mapping now, so errors from enumerating the repository result
                // are caught and rethrown here.
                return Mapper.Map<IEnumerable<UnidadMedida>, IEnumerable<UnidadMedidaDTO>>(lista).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(List<UnidadMedidaDTO> entity) { throw new NotImplementedException(); }
    }
}
