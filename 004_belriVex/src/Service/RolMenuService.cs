/*
 * Manages links between roles and menus through IRolMenuRepository. Lists and searches map RolMenu
 * entities to RolMenuDTO with AutoMapper, and a list of DTOs is inserted in one repository call.
 * Deletion first loads the stored entity by its RolMenuId. Errors in Delete are logged through the
 * class's static NLog logger before being rethrown; the other methods rethrow without logging.
 */
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Linq;

using System;
using NLog;
using System.Collections.Generic;
using belriVex.Transport;
using AutoMapper;
using belriVex.Domain;
using belriVex.Services.Contratos;

namespace belriVex.Service
{
    public class RolMenuService: IEntityServiceBase<RolMenuDTO>, IRolMenuService
    {
        /// <summary>
        /// Shared by all instances and named after this class by GetCurrentClassLogger.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private IRolMenuRepository rolMenuRepository;
        public RolMenuService(IRolMenuRepository rolMenuRepository)
        {
            this.rolMenuRepository = rolMenuRepository;
        }

        public void Create(RolMenuDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(RolMenuDTO entity)
        {

            try
            {
                // Only the RolMenuId of the incoming DTO is used. The entity is read back from the
                // repository, and that instance is the one deleted.
                RolMenu rolMenu = rolMenuRepository.GetById(entity.RolMenuId);
               
                rolMenuRepository.Delete(rolMenu);

            }
            catch (Exception ex)
            {
                // Logged here so the failure is recorded even if the caller handles the exception.
                logger.Error(ex);
                throw ex;
            }
        }

        public RolMenuDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(RolMenuDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<RolMenuDTO> entity)
        {
            try
            {
                // The whole list is mapped and handed over in a single Insert call; an empty list
                // is mapped and passed on as an empty list.
                List<RolMenu> domains = Mapper.Map<List<RolMenuDTO>, List<RolMenu>>(entity);
                rolMenuRepository.Insert(domains);
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public IEnumerable<ModuloDTO> ListarModulo(Dictionary<string, object> parameters)
        {
            try
            {

                var listDto = new List<ModuloDTO>();
                var list = rolMenuRepository.ListarRolMenu(parameters);

                return listDto.ToList();
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public IEnumerable<RolMenuDTO> ListarRolMenu(Dictionary<string, object> parameters)
        {
            try
            {
                var response= rolMenuRepository.ListarRolMenu(parameters);
                // Mapped as an IEnumerable and then copied into a list, so the caller gets a
                // materialized result.
                var responseDTO = Mapper.Map<IEnumerable<RolMenu>, IEnumerable<RolMenuDTO>>(response);
               
                return responseDTO.ToList();

            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public RolMenuDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<RolMenuDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return SearchFor(parametersList, 0, orderBy);
        }
        public List<RolMenuDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Same pattern as the other services: a repository search with page count and
                // ordering, then the list is mapped to DTOs.
                var data = rolMenuRepository.SearchFor(parametersList, pageCount, orderBy);
                var dataDTO = Mapper.Map<List<RolMenu>, List<RolMenuDTO>>(data);

                return dataDTO.ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }

        public void Update(RolMenuDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
