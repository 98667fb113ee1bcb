/*
 * Adds a code lookup and a filtered list that map repository entities to FormaPagoDTO.
 * HabiliarFormaPago maps the DTO to an entity, hands it to the repository and maps the entity it
 * returns back.
 */
using System.Collections.Generic;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories.Contracts;
using belriVex.Transport;

namespace belriVex.Service
{
    public class FormaPagoService : EntityService<FormaPagoDTO, FormaPago>, IFormaPagoService
    {
        private readonly IFormaPagoRepository formaPagoRepository;

        public FormaPagoService(IFormaPagoRepository formaPagoRepository) : base(formaPagoRepository)
        {
            this.formaPagoRepository = formaPagoRepository;
        }

        public FormaPagoDTO GetFormaPago(string codigo)
        {
            return Mapper.Map<FormaPagoDTO>(formaPagoRepository.GetFormaPago(codigo));
        }

        public IEnumerable<FormaPagoDTO> ListarFormaPago(Dictionary<string, object> parameters)
        {
            // Parameters pass through untouched; filtering is left to the repository.
            return Mapper.Map<IEnumerable<FormaPago>, List<FormaPagoDTO>>(formaPagoRepository.ListarFormaPago(parameters));
        }

        public FormaPagoDTO HabiliarFormaPago(FormaPagoDTO formaPago)
        {
            FormaPago result = null;
            // The repository runs its own transaction: an ambient TransactionScope around it fails to enlist.
            result = formaPagoRepository.HabiliarFormaPago(Mapper.Map<FormaPago>(formaPago));
            // The caller receives the repository's returned entity, mapped, not the DTO it passed
            // in.
            return Mapper.Map<FormaPagoDTO>(result);
        }
    }
}
