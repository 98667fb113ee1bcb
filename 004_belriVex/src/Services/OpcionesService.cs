/*
 * Handles options by holding an IOpcionesRepository passed to its constructor and declaring the
 * IOpcionesService and IServiceBase<OpcionesDTO> members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    public class OpcionesService : IOpcionesService, IServiceBase<OpcionesDTO>
    {
        /// <summary>
        /// Marked readonly, so the injected repository cannot be replaced after construction.
        /// </summary>
        private readonly IOpcionesRepository opcionesRepository;

        public OpcionesService(IOpcionesRepository opcionesRepository)
        {
            this.opcionesRepository = opcionesRepository;
        }
        public OpcionesDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(OpcionesDTO entity)
        {
            throw new NotImplementedException();
        }

        public OpcionesDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<OpcionesDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(OpcionesDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
