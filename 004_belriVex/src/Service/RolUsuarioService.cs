/*
 * Stores and lists user-role links by translating UsuarioRolDTO objects to the UsuarioRol domain
 * type with AutoMapper's static Mapper and passing storage work to the injected
 * IRolUsuarioRepository. Create and Update map a single DTO and hand it to the repository.
 * ListarRolUsuario maps the repository's list back to DTOs. Mapping configuration for both types
 * has to exist before any call.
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
    public class RolUsuarioService : IEntityServiceBase<UsuarioRolDTO>, IRolUsuarioService
    {

        /// <summary>
        /// Assigned only in the constructor; every working method reads it, and the service shares
        /// no other state.
        /// </summary>
        private IRolUsuarioRepository rolUsuarioRepository;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public RolUsuarioService(IRolUsuarioRepository rolUsuarioRepository)
        {
            this.rolUsuarioRepository = rolUsuarioRepository;
        }

        public void Create(UsuarioRolDTO entity)
        {
            try
            {
                // The DTO is mapped first, so a mapping error stops the call before the
                // repository's Insert is reached.
                var rolUsuario = Mapper.Map<UsuarioRol>(entity);
                rolUsuarioRepository.Insert(rolUsuario);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(UsuarioRolDTO entity)
        {
            throw new NotImplementedException();
        }

        public UsuarioRolDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(UsuarioRolDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<UsuarioRolDTO> entity)
        {
            throw new NotImplementedException();
        }

        public List<UsuarioRolDTO> ListarRolUsuario(Dictionary<string, object> parameters)
        {
            try
            {
                // Filter keys and values are passed through untouched, and ToList returns a new
                // list instance to the caller.
                return Mapper.Map<List<UsuarioRol>, List<UsuarioRolDTO>>(rolUsuarioRepository.ListarRolUsuario(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public UsuarioRolDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<UsuarioRolDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<UsuarioRolDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(UsuarioRolDTO entity)
        {
            try
            {
                // Update sends a newly mapped UsuarioRol, so only the fields the map copies from
                // the DTO reach the repository.
                var rolUsuario = Mapper.Map<UsuarioRol>(entity);
                rolUsuarioRepository.Update(rolUsuario);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
