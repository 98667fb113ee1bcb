/*
 * Translates between the ConductorDTO objects that callers use and the Conductor domain entities
 * held by the injected conductor repository. Write methods map the DTO to a new Conductor with
 * AutoMapper's static Mapper and then make a single repository call, Insert or Update. Read
 * methods do the reverse, mapping the entity or sequence that the repository returns back to DTOs.
 * Exceptions raised by the mapping or by the repository reach the caller.
 */
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Transport;

namespace belriVex.Services
{
    public class ConductorService : IServiceBase<ConductorDTO>, IConductorService
    {
        #region Declarations
        private IConductorRepository conductorRepository;
        #endregion

        #region Constructors
        public ConductorService(IConductorRepository conductorRepository)
        {
            this.conductorRepository = conductorRepository;
        }
        #endregion
        /// <summary>
        /// Does the same work as Insert below: it maps the DTO to a new Conductor and passes it to
        /// the repository's Insert.
        /// </summary>
        public void Create(ConductorDTO entity)
        {
            try
            {
                Conductor oConductor = Mapper.Map<Conductor>(entity);
                conductorRepository.Insert(oConductor);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Delete(ConductorDTO entity)
        {
            throw new NotImplementedException();
        }

        public ConductorDTO GetById(int id)
        {
            try
            {
                // Looks up the entity by its integer key and maps the repository's result straight
                // to a ConductorDTO.
                return Mapper.Map< ConductorDTO>( conductorRepository.GetById(id));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Insert(ConductorDTO entity)
        {
            try
            {
                Conductor oConductor = Mapper.Map<Conductor>(entity);
                conductorRepository.Insert(oConductor);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public IEnumerable<ConductorDTO> ListarConductor(Dictionary<string,object> paramters)
        {
            try
            {
                // The filter dictionary is passed to the repository unchanged. ToList turns the
                // mapped sequence into a List before it is returned, so callers get a concrete
                // list behind the IEnumerable return type.
                return Mapper.Map<IEnumerable<Conductor>, IEnumerable<ConductorDTO>>(conductorRepository.ListarConductor(paramters)).ToList<ConductorDTO>();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public ConductorDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<ConductorDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(ConductorDTO entity)
        {
            try
            {
                Conductor oConductor = Mapper.Map<Conductor>(entity);
                // Map<Conductor> builds a new instance, so any entity member with no matching DTO
                // value keeps its default before the whole entity is passed to the repository's
                // Update.
                conductorRepository.Update(oConductor);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        
    }
}
