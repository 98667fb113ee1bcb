using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;

namespace belriVex.Repositories
{
    /// <summary>
    /// Featured products of each warehouse for the online store.
    /// </summary>
    public class TopProductoRepository : RepositoryBase<TopProducto>, ITopProductoRepository
    {
        public TopProductoRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// With warehouse and product; "almacenId" and "estado" filter exactly.
        /// </summary>
        public IEnumerable<TopProducto> ListarTopProducto(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<TopProducto>();
            if (parameters.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == almacenId);
            }
            if (parameters.ContainsKey("estado"))
            {
                string estado = Convert.ToString(parameters["estado"]);
                predicate = predicate.And(x => x.Estado == estado);
            }
            return _DbSet.Include(x => x.Almacen).Include(x => x.BienServicio).Where(predicate).ToList();
        }

        /// <summary>
        /// A new featured product starts active.
        /// </summary>
        public void InsertTopProducto(TopProducto topProducto)
        {
            try
            {
                topProducto.Estado = EstadoConstante.ACTIVO;
                _DbSet.Add(topProducto);
                _applicationDbContext.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                throw new Exception(GetEntityValidationErrorMessage(ex));
            }
        }

        /// <summary>
        /// A logical delete: the stored row takes the state the caller set (INACTIVO), or
        /// INACTIVO when none is given.
        /// </summary>
        public void DeleteTopProducto(TopProducto topProducto)
        {
            var actual = _DbSet.Single(x => x.TopProductoId == topProducto.TopProductoId);
            actual.Estado = topProducto.Estado ?? EstadoConstante.INACTIVO;
            _applicationDbContext.SaveChanges();
        }
    }
}
