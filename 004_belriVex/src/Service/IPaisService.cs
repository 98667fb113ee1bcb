/*
 * Pais service contract, adding nothing to IEntityServiceBase<PaisDTO>.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    public interface IPaisService : IEntityServiceBase<PaisDTO>
    {
    }
}
