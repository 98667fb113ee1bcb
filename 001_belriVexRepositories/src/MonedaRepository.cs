/*
 * Finds Moneda rows by code, id or name. BuildWhere feeds SearchFor and the inherited
 * ExecuteSearch with substring filters, while GetMoneda and ListarMoneda query the context
 * directly with exact-match filters, so the same codigo value can match more rows in a search than
 * in a report. Each filter method starts from PredicateBuilder.True and ANDs one condition per
 * recognised key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class MonedaRepository : RepositoryBase<Moneda>, IMonedaRepository
    {
        public MonedaRepository(ApplicationDbContext applicationContext)
        : base(applicationContext)
        {
        }

        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        /// <summary>
        /// codigo and nombre are substring tests, so codigo "AB" matches the codes "AB" and "ABC".
        /// </summary>
        public override Expression<Func<Moneda, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<Moneda, bool>> andCondition = PredicateBuilder.True<Moneda>();

            if (parameterList.ContainsKey("codigo"))
            {
                String codigo = Convert.ToString(parameterList["codigo"]);
                andCondition = PredicateBuilder.And(andCondition, x => x.Codigo.Contains(codigo));
            }

            if (parameterList.ContainsKey("nombre"))
            {
                String nombre = Convert.ToString(parameterList["nombre"]);
                andCondition = PredicateBuilder.And(andCondition, x => x.Nombre.Contains(nombre));
            }

            return andCondition;
        }



        public override List<Moneda> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        /// <summary>
        /// Both keys use exact equality, and when both are present they must match the same row.
        /// monedaId goes through Convert.ToInt32, so a non-numeric value throws FormatException.
        /// Returns the first match, or null when there is none.
        /// </summary>
        public Moneda GetMoneda(Dictionary<string, object> parameters)
        {
            var expression = PredicateBuilder.True<Moneda>();

            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                expression = PredicateBuilder.And(expression, x => x.Codigo == codigo);


            }

            if (parameters.ContainsKey("monedaId"))
            {
                var monedaId = Convert.ToInt32(parameters["monedaId"]);
                expression = PredicateBuilder.And(expression, x => x.MonedaId == monedaId);
            }
            return _applicationDbContext.Moneda.Where(expression).FirstOrDefault();
        }

        #region reports

        /// <summary>
        /// Uses exact matches only, unlike BuildWhere: codigo "AB" returns the row coded "AB" but
        /// not the one coded "ABC".
        /// </summary>
        public IEnumerable<Moneda> ListarMoneda(Dictionary<string, object> parameters)
        {
            var expression = PredicateBuilder.True<Moneda>();


            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                expression = PredicateBuilder.And(expression, x => x.Codigo == codigo);

            }
            if (parameters.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameters["nombre"]);
                expression = PredicateBuilder.And(expression, x => x.Nombre == nombre);
            }


            return _applicationDbContext.Moneda.Where(expression).ToList();
        }
        #endregion
        /// <summary>
        /// Exact match on Codigo; returns the first row found, or null when no row has that code.
        /// </summary>
        public Moneda GetMoneda(string codigo)
        {
            var expression = PredicateBuilder.True<Moneda>();

             return _applicationDbContext.Moneda.Where(x => x.Codigo == codigo).FirstOrDefault();
        }
    }

}
