/*
 * Works on TipoPersona records and their TipoPersonaDTO form through an ITipoProveedorRepository
 * from the Repositories.Contracts namespace. Create and Update map a DTO to TipoPersona with the
 * static AutoMapper Mapper and pass it to the repository. SearchFor and GetTipoProveedor read
 * TipoPersona objects from the repository and map them back to DTOs. Any exception from mapping or
 * the repository is caught and rethrown to the caller.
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
    public class TipoProveedorService : IEntityServiceBase<TipoPersonaDTO>, ITipoProveedorService
    {
        /// <summary>
        /// Readonly, so the repository given to the constructor is used for the instance's whole
        /// life.
        /// </summary>
        private readonly ITipoProveedorRepository tipoProveedorRepository;
        public TipoProveedorService(ITipoProveedorRepository tipoProveedorRepository)
        {
            this.tipoProveedorRepository = tipoProveedorRepository;
        }
        public void Create(TipoPersonaDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoPersona>(entity);
                tipoProveedorRepository.Insert(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Update(TipoPersonaDTO entity)
        {
            try
            {
                var resultado = Mapper.Map<TipoPersona>(entity);
                tipoProveedorRepository.Update(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public List<TipoPersonaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Runs the paged overload with pageCount fixed at 0.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TipoPersonaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Written with the full AutoMapper.Mapper name, but it is the same static Mapper
                // used by the other methods of this class.
                return AutoMapper.Mapper.Map<List<TipoPersona>, List<TipoPersonaDTO>>(tipoProveedorRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Takes a dictionary of parameters rather than a single code; the dictionary goes to the
        /// repository unchanged, the repository decides which record matches, and that single
        /// result is mapped to a TipoPersonaDTO.
        /// </summary>
        public TipoPersonaDTO GetTipoProveedor(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<TipoPersonaDTO>(tipoProveedorRepository.GetTipoProveedor(parameters));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(TipoPersonaDTO entity) { throw new NotImplementedException(); }
        public TipoPersonaDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoPersonaDTO> entity) { throw new NotImplementedException(); }
    }
}
