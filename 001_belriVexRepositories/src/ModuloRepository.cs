/*
 * Looks up Modulo rows by id, by name and by image text. The dictionary-based ListarModulo builds
 * an AND predicate from whichever filter keys are present, while the string overloads apply fixed
 * substring conditions. All of these query the inherited DbSet directly rather than using
 * ExecuteSearch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class ModuloRepository : RepositoryBase<Modulo>, IModuloRepository
    {
        public ModuloRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        public IEnumerable<Modulo> GetModulos(Dictionary<string, object> parameters)
        {
            var expresion = PredicateBuilder.True<Modulo>();
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = parameters["codigo"].ToString();
            }

            if (parameters.ContainsKey("estado"))
            {
                var estado = parameters["estado"].ToString();
            }
            return null;
        }

        /// <summary>
        /// Imagen and Nombre are substring matches. A key that is left out adds no condition, and
        /// when both keys are given, both must hold.
        /// </summary>
        public List<Modulo> ListarModulo(Dictionary<string, object> parameters)
        {
            var expression = PredicateBuilder.True<Modulo>();


            if (parameters.ContainsKey("imagen"))
            {
                var imagen = Convert.ToString(parameters["imagen"]);
                expression = PredicateBuilder.And(expression, x => x.Imagen.Contains(imagen));
            }

            if (parameters.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameters["nombre"]);
                expression = PredicateBuilder.And(expression, x => x.Nombre.Contains(nombre));
            }
            return _DbSet.Where(expression).ToList();
        }

        /// <summary>
        /// Find looks up by primary key. It returns an instance the context already tracks without
        /// running a query, and returns null when no row exists.
        /// </summary>
        public Modulo GetModulo(int moduloId)
        {
            return _DbSet.Find(moduloId);
        }

        public IEnumerable<Modulo> ListarModulo(string query)
        {
            return _DbSet.Where(x => x.Nombre.Contains(query)).ToList();
        }

        /// <summary>
        /// query is matched against Imagen and nombre against Nombre, and both must hold. Example:
        /// ("ico", "Ven") keeps modules whose Imagen contains "ico" and whose Nombre contains
        /// "Ven".
        /// </summary>
        public IEnumerable<Modulo> ListarModulo(string query, string nombre)
        {
            return _DbSet.Where(x => x.Imagen.Contains(query) && x.Nombre.Contains(nombre)).ToList();
        }
    }
}
