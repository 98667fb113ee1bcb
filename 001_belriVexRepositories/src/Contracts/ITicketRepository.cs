/*
 * Repository contract for Ticket that adds an unfiltered listing and a listing restricted to one
 * clienteId.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;


namespace belriVex.Repositories.Contracts
{
    public interface ITicketRepository : IRepositoryBase<Ticket>
    {
        IEnumerable<Ticket> ListarTicket();
        IEnumerable<Ticket> ListarTicketByCleinteId(int clienteId);     
    }
}
