/*
 * Lists the TipoTicket records returned by the parameterless repository call and maps them to
 * TipoTicketDTO with AutoMapper's static Mapper.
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
    public class TipoTicketService : IEntityServiceBase<TipoTicketDTO>, ITipoTicketService
    {
        /// <summary>
        /// Held for the service's lifetime; set once in the constructor.
        /// </summary>
        private ITipoTicketRepository tipoTicketRepository;
        public TipoTicketService(ITipoTicketRepository tipoTicketRepository)
        {
            this.tipoTicketRepository = tipoTicketRepository;
        }

        public IEnumerable<TipoTicketDTO> ListarTipoTicket()
        {
            try
            {
                // The mapping source type comes from the runtime object, and the mapped sequence
                // is returned as built, without ToList.
                return Mapper.Map<IEnumerable<TipoTicketDTO>>(tipoTicketRepository.ListarTipoTicket());
            }
            catch (Exception ex)
            {
                // Failures reach the caller as the same exception object, with no logging.
                throw ex;
            }

        }

        public void Create(TipoTicketDTO entity) { throw new NotImplementedException(); }
        public void Delete(TipoTicketDTO entity) { throw new NotImplementedException(); }
        public TipoTicketDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoTicketDTO> entity) { throw new NotImplementedException(); }
        public List<TipoTicketDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(TipoTicketDTO entity) { throw new NotImplementedException(); }
    }
}
