/*
 * Supplies the base repository's search hooks for departments: no related entities to load and an
 * optional country filter. SearchFor combines both and passes them to the base search along with
 * the requested ordering.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class DepartamentoRepository : RepositoryBase<Departamento>, IDepartamentoRepository
    {
        public DepartamentoRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        { }

        public override string[] IncludeEntity()
        {
            // An empty array means no navigation properties are eager-loaded.
            return new string[] { };
        }

        public override List<Departamento> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return base.ExecuteSearch(this.IncludeEntity(), BuildWhere(parameterList), orderBy);

        }

        public override Expression<Func<Departamento, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            // Starts as match-all, so without "paisId" every department is returned; with paisId 3
            // the filter becomes PaisId == 3.
            Expression<Func<Departamento, bool>> whereQuery = PredicateBuilder.True<Departamento>();
            if (parameterList.ContainsKey("paisId"))
            {
                // Converted into a local first so the expression captures a plain int value.
                var int_paisId = Convert.ToInt32(parameterList["paisId"]);
                whereQuery = PredicateBuilder.And(whereQuery, x => x.PaisId == int_paisId);
            }


            return whereQuery;
        }

    }
}
