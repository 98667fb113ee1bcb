/*
 * Repository for Operacion that names no navigation properties to eager-load and offers a name
 * search. The search builds a PredicateBuilder predicate from optional dictionary keys and runs it
 * on the context's Operacion set.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using Z.EntityFramework.Plus;

namespace belriVex.Repositories
{
    public class OperacionRepository : RepositoryBase<Operacion>, IOperacionRepository
    {
        public OperacionRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }
        /// <summary>
        /// Returns an empty array, so this repository asks for no related entities to be loaded.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        public List<Operacion> ListarOperacion(Dictionary<string, object> parameters)
        {
            Expression<Func<Operacion, bool>> query = PredicateBuilder.True<Operacion>();
            // The parameters dictionary must not be null, because ContainsKey is called on it.
            // Without a "nombre" key no filter is added.
            if (parameters.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameters["nombre"]);
                // Contains gives a substring match: {"nombre": "Pago"} keeps operations whose
                // Nombre includes "Pago" anywhere.
                query = PredicateBuilder.And<Operacion>(query, x => x.Nombre.Contains(nombre));
            }
            return _applicationDbContext.Operacion.Where(query).ToList();
        }
    }
}
