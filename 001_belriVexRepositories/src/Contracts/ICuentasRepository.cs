/*
 * Repository contract for Cuentas: IRepositoryBase plus a listing filtered by named parameters.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface ICuentasRepository : IRepositoryBase<Cuentas>
    {
        IEnumerable<Cuentas> ListarCuentas(Dictionary<string,object> parameters);
    }
}
