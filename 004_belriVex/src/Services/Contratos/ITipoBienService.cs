/*
 * Service contract for TipoBienDTO with only the IEntityServiceBase operations.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Services.Contratos
{
    public interface ITipoBienService : IEntityServiceBase<TipoBienDTO>
    {
    }
}
