/*
 * Finds and lists units of measure through one BuildWhere override. The single-code lookup, the
 * dictionary lookup and the sorted list all reuse the same predicate, so a filter rule changed
 * there changes all three.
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
    public class UnidadMedidaRepository : RepositoryBase<UnidadMedida>, IUnidadMedidaRepository
    {
        public UnidadMedidaRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// "codigo" and "abreviatura" match exactly (trimmed), "nombre" as a substring.
        /// </summary>
        public override Expression<Func<UnidadMedida, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<UnidadMedida>();
            if (parameterList.ContainsKey("codigo"))
            {
                // Trim means " KG " from a form matches a stored "KG"; the nombre value below is
                // not trimmed.
                string codigo = Convert.ToString(parameterList["codigo"]).Trim();
                predicate = predicate.And(x => x.Codigo == codigo);
            }
            if (parameterList.ContainsKey("abreviatura"))
            {
                string abreviatura = Convert.ToString(parameterList["abreviatura"]).Trim();
                predicate = predicate.And(x => x.Abreaviatura == abreviatura);
            }
            if (parameterList.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameterList["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(nombre));
            }
            return predicate;
        }

        public UnidadMedida FindUnidadMedida(string codigo)
        {
            // Wraps the code in a dictionary so it goes through BuildWhere and gets the same
            // trimmed exact match.
            return FindUnidadMedida(new Dictionary<string, object> { { "codigo", codigo } });
        }

        public UnidadMedida FindUnidadMedida(Dictionary<string, object> parameters)
        {
            // FirstOrDefault runs with no ordering. It returns null when nothing matches, and an
            // unspecified one of the matches when more than one unit qualifies.
            return _DbSet.Where(BuildWhere(parameters)).FirstOrDefault();
        }

        public IEnumerable<UnidadMedida> ListarUnidadMedida(Dictionary<string, object> parameters)
        {
            // Uses the same filters as the lookups, but returns every match, ordered by Nombre.
            return _DbSet.Where(BuildWhere(parameters)).OrderBy(x => x.Nombre).ToList();
        }
    }
}
