/*
 * Builds on IServiceBase for CampanaDTO. GenerarBaja takes and returns a CampanaDTO synchronously,
 * while the dictionary-filtered listing is asynchronous.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface ICampanaService:IServiceBase<CampanaDTO>
    {
        CampanaDTO GenerarBaja(CampanaDTO entity);

        Task<IEnumerable<CampanaDTO>> ListarCampana(Dictionary<string, object> parameters);
    }
}
