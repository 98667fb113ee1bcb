/*
 * Repository for Perfil that relies on the base class for searching and names no related entities
 * to include. It adds ListarPerfil, which filters by a substring of Nombre and returns the matches
 * as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Domain;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class PerfilRepository : RepositoryBase<Perfil>, IPerfilRepository
    {
        public PerfilRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        public List<Perfil> ListarPerfil(Dictionary<string, object> parameters)
        {
            Expression<Func<Perfil, bool>>  query = PredicateBuilder.True<Perfil>();
            // Only "nombre" is read, and without it every Perfil row is returned.
            if (parameters.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameters["nombre"]);
                query = query.And(x => x.Nombre.Contains (nombre));
            }
            return _applicationDbContext.Perfil.Where(query).ToList();
        }
    }
}
