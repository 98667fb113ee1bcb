/*
 * Looks up price types by exact code, or lists them through ListarTipoPrecio, which builds its own
 * predicate from codigo and nombre.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    /// <summary>
    /// Price types. The base search ignores its parameters: screens pass dictionaries shared with
    /// other lists.
    /// </summary>
    public class TipoPrecioRepository : RepositoryBase<TipoPrecio>, ITipoPrecioRepository
    {
        public TipoPrecioRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        public TipoPrecio GetTipoPrecio(string codigo)
        {
            // Exact match on Codigo; returns null when no price type has that code.
            return _DbSet.Where(x => x.Codigo == codigo).FirstOrDefault();
        }

        public IEnumerable<TipoPrecio> ListarTipoPrecio(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<TipoPrecio>();
            if (parameters.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameters["codigo"]);
                // Unlike nombre, codigo must match exactly here, so "PV" does not find "PVP".
                predicate = predicate.And(x => x.Codigo == codigo);
            }
            if (parameters.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameters["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(nombre));
            }
            // There is no OrderBy, so rows come back in whatever order the database returns them.
            return _DbSet.Where(predicate).ToList();
        }
    }
}
