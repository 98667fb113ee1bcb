/*
 * Reads EstadoOperacion rows, either through the base search pipeline or by code and name.
 * BuildWhere returns an always-true filter whatever the dictionary holds, and IncludeEntity names
 * no navigations. As a result, SearchFor hands ExecuteSearch every row, to be ordered by orderBy
 * there.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class EstadoOperacionRepository : RepositoryBase<EstadoOperacion>, IEstadoOperacionRepository
    {
        public EstadoOperacionRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        public override Expression<Func<EstadoOperacion, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<EstadoOperacion, bool>> predicate = PredicateBuilder.True<EstadoOperacion>();

            return predicate;
        }

        public override List<EstadoOperacion> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return this.ExecuteSearch(this.IncludeEntity(), this.BuildWhere(parameterList), orderBy);
        }


        /// <summary>
        /// First throws when no row has this Codigo; GetEstadoOperacion returns null in that case
        /// instead.
        /// </summary>
        public EstadoOperacion EstadoOperacion(string codigo)
        {
            return _applicationDbContext.EstadoOperacion.Where(x => x.Codigo == codigo).First();
        }

        public EstadoOperacion GetEstadoOperacion(Dictionary<string, object> parameters)
        {
            // Both keys are optional and combine with AND; with neither key, the first row the
            // database returns is taken.
            var predicate = PredicateBuilder.True<EstadoOperacion>();
            if (parameters.ContainsKey("codigo"))
            {
                // ToString is called on the value directly, so a key mapped to null throws.
                var codigo = parameters["codigo"].ToString();
                predicate = predicate.And(x => x.Codigo == codigo);
            }
            if (parameters.ContainsKey("nombre"))
            {
                var nombre = parameters["nombre"].ToString();
                predicate = predicate.And(x => x.Nombre == nombre);
            }

            return _applicationDbContext.EstadoOperacion.Where(predicate).FirstOrDefault();
        }



    }
}
