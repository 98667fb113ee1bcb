/*
 * Manages raffles (Sorteo): creation, lookup, filtered listing, recording the result, and editing
 * the schedule and cost. Every write runs in an explicit transaction that commits after
 * SaveChanges. On an entity validation failure it rolls back and rethrows a plain Exception
 * carrying the base helper's message. The dictionary-based GetSorteo reuses ListarSorteo, so it
 * shares its filters and newest-first order.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using belriVex.Infra.Factory;
using System.Data.Entity.Validation;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class SorteoRepository : RepositoryBase<Sorteo>, ISorteoRepository
    {
        public SorteoRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public Sorteo CrearSorteo(Sorteo sorteo)
        {
            using (var transaction = this._applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    // SaveChanges fills in the generated SorteoId on the same instance that is
                    // returned.
                    this._applicationDbContext.Sorteo.Add(sorteo);

                    this._applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
            }
            return sorteo;
        }

        public Sorteo GetSorteo(int sorteoId)
        {
            // First throws InvalidOperationException when no raffle has this id, whereas the
            // dictionary overload below returns null instead.
            return this._applicationDbContext.Sorteo
                .Where(x => x.SorteoId == sorteoId)
                .First();
        }

        public IEnumerable<Sorteo> ListarSorteo(Dictionary<string, object> parameters)
        {
            Expression<System.Func<Sorteo, bool>> query = PredicateBuilder.True<Sorteo>();

            if (parameters.ContainsKey("sorteoId"))
            {
                int sorteoId = Convert.ToInt32(parameters["sorteoId"]);
                query = query.And(x => x.SorteoId == sorteoId);
            }

            if (parameters.ContainsKey("descripcion"))
            {
                string descripcion = Convert.ToString(parameters["descripcion"]);
                // This is a substring match on the description, translated to SQL LIKE.
                query = query.And(x => x.Descripcion.Contains(descripcion));
            }

            if (parameters.ContainsKey("fechaInicio"))
            {
                DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                // TruncateTime drops the time of day from the stored value, so a raffle starting
                // at 14:30 matches a parameter holding midnight of that day; a parameter that
                // carries a time of day matches nothing.
                query = query.And(x => DbFunctions.TruncateTime(x.FechaInicio) == fechaInicio);
            }

            if (parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaActual = Convert.ToDateTime(parameters["fechaFinal"]);
                query = query.And(x => DbFunctions.TruncateTime(x.FechaFinal) == fechaActual);
            }

            if (parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaActual = Convert.ToDateTime(parameters["fechaFinal"]);
                query = query.And(x => DbFunctions.TruncateTime(x.FechaFinal) == fechaActual);
            }

            // Ordering before Where still yields the filtered rows newest first by FechaCreacion.
            return this._applicationDbContext.Sorteo.OrderByDescending(x => x.FechaCreacion).Where(query).ToList();
        }

        public Sorteo ResultSorteo(Sorteo sorteo)
        {
            using (var transaction = this._applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Only the winner and status are copied, and the other columns of the stored
                    // raffle stay as they are; an unknown id updates nothing and raises no error.
                    this._applicationDbContext.Sorteo.Where(x => x.SorteoId == sorteo.SorteoId).ToList().ForEach(a =>
                    {                      
                        a.Ganador = sorteo.Ganador;                       
                        a.EstadoSorteo = sorteo.EstadoSorteo;
                    });

                    this._applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
            }
            // The caller's instance is returned as given, not the reloaded row.
            return sorteo;
        }

        public Sorteo UpdateSorteo(Sorteo sorteo)
        {
            using (var transaction = this._applicationDbContext.Database.BeginTransaction())
            {
                try
                {                 

                    // Copies the six editable fields onto the stored row; Ganador, EstadoSorteo
                    // and FechaCreacion are not touched here, so editing cannot overwrite a
                    // recorded result.
                    this._applicationDbContext.Sorteo.Where(x => x.SorteoId == sorteo.SorteoId).ToList().ForEach(a =>
                    {
                        a.Descripcion = sorteo.Descripcion;
                        a.FechaInicio = sorteo.FechaInicio;
                        a.FechaFinal = sorteo.FechaFinal;
                        a.Costo = sorteo.Costo;
                        a.Alternativa = sorteo.Alternativa;
                        a.Opciones = sorteo.Opciones;                    
                    });
                    

                    this._applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
            }
            return sorteo;
        }

        public Sorteo GetSorteo(Dictionary<string, object> parameters)
        {
            // FirstOrDefault returns null when nothing matches, and otherwise the most recently
            // created match.
            return ListarSorteo(parameters).FirstOrDefault();
        }
    }
}
