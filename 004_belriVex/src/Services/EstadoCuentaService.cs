/*
 * Connects an account-statement service to an IEstadoCuentaRepository received through the
 * constructor, and exposes the IServiceBase<EstadoCuentaDTO> and IEstadoCuentaService contracts.
 */
using System;
using System.Collections.Generic;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;

namespace belriVex.Services
{
    public class EstadoCuentaService : IServiceBase<EstadoCuentaDTO>, IEstadoCuentaService
    {
        /// <summary>
        /// Assigned only in the constructor and held for the lifetime of the service.
        /// </summary>
        private IEstadoCuentaRepository estadocuentaRepository;

        public EstadoCuentaService(IEstadoCuentaRepository estadocuentaRepository)
        {
            this.estadocuentaRepository = estadocuentaRepository;
        }

        public EstadoCuentaDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(EstadoCuentaDTO entity)
        {
            throw new NotImplementedException();
        }

        public EstadoCuentaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<EstadoCuentaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(EstadoCuentaDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
