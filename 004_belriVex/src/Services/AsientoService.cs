/*
 * Moves Asiento data between AsientoDTO objects and IAsientoRepository using the static AutoMapper
 * Mapper, which must already hold maps for Asiento, AsientoItem and their DTOs. CreateAsiento and
 * Update convert the header first and then, in a second step, its item list, before passing the
 * entity to the repository. GetById and ListarAsiento map repository results back to DTOs.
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

namespace belriVex.Services
{
    public class AsientoService : IServiceBase<AsientoDTO>, IAsientoService
    {
        private IAsientoRepository asientoRepository;

        public AsientoService(IAsientoRepository asientoRepository)
        {
            this.asientoRepository = asientoRepository;
        }
        public AsientoDTO CreateAsiento(AsientoDTO asientoDTO)
        {
            try {
                Asiento asientoEntity = Mapper.Map<Asiento>(asientoDTO);
                // The items are mapped from asientoItemDTOs on their own and assigned afterward,
                // so they replace whatever the header map put in AsientoItem.
                asientoEntity.AsientoItem = Mapper.Map<List<AsientoItemDTO>, List<AsientoItem>>(asientoDTO.asientoItemDTOs);

                this.asientoRepository.CreateAsiento(asientoEntity);

                // Returns the DTO it was given, not asientoEntity, so any value the repository
                // writes onto the entity does not reach the caller.
                return asientoDTO;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public AsientoDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<AsientoDTO>(asientoRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }         
        }

        public void Insert(AsientoDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<AsientoDTO> ListarAsiento(Dictionary<string, object> parameters)
        {
            try
            {
                IEnumerable<Asiento> asientoRepositoryList = asientoRepository.ListarAsiento(parameters);
                // ToList forces the mapping while still inside the try, so the caller gets a
                // finished list.
                return Mapper.Map<IEnumerable<Asiento>, IEnumerable<AsientoDTO>>(asientoRepositoryList).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public AsientoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<AsientoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Saves an edited entry with its lines, mapped as CreateAsiento maps them.
        /// </summary>
        public void Update(AsientoDTO entity)
        {
            Asiento asientoEntity = Mapper.Map<Asiento>(entity);
            asientoEntity.AsientoItem = Mapper.Map<List<AsientoItemDTO>, List<AsientoItem>>(entity.asientoItemDTOs);
            this.asientoRepository.Update(asientoEntity);
        }
    }
}
