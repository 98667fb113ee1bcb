/*
 * Extends the TicketDTO entity service with a parameterless list and one narrowed by an integer
 * clienteId.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ITicketService : IEntityServiceBase<TicketDTO>
    {
        IEnumerable<TicketDTO> ListarTicket();
        IEnumerable<TicketDTO> ListarTicketByCleinteId(int clienteId);
    }
}
