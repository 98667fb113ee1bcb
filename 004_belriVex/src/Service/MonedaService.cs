/*
 * GetMoneda and ListarMoneda forward a filter dictionary to IMonedaRepository and map the results
 * to MonedaDTO.
 */
using System.Collections.Generic;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Services.Contratos;
using belriVex.Transport;

namespace belriVex.Service
{
    public class MonedaService : EntityService<MonedaDTO, Moneda>, IMonedaService
    {
        private readonly IMonedaRepository monedaRepository;

        public MonedaService(IMonedaRepository monedaRepository) : base(monedaRepository)
        {
            this.monedaRepository = monedaRepository;
        }

        public MonedaDTO GetMoneda(Dictionary<string, object> parameter)
        {
            // Returns one DTO built from the repository's match for these parameters, whereas
            // ListarMoneda returns every match.
            return Mapper.Map<MonedaDTO>(monedaRepository.GetMoneda(parameter));
        }

        public IEnumerable<MonedaDTO> ListarMoneda(Dictionary<string, object> parameters)
        {
            return Mapper.Map<IEnumerable<Moneda>, List<MonedaDTO>>(monedaRepository.ListarMoneda(parameters));
        }
    }
}
