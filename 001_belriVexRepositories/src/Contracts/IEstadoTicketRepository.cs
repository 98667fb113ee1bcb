/*
 * Repository contract for EstadoTicket whose only added member is a listing that takes no filter
 * arguments.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IEstadoTicketRepository : IRepositoryBase<EstadoTicket>
    {
        IEnumerable<EstadoTicket> ListarEstadoTicket();
    }
}
