/*
 * Reads and edits CampanaSlide rows. Two listing methods return slides. ListarSlideAsync narrows
 * the result to one campaign when a campanaId parameter is present. Update runs inside an explicit
 * transaction that is rolled back and rethrown on failure. It copies the text fields onto the
 * tracked row and keeps the stored image paths when the incoming ones are empty.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
namespace belriVex.Repositories
{
    public class CampanaSlideRepository : RepositoryBase<CampanaSlide>, ICampanaSlideRepository
    {
        public CampanaSlideRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext) { }
        public async Task<IEnumerable<CampanaSlide>> ListarCampanaSlide(Dictionary<String, Object> parameters)
        {
            // Returns every slide with no filtering applied.
            return await _applicationDbContext.CampanaSlide.ToListAsync();
        }
        public async Task<IEnumerable<CampanaSlide>> ListarSlideAsync(Dictionary<String, Object> parameters)
        {
            var predicate = PredicateBuilder.True<CampanaSlide>();
            if (parameters.ContainsKey("campanaId"))
            {
                // Convert.ToInt32 throws FormatException for a non-numeric string such as "abc",
                // and it does so before any query runs.
                var campanaId = Convert.ToInt32(parameters["campanaId"]);
                predicate = predicate.And(a => a.CampanaId == campanaId);
            }

            return await _applicationDbContext.CampanaSlide.Where(predicate).ToListAsync();
        }
        public override void Update(CampanaSlide entity)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Loads the tracked slide by CampanaSlideId inside the transaction. When no
                    // slide matches, nothing is written.
                    _applicationDbContext.CampanaSlide.Where(x => x.CampanaSlideId == entity.CampanaSlideId)
                    .ToList()
                    .ForEach(c =>
                    {
                        c.Titulo = entity.Titulo;
                        c.SubTitulo = entity.SubTitulo;
                        c.TextoAdicional = entity.TextoAdicional;
                        c.Descripcion = entity.Descripcion;
                        // An empty string means no new image was supplied, so the stored path is
                        // kept. For example, an ImagenMin of "" leaves the current value and
                        // "b.png" replaces it. A null value is not equal to String.Empty, so it is
                        // written through as null.
                        c.ImagenMin = entity.ImagenMin == String.Empty ? c.ImagenMin : entity.ImagenMin;
                        c.ImagenMax = entity.ImagenMax == String.Empty ? c.ImagenMax : entity.ImagenMax;
                    });
                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }
        }
    }
}
