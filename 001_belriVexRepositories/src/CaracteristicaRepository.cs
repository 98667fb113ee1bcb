/*
 * Reads and edits Caracteristica rows together with their related Atributo. Listing can narrow the
 * rows to one BienServicioId, and the lookup by id also loads the Atributo. Update copies the
 * editable columns, including the links CaracteristicaPadreId and AtributoId. It runs inside an
 * explicit transaction that is rolled back and rethrown on failure.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Runtime.Remoting.Messaging;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Collections.Generic;
using Z.EntityFramework.Plus;

namespace belriVex.Repositories
{
    public class CaracteristicaRepository : RepositoryBase<Caracteristica>, ICaracteristicaRepository
    {
        public CaracteristicaRepository(ApplicationDbContext applicationContext)
          : base(applicationContext) { }
        public IEnumerable<Caracteristica> ListarCaracteristica(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<Caracteristica>();
            if (parameters.ContainsKey("bienServicioId"))
            {
                // Converted outside the lambda so the expression captures a plain int and no
                // Convert call has to be translated into the query.
                var bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == bienServicioId);
            }
            // Include pulls Atributo in the same query, so each returned item carries it. With no
            // bienServicioId key, every Caracteristica is returned.
            return _applicationDbContext.Caracteristica.Include(x => x.Atributo).Where(predicate).ToList();
        }
        /// <summary>
        /// Overrides the base lookup so that Atributo is included. First throws
        /// InvalidOperationException when no row has the given id, rather than returning null.
        /// </summary>
        public override Caracteristica GetById(int id)
        {
            return _applicationDbContext.Caracteristica
                                       .Include(a=> a.Atributo)
                                       .Where(a => a.CaracteristicaId == id).First();
        }
        public override void Update(Caracteristica entity)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Caracteristica.Where(a => a.CaracteristicaId == entity.CaracteristicaId)
                                                             .ToList()
                                                             .ForEach(d =>
                                                             {
                                                                 // Re-points the parent and the Atributo by key only.
                                                                 // BienServicioId is not copied, so a characteristic
                                                                 // stays with its original good or service.
                                                                 d.CaracteristicaPadreId = entity.CaracteristicaPadreId;
                                                                 d.AtributoId = entity.AtributoId;
                                                                 d.Descripcion = entity.Descripcion;
                                                                 d.Nombre = entity.Nombre;
                                                                 d.Observacion = entity.Observacion;
                                                             });
                    // SaveChanges sends the updates inside the open transaction, and they become
                    // permanent only at Commit. A failure in either step goes to the catch, which
                    // rolls back.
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
