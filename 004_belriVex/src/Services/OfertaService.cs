/*
 * Handles offers by taking an IOfertaRepository through the constructor and declaring the
 * IServiceBase<OfertaDTO> and IOfertaService members, including an asynchronous ListarOferta whose
 * result is a Task wrapping a sequence of OfertaDTO.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;

namespace belriVex.Services
{
    public class OfertaService : IServiceBase<OfertaDTO>, IOfertaService
    {
        /// <summary>
        /// Marked readonly, so the repository instance stays fixed for the lifetime of the service
        /// once the constructor assigns it.
        /// </summary>
        private readonly IOfertaRepository _ofertaRepository;

        public OfertaService(IOfertaRepository ofertaRepository)
        {
            _ofertaRepository = ofertaRepository;
        }

        #region CRUD

        public OfertaDTO GetById(int id)
        {
            throw new System.NotImplementedException();
        }

        public void Insert(OfertaDTO entity)
        {
            throw new System.NotImplementedException();
        }

        public Task<IEnumerable<OfertaDTO>> ListarOferta(Dictionary<string, object> parameters)
        {
            throw new System.NotImplementedException();
        }

        public OfertaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new System.NotImplementedException();
        }

        public List<OfertaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new System.NotImplementedException();
        }

        public void Update(OfertaDTO entity)
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }


}
