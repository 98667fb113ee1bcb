/*
 * Gives IResenaHistoricaRepository the same ResenaBienServicio entity as
 * ResenaBienServicioRepository, adding nothing beyond RepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class ResenaHistoricaRepository : RepositoryBase<ResenaBienServicio>, IResenaHistoricaRepository
    {
        public ResenaHistoricaRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }
    }
}
