/*
 * Repository for MarcaVehiculo entities with no members beyond its constructor, so every query and
 * write is inherited from RepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class MarcaVehiculoRepository : RepositoryBase<MarcaVehiculo>, IMarcaVehiculoRepository
    {
        public MarcaVehiculoRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }
    }
}
