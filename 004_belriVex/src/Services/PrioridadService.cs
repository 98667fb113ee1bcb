using AutoMapper;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    /// <summary>
    /// Read-only service: it only lists priorities and exposes no create or update.
    /// </summary>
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
                // Returns the mapped sequence without ToList, so enumeration and its errors may
                // happen after this method returns.
                return Mapper.Map<IEnumerable<PrioridadDTO>>(prioridadRepository.ListarPrioridad());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
