/*
 * Lists every Cuentas row, building the list in memory at call time with ToList and without
 * eager-loading any related entity.
 */
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class CuentasRepository : RepositoryBase<Cuentas>, ICuentasRepository
    {
        #region Constructor
        public CuentasRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }
        #endregion

        public IEnumerable<Cuentas> ListarCuentas(Dictionary<string,object> parameters)
        {
            var cuentas = _applicationDbContext.Cuentas.ToList();
            return cuentas;
        }
    }
}
