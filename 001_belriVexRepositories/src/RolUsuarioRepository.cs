/*
 * Handles the user-role link table. IncludeEntity names the navigation paths to load, and
 * BuildWhere turns estado, usuarioId and rolId into a predicate. ListarRolUsuario hands both to
 * the base ExecuteSearch, and Insert fills in a missing state before delegating to the base
 * insert.
 */
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    /// <summary>
    /// Links between users and roles (UsuarioRol).
    /// </summary>
    public class RolUsuarioRepository : RepositoryBase<UsuarioRol>, IRolUsuarioRepository
    {
        public RolUsuarioRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// The listing shows the user's name and person and the role's code and name.
        /// </summary>
        public override string[] IncludeEntity()
        {
            // The dotted path "Usuario.Personal" loads the user and, through it, its Personal
            // record; "Rol" loads the linked role.
            return new string[] { "Usuario.Personal", "Rol" };
        }

        public override Expression<Func<UsuarioRol, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<UsuarioRol>();
            if (parameterList.ContainsKey("estado"))
            {
                string estado = Convert.ToString(parameterList["estado"]);
                predicate = predicate.And(x => x.Estado == estado);
            }
            if (parameterList.ContainsKey("usuarioId"))
            {
                // Convert.ToInt32 accepts an int or a numeric string such as "7"; a non-numeric
                // string throws FormatException before any query runs.
                int usuarioId = Convert.ToInt32(parameterList["usuarioId"]);
                predicate = predicate.And(x => x.UsuarioId == usuarioId);
            }
            if (parameterList.ContainsKey("rolId"))
            {
                int rolId = Convert.ToInt32(parameterList["rolId"]);
                predicate = predicate.And(x => x.RolId == rolId);
            }
            return predicate;
        }

        public List<UsuarioRol> ListarRolUsuario(Dictionary<string, object> parameters)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameters), "UsuarioId");
        }

        /// <summary>
        /// The form sends no state, so a new link starts active.
        /// </summary>
        public override void Insert(UsuarioRol entity)
        {
            // Only null is replaced. An explicit state, even an empty string, is kept as sent.
            entity.Estado = entity.Estado ?? EstadoConstante.ACTIVO;
            base.Insert(entity);
        }
    }
}
