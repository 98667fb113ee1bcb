/*
 * Mediates between callers and ICampanaRepository for campaigns, converting CampanaDTO to Campana
 * entities and back with AutoMapper's static mapper, which must already be configured for both
 * directions. Insert, Update and GenerarBaja are write paths that map and then delegate. GetById
 * and ListarCampana read entities and map them to DTOs. Every working method wraps its work in a
 * try block that rethrows what it catches.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class CampanaService : IServiceBase<CampanaDTO>, ICampanaService
    {

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        private ICampanaRepository _campanaRepository;

        public CampanaService(ICampanaRepository campanaRepository)
        {
            _campanaRepository = campanaRepository;
        }

        public CampanaDTO GenerarBaja(CampanaDTO entity)
        {
            try
            {
                // The repository acts on a mapped copy, so changes it makes to this Campana entity
                // stay on that entity.
                Campana campana = Mapper.Map<Campana>(entity);
                _campanaRepository.GenerarBaja(campana);
                // Returns the caller's own DTO as it came in, not a DTO rebuilt from the entity
                // after the repository call.
                return entity;
            }
            catch (Exception ex)
            {

                throw (ex);
            }
        }

        public CampanaDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<CampanaDTO>(_campanaRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public void Insert(CampanaDTO entity)
        {
            try
            {
                var campanaEntity = Mapper.Map<Campana>(entity);
                _campanaRepository.Insert(campanaEntity);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public async Task<IEnumerable<CampanaDTO>> ListarCampana(Dictionary<string, object> parameters)
        {
            try
            {
                // The awaited list is mapped and then copied into a List, so the task completes
                // with a materialized collection.
                return Mapper.Map<IEnumerable<Campana>, IEnumerable<CampanaDTO>>(await _campanaRepository.ListarCampana(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CampanaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CampanaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(CampanaDTO entity)
        {
            try
            {
                var campanaEntity = Mapper.Map<Campana>(entity);
                _campanaRepository.Update(campanaEntity);
            }
            catch (Exception ex)
            {
                throw (ex);


            }
        }
    }
}
