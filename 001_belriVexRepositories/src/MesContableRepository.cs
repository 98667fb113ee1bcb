/*
 * Repository for MesContable entities with nothing beyond its constructor; all behaviour comes
 * from RepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class MesContableRepository : RepositoryBase<MesContable>, IMesContableRepository
    {
        public MesContableRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }
    }
}
