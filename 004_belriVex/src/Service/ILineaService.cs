/*
 * Linea service contract, adding nothing to IEntityServiceBase<LineaDTO>.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    public interface ILineaService : IEntityServiceBase<LineaDTO>
    {
    }
}
