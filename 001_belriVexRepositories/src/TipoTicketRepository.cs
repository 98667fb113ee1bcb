/*
 * Lists every TipoTicket row, with no filter applied.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    public class TipoTicketRepository : RepositoryBase<TipoTicket>, ITipoTicketRepository
    {
        public TipoTicketRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        public IEnumerable<TipoTicket> ListarTipoTicket()
        {
            // The result is sorted by Nombre and materialised with ToList, so the caller receives
            // the full table in alphabetical order.
            return _DbSet.OrderBy(x => x.Nombre).ToList();
        }
    }
}
