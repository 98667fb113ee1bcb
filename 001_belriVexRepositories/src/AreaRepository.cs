using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    public class AreaRepository : RepositoryBase<Area>, IAreaRepository
    {
        #region [constructor]
        public AreaRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {
        }
        #endregion

        #region [include]
        public override string[] IncludeEntity()
        {
            // An empty array means searches load no related entities.
            return new string[]{
            };
        }
        #endregion [include]

        #region [where]
        /// <summary>
        /// BuildWhere construye el filtro a partir de los parametros recibidos.
        /// </summary>
        /// <param name="parameterList"> Diccionario con los valores para se comparados en el filtros, key del diccionario representa el campo y el value es su valor
        /// el filtro siempre debera agregarse un valor por defecto true para evitar problemas de implementacion
        /// </param>
        public override System.Linq.Expressions.Expression<Func<Area, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            // Ignores every parameter, so SearchFor always returns all areas in the requested
            // order.
            return PredicateBuilder.True<Area>();
        }
        #endregion

        #region [search]
        /// <summary>
        /// pageCount is unused; parameterList has no effect because BuildWhere ignores it.
        /// </summary>
        public override List<Area> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }
        #endregion

    }
}
