/*
 * Provides TipoBien lookups. SearchFor gives ExecuteSearch no includes and a predicate with no
 * added conditions. GetTipoBien fetches a single row by a numeric id passed as text.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class TipoBienRepository : RepositoryBase<TipoBien>, ITipoBienRepository
    {
        public TipoBienRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        public override System.String[] IncludeEntity()
        {
            return new string[] { };
        }

        /// <summary>
        /// No condition is added for any key in parameterList, so every filter key the caller
        /// supplies is ignored.
        /// </summary>
        public override Expression<System.Func<TipoBien, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var query = PredicateBuilder.True<TipoBien>();
            return query;
        }

        public override List<TipoBien> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {

            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        /// <summary>
        /// codigo "12" selects TipoBienId 12. Non-numeric text makes Convert.ToInt32 throw
        /// FormatException, and First throws InvalidOperationException when no row has that id.
        /// </summary>
        public TipoBien GetTipoBien(string codigo)
        {
            int tipoBienId = System.Convert.ToInt32(codigo);
            return _DbSet.Where(x => x.TipoBienId == tipoBienId).First();
        }
    }
}
