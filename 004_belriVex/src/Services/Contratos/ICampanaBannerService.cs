/*
 * Builds on IServiceBase for CampanaBannerDTO with one asynchronous listing, filtered by a
 * string-keyed parameter dictionary.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
   public interface ICampanaBannerService:IServiceBase<CampanaBannerDTO>
    {
        Task<IEnumerable<CampanaBannerDTO>> ListarBannerAsync(Dictionary<string, object> parameters );
    }
}
