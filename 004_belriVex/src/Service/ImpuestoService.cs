/*
 * GetImpuesto passes its filter dictionary to the repository and maps the single result to
 * ImpuestoDTO; everything else comes from EntityService.
 */
using System.Collections.Generic;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class ImpuestoService : EntityService<ImpuestoDTO, Impuesto>, IImpuestoService
    {
        private readonly IImpuestoRepository impuestoRepository;

        public ImpuestoService(IImpuestoRepository impuestoRepository) : base(impuestoRepository)
        {
            this.impuestoRepository = impuestoRepository;
        }

        public ImpuestoDTO GetImpuesto(Dictionary<string, object> parameters)
        {
            // Returns one DTO; the repository decides which keys the dictionary needs.
            return Mapper.Map<ImpuestoDTO>(impuestoRepository.GetImpuesto(parameters));
        }
    }
}
