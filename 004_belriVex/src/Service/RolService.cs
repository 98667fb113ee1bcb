/*
 * Exposes role records to callers as RolDTO objects: each method converts between RolDTO and the
 * Rol domain type through AutoMapper's static Mapper, then hands the work to the injected
 * IRolRepository. Writes go from DTO to Rol to the repository, and reads go from the repository's
 * List<Rol> to a List<RolDTO>. The static Mapper must already have Rol and RolDTO maps configured
 * before any of these calls run.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class RolService: IEntityServiceBase<RolDTO>, IRolService
    {
        /// <summary>
        /// Set once by the constructor and used by every method that touches data; the class keeps
        /// no other state.
        /// </summary>
        private IRolRepository rolRepository;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public RolService(IRolRepository rolRepository)
        {
            this.rolRepository = rolRepository;
        }

        /// <summary>
        /// Maps the DTO to a new Rol and passes it to the repository's Insert, so this is the
        /// member that reaches storage for new roles.
        /// </summary>
        public void Create(RolDTO entity)
        {
            try
            {
                var rol = Mapper.Map<Rol>(entity);
                rolRepository.Insert(rol);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(RolDTO entity)
        {
            throw new NotImplementedException();
        }

        public RolDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(RolDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<RolDTO> entity)
        {
            throw new NotImplementedException();
        }

        public RolDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }


        public List<RolDTO> ListarRol(Dictionary<string, object> parameters)
        {
            try
            {
                // The parameter dictionary passes unchanged to the repository, and ToList gives
                // the caller a new List separate from the mapped one.
                return Mapper.Map<List<Rol>, List<RolDTO>>(rolRepository.ListarRol(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<RolDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Forwards with a pageCount of 0, so both list overloads share one repository call and
            // one mapping step.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<RolDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                var lstRol = rolRepository.SearchFor(parametersList, pageCount, orderBy);
                return Mapper.Map<List<Rol>, List<RolDTO>>(lstRol).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(RolDTO entity)
        {
            try
            {
                var rol = Mapper.Map<Rol>(entity);
                rolRepository.Update(rol);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
