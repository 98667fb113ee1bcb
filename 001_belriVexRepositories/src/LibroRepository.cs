/*
 * Lists every Libro row with its PlanContable loaded. ListarLibro ignores its parameters
 * dictionary, so no filtering happens here.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Linq;
using System.Data.Entity;

namespace belriVex.Repositories
{
    public class LibroRepository : RepositoryBase<Libro>, ILibroRepository
    {
        public LibroRepository(ApplicationDbContext applicationContext)
           : base(applicationContext)
        {
        }

        /// <summary>
        /// ToList runs the query at once.
        /// </summary>
        public IEnumerable<Libro> ListarLibro(Dictionary<string, object> parameters)
        {
            return _applicationDbContext.Libro.Include(x=> x.PlanContable).ToList();            
        }
    }
}
