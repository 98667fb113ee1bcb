/*
 * Lists campaign banners, optionally filtered by campaign, and replaces the base update with one
 * that copies selected fields onto the stored banner inside a transaction.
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
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class CampanaBannerRepository : RepositoryBase<CampanaBanner>, ICampanaBannerRepository
    {
        public CampanaBannerRepository(ApplicationDbContext applicationDbContext):base(applicationDbContext)
        {

        }
        /// <summary>
        /// Without a campanaId key every banner is returned, and Convert.ToInt32 turns a null value
        /// into 0.
        /// </summary>
        public async Task<IEnumerable<CampanaBanner>> ListarBannerAsync(Dictionary<string,object> parameters)
        {
            Expression<Func<CampanaBanner, bool>> searchExpression = PredicateBuilder.True<CampanaBanner>();

            if (parameters.ContainsKey("campanaId"))
            {
                int campanaId = Convert.ToInt32(parameters["campanaId"]);

                searchExpression = searchExpression.And(a => a.CampanaId == campanaId);
            }

         return await _applicationDbContext.CampanaBanner.Where(searchExpression).ToListAsync();

        }
        /// <summary>
        /// Loads the stored banner by id and copies the text fields over it. With no matching id
        /// nothing changes, and the transaction still commits without error.
        /// </summary>
        public override void Update(CampanaBanner entity)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.CampanaBanner.Where(x => x.CampanaBannerId == entity.CampanaBannerId).ToList().ForEach(c => {
                        
                        c.Titulo = entity.Titulo;
                        c.SubTitulo = entity.SubTitulo;
                        c.TextoAdicional = entity.TextoAdicional;
                        c.Descripcion = entity.Descripcion;
                        // An empty image string keeps the stored image, but null is not equal to
                        // string.Empty and therefore overwrites it.
                        c.ImagenMin = entity.ImagenMin == string.Empty ? c.ImagenMin : entity.ImagenMin;
                        c.ImagenMax = entity.ImagenMax == string.Empty ? c.ImagenMax : entity.ImagenMax;
                    });

                    _applicationDbContext.SaveChanges();
                    transaction.Commit();

                }
                catch(Exception e)
                {
                    // Any failure rolls back the transaction and is rethrown to the caller.
                    transaction.Rollback();
                    throw e;
                }
            }
        }
    }
}
