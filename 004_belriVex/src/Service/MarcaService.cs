/*
 * Adds a lookup by code and a filtered list, both mapped from repository entities to MarcaDTO.
 */
using System.Collections.Generic;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class MarcaService : EntityService<MarcaDTO, Marca>, IMarcaService
    {
        private readonly IMarcaRepository marcaRepository;

        public MarcaService(IMarcaRepository marcaRepository) : base(marcaRepository)
        {
            this.marcaRepository = marcaRepository;
        }

        public MarcaDTO GetMarca(string codigo)
        {
            // The lookup by code returns one mapped DTO, while the list below maps a whole
            // collection.
            return Mapper.Map<MarcaDTO>(marcaRepository.GetMarca(codigo));
        }

        public IEnumerable<MarcaDTO> ListarMarca(Dictionary<string, object> parameters)
        {
            // Parameters go to the repository unchanged.
            return Mapper.Map<IEnumerable<Marca>, List<MarcaDTO>>(marcaRepository.ListarMarca(parameters));
        }
    }
}
