/*
 * Exposes the Prioridad list as DTOs. ListarPrioridad asks the repository for its records and maps
 * them to PrioridadDTO through the static AutoMapper Mapper. The repository comes in through the
 * constructor and is kept for the service's lifetime.
 */
using AutoMapper;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    public class PrioridadService : IEntityServiceBase<PrioridadDTO>, IPrioridadService
    {
        private IPrioridadRepository prioridadRepository;

        public PrioridadService(IPrioridadRepository prioridadRepository)
        {
            this.prioridadRepository = prioridadRepository;
        }

        public IEnumerable<PrioridadDTO> ListarPrioridad()
        {
            try
            {
                // No parameters are passed, so any filtering or ordering is whatever the
                // repository applies, and the mapped sequence is returned without a ToList copy.
                return Mapper.Map<IEnumerable<PrioridadDTO>>(prioridadRepository.ListarPrioridad());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Create(PrioridadDTO entity) { throw new NotImplementedException(); }
        public void Delete(PrioridadDTO entity) { throw new NotImplementedException(); }
        public PrioridadDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<PrioridadDTO> entity) { throw new NotImplementedException(); }
        public List<PrioridadDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(PrioridadDTO entity) { throw new NotImplementedException(); }
    }
}
