/*
 * Reads the whole Prioridad catalogue, with no filtering.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    public class PrioridadRepository : RepositoryBase<Prioridad>, IPrioridadRepository
    {
        public PrioridadRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// Every priority, in id order (the order they were configured).
        /// </summary>
        public IEnumerable<Prioridad> ListarPrioridad()
        {
            // ToList materialises the whole table at once, ordered by PrioridadId ascending.
            return _DbSet.OrderBy(x => x.PrioridadId).ToList();
        }
    }
}
