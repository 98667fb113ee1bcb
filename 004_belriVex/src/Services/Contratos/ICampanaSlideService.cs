/*
 * Builds on IServiceBase for CampanaSlideDTO with one asynchronous listing, filtered by a
 * string-keyed parameter dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface ICampanaSlideService:IServiceBase<CampanaSlideDTO>
    {
        Task<IEnumerable<CampanaSlideDTO>> ListarSlideAsync(Dictionary<string, object> parameters);
    }
}
