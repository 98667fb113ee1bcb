/*
 * Queries RolMenu links between roles and menus through the Entity Framework context, building
 * filters from an optional dictionary of role id, menu id and a list of role codes. Each key
 * present adds one condition joined with And, so supplying several keys narrows the result.
 * SearchFor runs the base search with that filter, while ListarRolMenu builds its own filter and
 * eagerly loads Rol and Menu.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class RolMenuRepository : RepositoryBase<RolMenu>, IRolMenuRepository
    {
       
        public RolMenuRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }
        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        public override Expression<Func<RolMenu, bool>> BuildWhere(Dictionary<string, object> parameters)
        {
            Expression<Func<RolMenu, bool>> filter = PredicateBuilder.True<RolMenu>();
            // Each value is copied into a local before the lambda captures it, so the expression
            // holds that value as a query parameter.
            if (parameters.ContainsKey("rolId"))
            {
                int v_rolId = Convert.ToInt32(parameters["rolId"]);
                filter = filter.And(x => x.RolId == v_rolId);
            }
            if (parameters.ContainsKey("menuId"))
            {
                int v_menuId = Convert.ToInt32(parameters["menuId"]);
                filter = filter.And(x => x.MenuId == v_menuId);
            }
            if (parameters.ContainsKey("rolList"))
            {
                // The rolList value must be a List<string>, or the cast throws
                // InvalidCastException. Contains over it becomes an IN test on the role's Codigo.
                var rolList = (List<string>)parameters["rolList"];

                filter = filter.And(x => rolList.Contains(x.Rol.Codigo));
            }
            return filter;
        }

        public override List<RolMenu> SearchFor(Dictionary<string, object> parameters, int pageCount, string orderBy)
        {
            return (ExecuteSearch(IncludeEntity(), BuildWhere(parameters), orderBy));
        }

        public override RolMenu GetById(int id)
        {
            // Loads Rol and Menu with the row. First throws InvalidOperationException when no
            // RolMenu has this id.
            return _applicationDbContext.RolMenu.Include(a => a.Rol).Include(a => a.Menu).Where(x => x.RolMenuId == id).First();
        }

        public IEnumerable<RolMenu> ListarRolMenu(Dictionary<string, object> parameters) {
            Expression<Func<RolMenu, bool>> filtro = PredicateBuilder.True<RolMenu>();

            if (parameters.ContainsKey("rolId"))
            {
                int rolId = Convert.ToInt32(parameters["rolId"]);
                filtro = filtro.And(x => x.RolId == rolId);
            }

            if (parameters.ContainsKey("rolList"))
            {
                var rolList = (List<string>)parameters["rolList"];

                filtro = filtro.And(x => rolList.Contains(x.Rol.Codigo));
            }
            return (_applicationDbContext.RolMenu.Include(x => x.Menu).Include(x=> x.Rol).Where(filtro).ToList());
        }
    }
}
