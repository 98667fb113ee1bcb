/*
 * Repository for MovimientoHistorico records that adds nothing of its own and gets all its data
 * access from RepositoryBase through the shared ApplicationDbContext.
 */
using System.Data.Entity;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class MovimientoHistoricoRepository : RepositoryBase<MovimientoHistorico>, IMovimientoHistoricoRepository
    {
        public MovimientoHistoricoRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }
    }
}
