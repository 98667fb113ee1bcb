/*
 * Repository contract for MesContable that adds nothing to IRepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface IMesContableRepository : IRepositoryBase<MesContable>
    {
    }
}
