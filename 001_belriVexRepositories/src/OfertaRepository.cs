/*
 * Repository for Oferta entities that declares no members of its own, so all data access comes
 * from RepositoryBase over the given ApplicationDbContext.
 */
using System.Data.Entity;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class OfertaRepository:RepositoryBase<Oferta>, IOfertaRepository
    {
        public OfertaRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }
    }
}
