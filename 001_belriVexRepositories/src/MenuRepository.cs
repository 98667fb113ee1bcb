/*
 * Reads and writes Menus rows. BuildWhere turns a dictionary into an AND-combined predicate on id
 * and state. SearchFor passes that predicate, the "Modulo" include name and the page size to the
 * inherited ExecuteSearch. ListarMenu builds its own filter for reports and queries the context
 * directly. CreateMenu and EditMenu each run inside their own transaction on the inherited
 * context.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;

namespace belriVex.Repositories
{
    public class MenuRepository : RepositoryBase<Menus>, IMenuRepository
    {
        public MenuRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {
        }

        public override string[] IncludeEntity()
        {
            return new string[] { "Modulo" };
        }

        /// <summary>
        /// menuId goes through Convert.ToInt32, so a non-numeric string throws FormatException.
        /// estado is an exact match, not a substring match. Example: {menuId:"5", estado:"A"} keeps
        /// only the menu with id 5 and Estado "A".
        /// </summary>
        public override System.Linq.Expressions.Expression<Func<Menus, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            System.Linq.Expressions.Expression<Func<Menus, bool>> andCondition = PredicateBuilder.True<Menus>();

            if (parameterList.ContainsKey("menuId"))
            {
                int menuId = Convert.ToInt32(parameterList["menuId"]);
                andCondition = PredicateBuilder.And(andCondition, x => x.MenuId == menuId);
            }

            if (parameterList.ContainsKey("estado"))
            {
                string estado = Convert.ToString(parameterList["estado"]);
                andCondition = PredicateBuilder.And(andCondition, p => p.Estado == estado);
            }

            return andCondition;
        }

        public override List<belriVex.Domain.Menus> SearchFor(Dictionary<string, object> parameterList, int pageSize, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), pageSize, orderBy);
        }

        #region reports

        /// <summary>
        /// Area and Nombre are substring matches and Estado is an exact match; every key that is
        /// given must hold. Results come back with the highest MenuId first.
        /// </summary>
        public IEnumerable<Menus> ListarMenu(Dictionary<string, object> parameters)
        {
            var expression = PredicateBuilder.True<Menus>();

            if (parameters.ContainsKey("area"))
            {
                var area = Convert.ToString(parameters["area"]);
                expression = PredicateBuilder.And(expression, x => x.Area.Contains(area));
            }

            if (parameters.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameters["nombre"]);
                expression = PredicateBuilder.And(expression, x => x.Nombre.Contains(nombre));
            }

            if (parameters.ContainsKey("estado"))
            {
                var estado = Convert.ToString(parameters["estado"]);
                expression = PredicateBuilder.And(expression, x => x.Estado == estado);
            }

            return _applicationDbContext.Menu.Where(expression).OrderByDescending(x => x.MenuId).ToList();
        }

        #endregion


        /// <summary>
        /// Only entity validation failures are caught here. The transaction is rolled back and a
        /// plain Exception is thrown whose Message carries the text from
        /// GetEntityValidationErrorMessage. Any other exception leaves the using block, which
        /// disposes the uncommitted transaction.
        /// </summary>
        public void CreateMenu(Menus menu)
        {
            using (var contextTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Menu.Add(menu);
                    _applicationDbContext.SaveChanges();
                    contextTransaction.Commit();
                }
                catch (DbEntityValidationException e)
                {
                    contextTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(e));
                }
            }
        }

        /// <summary>
        /// Copies Nombre, Area, Url, Orden and Estado onto the tracked row with the same MenuId;
        /// other columns keep their stored values. If no row matches, nothing is saved, yet the
        /// transaction still commits. Any exception rolls back and is rethrown.
        /// </summary>
        public void EditMenu(Menus menu)
        {
            using (var contextTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Menu.Where(x => x.MenuId == menu.MenuId).ToList().ForEach(d =>
                    {
                        d.Nombre = menu.Nombre;
                        d.Area = menu.Area;
                        d.Url = menu.Url;
                        d.Orden = menu.Orden;
                        d.Estado = menu.Estado;
                    });
                    _applicationDbContext.SaveChanges();
                    contextTransaction.Commit();
                }
                catch (Exception ex)
                {
                    contextTransaction.Rollback();
                    throw ex;
                }
            }
        }

    }
}
