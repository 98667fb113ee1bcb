/*
 * Returns every EstadoTicket row in one list. The predicate starts and stays true, so no filter or
 * ordering is applied and the order is whatever the database returns.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    public class EstadoTicketRepository : RepositoryBase<EstadoTicket>, IEstadoTicketRepository
    {
        public EstadoTicketRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        public IEnumerable<EstadoTicket> ListarEstadoTicket()
        {
            var predicate = PredicateBuilder.True<EstadoTicket>();
            return _applicationDbContext.EstadoTicket.Where(predicate).ToList();
        }
    }
}
