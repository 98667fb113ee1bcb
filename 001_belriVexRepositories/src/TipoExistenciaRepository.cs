/*
 * Exposes TipoExistencia to the base search. SearchFor calls ExecuteSearch with no related
 * entities to include, a predicate that adds no condition for any key in parameterList, and the
 * caller's orderBy.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class TipoExistenciaRepository : RepositoryBase<TipoExistencia>, ITipoExistenciaRepository
    {
        public TipoExistenciaRepository(ApplicationDbContext ApplicationDbContext) :
            base(ApplicationDbContext)
        {
        }

        /// <summary>
        /// The empty array asks for no related entities to be loaded with each row.
        /// </summary>
        public override System.String[] IncludeEntity()
        {
            return new string[] { };
        }

        public override Expression<System.Func<TipoExistencia, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var query = PredicateBuilder.True<TipoExistencia>();
            return query;
        }

        public override List<TipoExistencia> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
    }
}
