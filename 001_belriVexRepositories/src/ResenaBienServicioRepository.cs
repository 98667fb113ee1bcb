/*
 * Reads ResenaBienServicio rows from the Entity Framework context, either all of them or only
 * those for one BienServicioId. Each query is materialized into a list so it runs before the
 * method returns.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    public class ResenaBienServicioRepository : RepositoryBase<ResenaBienServicio>, IResenaBienServicioRepository
    {
        public ResenaBienServicioRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public IEnumerable<ResenaBienServicio> listarResenaBienServicio()
        {
            // PredicateBuilder.True with nothing added to it places no restriction, so every row
            // is returned.
            var filtro = PredicateBuilder.True<ResenaBienServicio>();
            return (_applicationDbContext.ResenaBienServicio.Where(filtro).ToList());
        }

        public IEnumerable<ResenaBienServicio> ListarResenaBienServicioByBienServicioId(int bienServicioId)
        {
            var filtro = PredicateBuilder.True<ResenaBienServicio>();
            return (_applicationDbContext.ResenaBienServicio.Where(x => x.BienServicioId == bienServicioId).ToList());
        }
    }
}
