/*
 * Repository contract for CuentaBanco: void create and update calls that take the entity, plus
 * ListarCuentas filtered by a dictionary of named parameters.
 */
using System;
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface ICuentaBancoRepository : IRepositoryBase<CuentaBanco>
    {
        void CrearCuentaBanco(CuentaBanco cuentaBanco);
        IEnumerable<CuentaBanco> ListarCuentas(Dictionary<string, object> parameters);
        void UpdateCuentaBanco(CuentaBanco cuentaBanco);
    }
}
