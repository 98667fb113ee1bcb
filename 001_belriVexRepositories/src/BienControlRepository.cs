/*
 * Reads and writes BienControl rows through the _applicationDbContext inherited from
 * RepositoryBase. ListarProductos and ListarControl build the same kind of filter from an optional
 * key/value dictionary. Both eager-load the related BienServicio, UnidadMedida, Marca,
 * MovimientoAlmacenSaldo and MovimientoAlmacen data and return at most the 500 newest matches by
 * FechaCreacion. The first runs synchronously and also accepts movimientoAlmacenId, while the
 * second awaits its query. CreateControl upserts a batch inside one database transaction: it
 * inserts unknown ids and copies serial, lot and date fields onto existing rows.
 */
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Repositories.Contracts;
using belriVex.Infra.Data;
using System.Data.Entity;

namespace belriVex.Repositories
{
    public class BienControlRepository : RepositoryBase<BienControl>, IBienControlRepository
    {
        public BienControlRepository(ApplicationDbContext ApplicationDbContext) : base(ApplicationDbContext)
        {

        }
        /// <summary>
        /// Each dictionary key that is present adds one AND condition, and missing keys leave the
        /// predicate matching every row. Values go through Convert, so a key holding a non-numeric
        /// string throws before any query runs, while a key holding null converts to 0 and filters
        /// on id 0.
        /// </summary>
        public IEnumerable<BienControl> ListarProductos(Dictionary<string, object> parameters)
        {
            var query = PredicateBuilder.True<BienControl>();
            if (parameters.ContainsKey("bienServicioId"))
            {
                var bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                query = query.And(x => x.BienServicioId == bienServicioId);
            }
            if (parameters.ContainsKey("movimientoAlmacenId"))
            {
                int movimientoAlmacenId = Convert.ToInt32(parameters["movimientoAlmacenId"]);
                query = query.And(x => x.MovimientoAlmacenId == movimientoAlmacenId);
            }
            if (parameters.ContainsKey("descripcion"))
            {
                var descripcion = Convert.ToString(parameters["descripcion"]);
                query = query.And(x => x.BienServicio.Descripcion.Contains(descripcion));
            }
            // TruncateTime drops the time part of FechaCreacion in the database, so a row created
            // at 18:30 on the final day still passes the <= fechFin test when fechFin is midnight.
            // With only fechaInicio the range narrows to that single day, and fechaFinal on its
            // own is ignored.
            if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaIni = Convert.ToDateTime(parameters["fechaInicio"]);
                DateTime fechFin = Convert.ToDateTime(parameters["fechaFinal"]);
                query = query.And(x => DbFunctions.TruncateTime(x.FechaCreacion) >= fechaIni && DbFunctions.TruncateTime(x.FechaCreacion) <= fechFin);
            }
            else if (parameters.ContainsKey("fechaInicio"))
            {
                DateTime fechaIni = Convert.ToDateTime(parameters["fechaInicio"]);
                query = query.And(x => DbFunctions.TruncateTime(x.FechaCreacion) == fechaIni);
            }

            // Sorting before Take(500) makes the cap keep the newest rows rather than an arbitrary
            // 500, and the Includes load the navigation data in the same query.
            var control = _applicationDbContext.BienControl
                .Include(a => a.BienServicio.UnidadMedida)
                .Include(a => a.MovimientoAlmacen)
                .Include(a => a.BienServicio.Marca)
                .Include(a => a.BienServicio.MovimientoAlmacenSaldo)
                .Where(query)
                .OrderByDescending(a => a.FechaCreacion)
                .Take(500)
                .ToList();

            return control;
        }

        /// <summary>
        /// Uses the same filter as ListarProductos without the movimientoAlmacenId key, which this
        /// method ignores. The query runs through ToListAsync and is awaited, so the context must
        /// not start another operation until it completes.
        /// </summary>
        public async Task<IEnumerable<BienControl>> ListarControl(Dictionary<string, object> parameters)
        {
            var query = PredicateBuilder.True<BienControl>();
            if (parameters.ContainsKey("bienServicioId"))
            {
                var bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                query = query.And(x => x.BienServicioId == bienServicioId);
            }
            if (parameters.ContainsKey("descripcion"))
            {
                var descripcion = Convert.ToString(parameters["descripcion"]);
                query = query.And(x => x.BienServicio.Descripcion.Contains(descripcion));
            }
            if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaIni = Convert.ToDateTime(parameters["fechaInicio"]);
                DateTime fechFin = Convert.ToDateTime(parameters["fechaFinal"]);
                query = query.And(x => DbFunctions.TruncateTime(x.FechaCreacion) >= fechaIni && DbFunctions.TruncateTime(x.FechaCreacion) <= fechFin);
            }
            else if (parameters.ContainsKey("fechaInicio"))
            {
                DateTime fechaIni = Convert.ToDateTime(parameters["fechaInicio"]);
                query = query.And(x => DbFunctions.TruncateTime(x.FechaCreacion) == fechaIni);
            }

            var control = _applicationDbContext.BienControl
                .Include(a => a.BienServicio.UnidadMedida)
                .Include(a => a.MovimientoAlmacen)
                .Include(a => a.BienServicio.Marca)
                .Include(a => a.BienServicio.MovimientoAlmacenSaldo)
                .Where(query)                
                .OrderByDescending(a => a.FechaCreacion)
                .Take(500)
                .ToListAsync();

            return await control;
        }

        /// <summary>
        /// Each item is saved as soon as it is processed, but all saves share the transaction
        /// opened here, so nothing becomes permanent until Commit. Any exception rolls back the
        /// whole batch and is rethrown to the caller.
        /// </summary>
        public void CreateControl(IEnumerable<BienControl> bienControls)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var ctrls = bienControls.ToList();
                    ctrls.ForEach(d =>
                    {
                        // An id with no matching row is inserted as given. Otherwise only
                        // NumeroSerie, NumeroLote, FechaIngreso and FechaExpira are copied from
                        // the incoming object, and its other properties never reach the stored
                        // row.
                        var objEncontrado = _applicationDbContext.BienControl.Where(x => x.BienControlId == d.BienControlId).FirstOrDefault();
                        if (objEncontrado == null)
                        {
                            _applicationDbContext.BienControl.Add(d);
                            _applicationDbContext.SaveChanges();
                        }
                        else
                        {
                            var data = _applicationDbContext.BienControl.Where(x => x.BienControlId == d.BienControlId).ToList();
                            data.ForEach(b =>
                            {
                                b.NumeroSerie = d.NumeroSerie;
                                b.NumeroLote = d.NumeroLote;
                                b.FechaIngreso = d.FechaIngreso;
                                b.FechaExpira = d.FechaExpira;
                            });
                            _applicationDbContext.SaveChanges();
                        }
                    });

                    transaction.Commit();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw e;
                }
            }
        }
    }
}
