/*
 * Builds on IServiceBase rather than IEntityServiceBase for OfertaDTO, adding one asynchronous
 * list query that takes a parameter dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface IOfertaService : IServiceBase<OfertaDTO>
    {
        Task<IEnumerable<OfertaDTO>> ListarOferta(Dictionary<string, object> parameters);
    }
}
