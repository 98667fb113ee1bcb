/*
 * Serves campaign banners as CampanaBannerDTO objects. Each write maps the DTO to a CampanaBanner
 * entity and hands it to the injected repository, and each read maps repository entities back to
 * DTOs. Mapping uses AutoMapper's static mapper, so the maps between the two types must be
 * configured before use. Failures from mapping or storage are caught and rethrown to the caller.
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
    public class CampanaBannerService : IServiceBase<CampanaBannerDTO>, ICampanaBannerService
    {

        private readonly ICampanaBannerRepository _campanaBannerRepository;

        public CampanaBannerService(ICampanaBannerRepository campanaBannerRepository)
        {
            _campanaBannerRepository = campanaBannerRepository;
        }

        public void Insert(CampanaBannerDTO entity)
        {
            try
            {
                // Insert and Update share this shape: map first, then call the repository, so a
                // mapping failure stops the call before storage is touched.
                var campanaBannerEntity = Mapper.Map<CampanaBanner>(entity);
                _campanaBannerRepository.Insert(campanaBannerEntity);
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }

        public void Update(CampanaBannerDTO entity)
        {
            try
            {
                var campanaBannerEntity = Mapper.Map<CampanaBanner>(entity);
                _campanaBannerRepository.Update(campanaBannerEntity);
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }

        public CampanaBannerDTO GetById(int id)
        {
            try
            {
                // Whatever GetById returns goes straight through the mapper with no checks here.
                return Mapper.Map<CampanaBannerDTO>(_campanaBannerRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CampanaBannerDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CampanaBannerDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public async Task<IEnumerable<CampanaBannerDTO>> ListarBannerAsync(Dictionary<string, object> parameters)
        {
            try
            {
                // The await sits inside the try, so errors raised by the asynchronous query are
                // caught here too.
                return Mapper.Map<IEnumerable<CampanaBanner>, IEnumerable<CampanaBannerDTO>>(await _campanaBannerRepository.ListarBannerAsync(parameters));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }
}
