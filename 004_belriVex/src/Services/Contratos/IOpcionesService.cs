/*
 * Service contract for OpcionesDTO with only the IServiceBase operations.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;

namespace belriVex.Services.Contratos
{
    public interface IOpcionesService : IServiceBase<OpcionesDTO>
    {
    }
}
