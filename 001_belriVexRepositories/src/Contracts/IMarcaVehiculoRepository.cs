/*
 * Repository contract for MarcaVehiculo that adds nothing to IRepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface IMarcaVehiculoRepository : IRepositoryBase<MarcaVehiculo>
    {
    }
}
