using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    /// <summary>
    /// Exposes only the generic operations of the base repository for EstadoCuenta.
    /// </summary>
    public class EstadoCuentaRepository : RepositoryBase<EstadoCuenta>, IEstadoCuentaRepository
    {
        public EstadoCuentaRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }
    }
}
