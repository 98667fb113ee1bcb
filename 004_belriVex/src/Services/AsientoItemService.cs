/*
 * Lists AsientoItem records for callers as AsientoItemDTO objects. ListarAsientoItem passes its
 * filter dictionary unchanged to the injected IAsientoItemRepository. It then converts the
 * returned entities with the static AutoMapper Mapper, which must already hold a map between the
 * two types before the first call.
 */
using AutoMapper;
using belriVex.Infra.Factory.Core;
using belriVex.Domain;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class AsientoItemService : IServiceBase<AsientoItemDTO>, IAsientoItemService
    {
        /// <summary>
        /// Set once by the constructor; ListarAsientoItem is the only member that reads it.
        /// </summary>
        private IAsientoItemRepository asientoItemRepository;

        public AsientoItemService(IAsientoItemRepository asientoItemRepository)
        {
            this.asientoItemRepository = asientoItemRepository;
        }

        public AsientoItemDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(AsientoItemDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<AsientoItemDTO> ListarAsientoItem(Dictionary<string, object> parameters)
        {
            try
            {
                IEnumerable<AsientoItem> asientoItemRepositoryList =  this.asientoItemRepository.ListarAsientoItem(parameters);
                // ToList runs the element mapping inside the try and returns a fully built list,
                // one DTO per repository row, instead of a lazy sequence that the caller would map
                // later.
                return Mapper.Map<IEnumerable<AsientoItem>, IEnumerable<AsientoItemDTO>>(asientoItemRepositoryList).ToList();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public AsientoItemDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<AsientoItemDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(AsientoItemDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
