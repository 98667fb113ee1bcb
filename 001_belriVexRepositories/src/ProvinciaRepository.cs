/*
 * Supplies the inherited search in RepositoryBase with Provincia filtering: BuildWhere narrows to
 * one DepartamentoId when that key is given, and no related entities are eager-loaded.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class ProvinciaRepository : RepositoryBase<Provincia>, IProvinciaRepository
    {
        public ProvinciaRepository(ApplicationDbContext ApplicationDbContext)
             : base(ApplicationDbContext)
        {

        }

        public override string[] IncludeEntity()
        {
            return new String[]
            {

            };
        }


        public override Expression<Func<Provincia, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<Provincia, bool>> where = PredicateBuilder.True<Provincia>();
            if (parameterList.ContainsKey("departamentoId"))
            {
                // Convert.ToInt32 turns null into 0 and throws FormatException on non-numeric
                // text.
                int Id = Convert.ToInt32(parameterList["departamentoId"]);
                where = where.And(x => x.DepartamentoId == Id);
            }
            return where;
        }

        public override List<Provincia> SearchFor(Dictionary<String, Object> parameterList, int pageCount, string orderBy)
        {
            // Calls the ExecuteSearch overload that takes no page count, so pageCount has no
            // effect here.
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
    }
}
