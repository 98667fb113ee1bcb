/*
 * Stores and queries BienImagen rows for a BienServicio through the inherited
 * _applicationDbContext. The RepositoryBase overrides feed the generic ExecuteSearch, while
 * ListarBienImagen filters directly by item and Estado. Each write runs in its own database
 * transaction: a batch insert, a switch of which image is Principal, and marking an image with
 * Estado "I" instead of deleting it. Entity validation failures are rolled back and rethrown as a
 * plain Exception that carries the message from GetEntityValidationErrorMessage.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class BienImagenRepository : RepositoryBase<BienImagen>, IBienImagenRepository
    {
        public BienImagenRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        public override string[] IncludeEntity()
        {
            return new string[] {};
        }

        public override Expression<Func<BienImagen, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var result = PredicateBuilder.True<BienImagen>();

            if (parameterList.ContainsKey("nombre")) { }

            return result;
        }

        /// <summary>
        /// Hands the empty include list and the predicate from BuildWhere to ExecuteSearch,
        /// together with orderBy.
        /// </summary>
        public override List<BienImagen> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return base.ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        /// <summary>
        /// Loads no navigation properties and applies no row limit, so with neither key present
        /// every image is returned.
        /// </summary>
        public IEnumerable<BienImagen> ListarBienImagen(Dictionary<string, object> parameters)
        {
            var query = PredicateBuilder.True<BienImagen>();
            if (parameters.ContainsKey("bienServicioId"))
            {
                var bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                query = query.And(x => x.BienServicioId == bienServicioId);
            }
            if (parameters.ContainsKey("estado"))
            {
                var estado = Convert.ToString(parameters["estado"]);
                query = query.And(x => x.Estado == estado);
            }


            var imagenes = _applicationDbContext.BienImagen.Where(query).ToList();

            return imagenes;
        }

        /// <summary>
        /// All images are added and saved in one SaveChanges call, so the batch is inserted
        /// together or, on a validation error, not at all.
        /// </summary>
        public BienImagen CreateBienImagen(List<BienImagen> bienImagens)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.BienImagen.AddRange(bienImagens);
                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(dbEx));
                }
            }
            return null;
        }


        /// <summary>
        /// Only BienImageId is read from the argument, and the stored row supplies the
        /// BienServicioId. Every image of that item is cleared first and then the chosen one is
        /// set, which leaves exactly one Principal image for the item once committed. For example,
        /// with three images where the second is chosen, the flags become false, true, false. A
        /// missing id makes First throw, and that exception leaves the using block, which disposes
        /// the uncommitted transaction.
        /// </summary>
        public void UpdatePicture(BienImagen bienImages)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var imagen = _applicationDbContext.BienImagen.Where(x => x.BienImageId == bienImages.BienImageId).First();

                    _applicationDbContext.BienImagen.Where(x => x.BienServicioId == imagen.BienServicioId).ToList()
                        .ForEach(x => x.Principal = false);
                    _applicationDbContext.SaveChanges();

                    _applicationDbContext.BienImagen.Where(x => x.BienImageId == imagen.BienImageId).ToList()
                      .ForEach(x => x.Principal = true);
                    _applicationDbContext.SaveChanges();

                    transaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(dbEx));
                }
            }

        }

        /// <summary>
        /// The row is kept and only its Estado changes, so callers that filter ListarBienImagen by
        /// another estado no longer see it. An unknown id updates nothing and still commits.
        /// </summary>
        public void EliminarImagen(BienImagen bienImages)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.BienImagen.Where(x => x.BienImageId == bienImages.BienImageId).ToList()
                        .ForEach(x => x.Estado = "I");
                    _applicationDbContext.SaveChanges();

                    transaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(dbEx));
                }
            }

        }

        /// <summary>
        /// Wraps the single image in a list for the batch overload and returns the same instance
        /// that was added and saved.
        /// </summary>
        public BienImagen CreateBienImagen(BienImagen bienImagen)
        {
            CreateBienImagen(new List<BienImagen> { bienImagen });
            return bienImagen;
        }
    }
}
