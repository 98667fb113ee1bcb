/*
 * Serves Impuesto rows. The generic search hooks load no related entities and apply no filter, and
 * two lookups each return a single tax, one by a dictionary of code or id and one by code alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class ImpuestoRepository : RepositoryBase<Impuesto>, IImpuestoRepository
    {

        public ImpuestoRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {

        }

        /// <summary>
        /// No navigation properties are eager-loaded for tax searches.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[]
            {

            };
        }

        /// <summary>
        /// Returns an always-true predicate, so every key in parameterList is ignored.
        /// </summary>
        public override Expression<Func<Impuesto, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<Impuesto, bool>> criteria = PredicateBuilder.True<Impuesto>();

            return criteria;
        }

        /// <summary>
        /// pageCount is not passed on. Only the unfiltered criteria and the orderBy string reach
        /// ExecuteSearch.
        /// </summary>
        public override List<Impuesto> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        /// <summary>
        /// codigo and impuestoId are both optional, and both must match when both are given. With
        /// neither key, the first row the database returns is used. Returns null when nothing
        /// matches.
        /// </summary>
        public Impuesto GetImpuesto(Dictionary<string, object> parameters)
        {
            Expression<Func<Impuesto, bool>> criteria = PredicateBuilder.True<Impuesto>();

            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                criteria = PredicateBuilder.And(criteria, x => x.Codigo == codigo);
            }

            if (parameters.ContainsKey("impuestoId"))
            {
                var impuestoId = Convert.ToInt32(parameters["impuestoId"]);
                criteria = PredicateBuilder.And(criteria, x => x.ImpuestoId == impuestoId);
            }            

            return _applicationDbContext.Impuesto.Where(criteria).FirstOrDefault(); ;
        }

        /// <summary>
        /// Matches codigo exactly and returns null when no tax has that code.
        /// </summary>
        public Impuesto GetImpuesto(string codigo)
        {
            Expression<Func<Impuesto, bool>> criteria = PredicateBuilder.True<Impuesto>();

           
                criteria = PredicateBuilder.And(criteria, x => x.Codigo == codigo);
            
            return _applicationDbContext.Impuesto.Where(criteria).FirstOrDefault(); ;
        }
    }
}
