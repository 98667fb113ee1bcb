/*
 * Persists changes to Campana rows and lists them through the _applicationDbContext supplied by
 * the base repository. GenerarBaja and Update follow one pattern. Each opens a database
 * transaction, loads the rows whose CampanaId matches the incoming entity, copies a fixed set of
 * fields onto those tracked rows, saves and commits. Any exception rolls the transaction back and
 * is rethrown to the caller. ListarCampana builds an optional filter from a parameter dictionary
 * and returns the matching rows newest first.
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
    public class CampanaRepository : RepositoryBase<Campana>, ICampanaRepository
    {
        public CampanaRepository(ApplicationDbContext applicationDbContext)
         : base(applicationDbContext) { }

        /// <summary>
        /// Copies only EstadoBaja from the incoming entity, and every other stored field keeps its
        /// value. The caller's own object is returned rather than the reloaded row, so it reflects
        /// what was passed in.
        /// </summary>
        public Campana GenerarBaja(Campana entity)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // ToList loads the matching rows so the context tracks them before the loop
                    // edits them. If no row matches, nothing is changed, SaveChanges writes
                    // nothing and the commit still runs.
                    _applicationDbContext.Campana.Where(x => x.CampanaId == entity.CampanaId)
                                    .ToList().ForEach(c =>
                                    {
                                        c.EstadoBaja = entity.EstadoBaja;
                                    });
                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                    return entity;
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }
        }

        public async Task<IEnumerable<Campana>> ListarCampana(Dictionary<String, Object> parameters)
        {
            var predicate = PredicateBuilder.True<Campana>();
            // Only the estadoBaja key is read, and any other key in the dictionary is ignored.
            if (parameters.ContainsKey("estadoBaja"))
            {
                var estadoBaja = Convert.ToString(parameters["estadoBaja"]);
                predicate = predicate.And(x => x.EstadoBaja == estadoBaja);
            }

            // Sorted by FechaCreacion descending, so the most recently created campaign comes
            // first.
            return await _applicationDbContext.Campana.Where(predicate).OrderByDescending(a => a.FechaCreacion).ToListAsync();
        }

        /// <summary>
        /// Replaces the base update so that only Nombre, Descripcion, FechaInicio and FechaFinal
        /// are written. EstadoBaja and the other columns keep their stored values.
        /// </summary>
        public override void Update(Campana entity)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Campana.Where(x => x.CampanaId == entity.CampanaId)
                                    .ToList().ForEach(c =>
                                    {
                                        c.Nombre = entity.Nombre;
                                        c.Descripcion = entity.Descripcion;
                                        c.FechaInicio = entity.FechaInicio;
                                        c.FechaFinal = entity.FechaFinal;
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
