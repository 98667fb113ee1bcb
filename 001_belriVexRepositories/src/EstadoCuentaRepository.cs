/*
 * Lists EstadoCuenta rows by passing the parameters straight to the inherited SearchFor with a
 * pageCount of 0 and no orderBy, so filtering and ordering come from RepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    public class EstadoCuentaRepository : RepositoryBase<EstadoCuenta>, IEstadoCuentaRepository
    {
        public EstadoCuentaRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        public IEnumerable<EstadoCuenta> ListarEstadoCuenta(Dictionary<string, object> parameters)
        {
            return SearchFor(parameters, 0, null);
        }
    }
}
