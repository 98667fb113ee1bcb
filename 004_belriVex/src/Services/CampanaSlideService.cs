/*
 * Converts campaign slides between CampanaSlideDTO and the CampanaSlide entity with AutoMapper's
 * static mapper and forwards reads and writes to the injected ICampanaSlideRepository. GetById,
 * Insert, Update and the asynchronous ListarSlideAsync each map on one side of the repository call
 * and rethrow any exception they catch. The static mapper must be configured for both types before
 * these methods run.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class CampanaSlideService : IServiceBase<CampanaSlideDTO>, ICampanaSlideService
    {

        private readonly ICampanaSlideRepository _campanaSlideRepository;
        public CampanaSlideService(ICampanaSlideRepository campanaSlideRepository)
        {
            _campanaSlideRepository = campanaSlideRepository;
        }
        public CampanaSlideDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<CampanaSlideDTO>(_campanaSlideRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public void Insert(CampanaSlideDTO entity)
        {
            try
            {
                // Mapping happens before the repository call, so a DTO that cannot be mapped never
                // reaches storage; Update follows the same order.
                var campanaSlideEntity = Mapper.Map<CampanaSlide>(entity);
                _campanaSlideRepository.Insert(campanaSlideEntity);
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }

        public async Task<IEnumerable<CampanaSlideDTO>> ListarSlideAsync(Dictionary<string, object> parameters)
        {
            try
            {
                // The repository's task is awaited inside the try, and its result is returned as
                // AutoMapper produced it, without a further copy into a list.
                return Mapper.Map<IEnumerable<CampanaSlide>, IEnumerable<CampanaSlideDTO>>(await _campanaSlideRepository.ListarSlideAsync(parameters));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CampanaSlideDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CampanaSlideDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(CampanaSlideDTO entity)
        {
            try
            {
                var campanaSlideEntity = Mapper.Map<CampanaSlide>(entity);
                _campanaSlideRepository.Update(campanaSlideEntity);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }
}
