/*
 * Extends IEntityServiceBase for EstadoTicketDTO with a listing that takes no parameters.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IEstadoTicketService : IEntityServiceBase<EstadoTicketDTO>
    {
        IEnumerable<EstadoTicketDTO> ListarEstadoTicket();
    }
}
