/*
 * Reads and writes MetodoPago rows and stamps their audit dates. Insert and Update override the
 * base versions to set FechaCreacion and FechaModificacion from the local clock, each inside its
 * own transaction on the inherited context. The read methods query the context directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class MetodoPagoRepository : RepositoryBase<MetodoPago>, IMetodoPagoRepository
    {
        public MetodoPagoRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        #region reports

        /// <summary>
        /// Applies only the starting predicate, since there is no caller input to narrow the list.
        /// </summary>
        public IEnumerable<MetodoPago> ListarMetodoPago()
        {
            var expression = PredicateBuilder.True<MetodoPago>();

            return _applicationDbContext.MetodoPago.Where(expression).ToList();
        }

        #endregion
        
        /// <summary>
        /// Eager-loads TipoMetodo with each payment method so callers can read it after the query
        /// has run.
        /// </summary>
        public IEnumerable<MetodoPago> MetodoPagoByClienteId(int clienteId)
        {
            return _applicationDbContext.MetodoPago
                                        .Include(x => x.TipoMetodo)
                                        .Where(x => x.ClienteId == clienteId)
                                        .ToList();
        }

        /// <summary>
        /// Copies client, method type, name and state onto the tracked row with the same id, and
        /// sets FechaModificacion to now; FechaCreacion is left unchanged. Any exception rolls back
        /// and is rethrown.
        /// </summary>
        public override void Update(MetodoPago metodoPago)
        {
            using (var contextTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    _applicationDbContext.MetodoPago.Where(x => x.MetodoPagoId == metodoPago.MetodoPagoId).ToList().ForEach(d =>
                    {
                        d.ClienteId = metodoPago.ClienteId;
                        d.TipoMetodoId = metodoPago.TipoMetodoId;
                        d.Nombre = metodoPago.Nombre;
                        d.Estado = metodoPago.Estado;
                        d.FechaModificacion = DateTime.Now;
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

        /// <summary>
        /// The two dates come from separate DateTime.Now calls, so they can differ by a few ticks.
        /// On failure the transaction is rolled back and the exception is rethrown.
        /// </summary>
        public override void Insert(MetodoPago metodoPago)
        {
            using (var contextTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    metodoPago.FechaCreacion = DateTime.Now;
                    metodoPago.FechaModificacion = DateTime.Now;
                    _applicationDbContext.MetodoPago.Add(metodoPago);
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
