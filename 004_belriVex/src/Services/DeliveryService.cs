/*
 * Translates delivery requests between the transport DTO and the domain entity, around a delivery
 * repository supplied through the constructor. Each write method maps the incoming DeliveryDTO to
 * a Delivery with the static AutoMapper.Mapper, awaits the matching asynchronous repository call,
 * and hands back the caller's own DTO object. Reads map repository results the other way. Mapping
 * depends on AutoMapper's static configuration being set up before the first call, and exceptions
 * from mapping or the repository reach the caller.
 */
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class DeliveryService : IServiceBase<DeliveryDTO>, IDeliveryService
    {
        /// <summary>
        /// The only state in the service, shared by every method and set once in the constructor.
        /// </summary>
        private readonly IDeliveryRepository _deliveryRepository;

        public DeliveryService(IDeliveryRepository deliveryRepository)
        {
            _deliveryRepository = deliveryRepository;
        }


        public async Task<DeliveryDTO> CreateDelivery(DeliveryDTO delivery)
        {
            try
            {
                // Map builds a separate Delivery object, so values the repository sets on it do
                // not appear in the DTO returned below.
                var deliveryEnti = AutoMapper.Mapper.Map<Delivery>(delivery);
                await _deliveryRepository.CreateDelivery(deliveryEnti);
                return delivery;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DeliveryDTO GetById(int id)
        {
            try
            {
                return AutoMapper.Mapper.Map<DeliveryDTO>(_deliveryRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(DeliveryDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<DeliveryDTO> ListarDelivery(Dictionary<string, object> parameters)
        {
            try
            {
                // The parameters dictionary is passed to the repository unchanged, and ToList
                // gives the caller a concrete list.
                return AutoMapper.Mapper.Map<IEnumerable<Delivery>, IEnumerable<DeliveryDTO>>(_deliveryRepository
                .ListarDelivery(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<DeliveryDTO> RemoveDelivery(DeliveryDTO delivery)
        {
            try
            {
                var deliveryEnti = AutoMapper.Mapper.Map<Delivery>(delivery);
                // As in CreateDelivery, the entity is rebuilt from the DTO instead of loaded, so
                // the repository receives whatever fields the DTO carries.
                await _deliveryRepository.RemoveDelivery(deliveryEnti);
                return delivery;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DeliveryDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<DeliveryDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(DeliveryDTO entity)
        {
            throw new NotImplementedException();
        }

        public async Task<DeliveryDTO> UpdateDelivery(DeliveryDTO delivery)
        {
            try
            {
                var deliveryEnti = AutoMapper.Mapper.Map<Delivery>(delivery);
                // The awaited call completes before the same DTO instance is returned, so a
                // repository failure surfaces as a faulted task instead of a returned value.
                await _deliveryRepository.UpdateDelivery(deliveryEnti);
                return delivery;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
