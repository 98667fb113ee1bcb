/*
 * Extends IEntityServiceBase for CajaChicaMovimientoDTO with a synchronous dictionary-filtered
 * listing, an asynchronous create and an asynchronous byte-array export.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface ICajaChicaMovimientoService : IEntityServiceBase<CajaChicaMovimientoDTO>
    {
        IEnumerable<CajaChicaMovimientoDTO> ListarCajaChicaMovimiento(Dictionary<string,object> parameters);

        /// <summary>
        /// Unlike the listing, creation is asynchronous and hands back a CajaChicaMovimientoDTO.
        /// </summary>
        Task<CajaChicaMovimientoDTO> CreateCajaChicaMovimiento(CajaChicaMovimientoDTO cajaChicaMovimiento);

        Task<byte[]> ExportMovcaja(Dictionary<string, object> parameters);
    }
}
