/*
 * Repository contract over ResenaBienServicio that adds nothing to IRepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface IResenaHistoricaRepository : IRepositoryBase<ResenaBienServicio>
    {
    }
}
