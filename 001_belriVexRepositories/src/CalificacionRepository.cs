/*
 * Returns every rating row through the repository base's Entity Framework context.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class CalificacionRepository : RepositoryBase<Calificacion>, ICalificacionRepository
    {
        public CalificacionRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }


        public IEnumerable<Calificacion> ListarCalificacion()
        {
            // The always-true predicate adds no filter, so the query returns the whole table, or
            // an empty list when the table has no rows.
            Expression<Func<Calificacion, bool>> searchExpression = PredicateBuilder.True<Calificacion>();
           
            return _applicationDbContext.Calificacion.Where(searchExpression).ToList();
        }

    }
}
