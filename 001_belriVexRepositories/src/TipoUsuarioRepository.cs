using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    /// <summary>
    /// User types; only the base search is used, and it returns every row.
    /// </summary>
    public class TipoUsuarioRepository : RepositoryBase<TipoUsuario>, ITipoUsuarioRepository
    {
        public TipoUsuarioRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }
    }
}
