/*
 * Filters roles for listings. BuildWhere turns a key dictionary into a predicate, and ListarRol
 * runs that predicate against _DbSet and sorts the result by name.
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
    public class RolRepository : RepositoryBase<Rol>, IRolRepository
    {
        public RolRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// "estado" matches exactly; "codigo" and "nombre" match substrings.
        /// </summary>
        public override Expression<Func<Rol, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            // With no recognised keys the predicate stays always-true and every role is returned.
            var predicate = PredicateBuilder.True<Rol>();
            if (parameterList.ContainsKey("estado"))
            {
                string estado = Convert.ToString(parameterList["estado"]);
                // This is an exact comparison, so the estado value must match the stored value as
                // sent; codigo and nombre below are substring matches.
                predicate = predicate.And(x => x.Estado == estado);
            }
            if (parameterList.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameterList["codigo"]);
                predicate = predicate.And(x => x.Codigo.Contains(codigo));
            }
            if (parameterList.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameterList["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(nombre));
            }
            return predicate;
        }

        public List<Rol> ListarRol(Dictionary<string, object> parameters)
        {
            // Because BuildWhere is an override, the same conditions shape this list, which is
            // ordered by Nombre and materialised with ToList.
            return _DbSet.Where(BuildWhere(parameters)).OrderBy(x => x.Nombre).ToList();
        }
    }
}
