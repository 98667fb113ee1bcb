/*
 * Repository contract for TipoTicket whose only added member is a listing that takes no arguments.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;


namespace belriVex.Repositories.Contracts
{
    public interface ITipoTicketRepository : IRepositoryBase<TipoTicket>
    {
        IEnumerable<TipoTicket> ListarTipoTicket();
    }
}
