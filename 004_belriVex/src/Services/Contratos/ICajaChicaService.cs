/*
 * Extends IEntityServiceBase for CajaChicaDTO with a filtered listing, asynchronous creation, a
 * listing keyed by a persona id and a synchronous closing operation.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface ICajaChicaService : IEntityServiceBase<CajaChicaDTO>
    {
        IEnumerable<CajaChicaDTO> ListarCajaChica(Dictionary<string, object> parameters);

        Task<CajaChicaDTO> CrearCajaChica(CajaChicaDTO entity);

        /// <summary>
        /// This listing filters by a single integer personaId instead of a parameter dictionary.
        /// </summary>
        IEnumerable<CajaChicaDTO> ListarCajaSession(int personaId);

        CajaChicaDTO CerrarCajaChica(CajaChicaDTO cajaChicaDTO);
    }
}
