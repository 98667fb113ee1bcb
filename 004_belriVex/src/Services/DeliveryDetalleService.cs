/*
 * Carries delivery detail records between callers and IDeliveryDetalleRepository, mapping
 * DeliveryDetalleDto to and from DeliveryDetalle with AutoMapper's static mapper. Create and
 * update map the DTO and hand the entity to the repository. The listing maps the repository's
 * results back and returns them as a list.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class DeliveryDetalleService : IDeliveryDetalleService
    {
        private readonly IDeliveryDetalleRepository _deliveryDetalleRepository;
        /// <summary>
        /// Static, so all instances share one NLog logger named after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public DeliveryDetalleService(IDeliveryDetalleRepository deliveryDetalleRepository)
        {
            _deliveryDetalleRepository = deliveryDetalleRepository;
        }
        public void CreateDetails(DeliveryDetalleDto deliverdto)
        {
            try
            {
                var objEntityDelyveri = Mapper.Map<DeliveryDetalle>(deliverdto);
                _deliveryDetalleRepository.CreateDetails(objEntityDelyveri);
            }
            catch (Exception Exp)
            {

                throw (Exp);
            }

        }

        public IEnumerable<DeliveryDetalleDto> GetAllDelivery(Dictionary<string, object> parameters)
        {
            try
            {
                // ToList copies the mapped results into a new list before returning.
                return Mapper.Map<IEnumerable<DeliveryDetalle>, IEnumerable<DeliveryDetalleDto>>(_deliveryDetalleRepository.GetAllDelivery(parameters)).ToList();
            }
            catch (Exception ex)
            {
                // Only the listing logs its failure before rethrowing; create and update rethrow
                // without logging.
                logger.Error(ex);
                throw (ex);
            }
        }

        public void UpdateDetails(DeliveryDetalleDto deliverdto)
        {
            try
            {
                var objEntityDelyveri = Mapper.Map<DeliveryDetalle>(deliverdto);
                _deliveryDetalleRepository.UpdateDetails(objEntityDelyveri);
            }
            catch (Exception Exp)
            {

                throw (Exp);
            }
        }
    }
}
