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
    /// Read-only service listing ticket types.
    /// </summary>
    public class TipoTicketService : IEntityServiceBase<TipoTicketDTO>, ITipoTicketService
    {
        private ITipoTicketRepository tipoTicketRepository;
        public TipoTicketService(ITipoTicketRepository tipoTicketRepository)
        {
            this.tipoTicketRepository = tipoTicketRepository;
        }

        public IEnumerable<TipoTicketDTO> ListarTipoTicket()
        {
            try
            {
                // Returned without ToList, so enumeration and mapping may happen after this method
                // returns.
                return Mapper.Map<IEnumerable<TipoTicketDTO>>(tipoTicketRepository.ListarTipoTicket());
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    }
}
