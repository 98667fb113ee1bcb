/*
 * Extends IEntityServiceBase for CuentaBancoDTO with a dictionary-filtered listing and create and
 * update operations.
 */
using belriVex.Infra.Factory;
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ICuentaBancoService: IEntityServiceBase<CuentaBancoDTO>
    {
        IEnumerable<CuentaBancoDTO> ListarCuentas(Dictionary<string, object> parameters);

        /// <summary>
        /// Both mutations are synchronous and return void, so no updated CuentaBancoDTO comes back.
        /// </summary>
        void CrearCuentaBanco(CuentaBancoDTO cuentaBanco);

        void ActualizarCuentaBanco(CuentaBancoDTO cuentaBanco);

    }
}
