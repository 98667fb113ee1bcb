/*
 * Builds on IServiceBase for BancoMovimientoDTO, adding a dictionary-filtered listing plus create,
 * update and delete operations.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IBancoMovimientoService:IServiceBase<BancoMovimientoDTO>
    {
        IEnumerable<BancoMovimientoDTO> ListarBancoMovimiento(Dictionary<string,object> parameters);

        /// <summary>
        /// The create, update and delete members are synchronous and return void, so callers get no
        /// DTO back from them.
        /// </summary>
        void CrearMovimientoBanco(BancoMovimientoDTO bancoMovimientoDTO);

        void ActualizarMovientoBanco(BancoMovimientoDTO bancoMovimientoDTO);

        void DeleteMovimientoBanco(BancoMovimientoDTO bancoMovimientoDTO);
    }
}
