/*
 * Reads warehouse movement line items (MovimientoAlmacenBien rows) from the Entity Framework
 * context for listing, report and search queries. All methods except ReporteAlmacenBien take a
 * string-keyed dictionary of optional filters. They fold those filters into one predicate with
 * PredicateBuilder, starting from an always-true expression, so a missing key leaves that
 * condition out. Each method then eagerly loads the related entities its callers read with
 * Include, and materializes the list. The methods share only the injected context and need no
 * particular call order. ListarmovAlmacenBien is the only asynchronous, untracked and row-capped
 * query.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class MovimientoAlmacenBienRepository : RepositoryBase<MovimientoAlmacenBien>, IMovimientoAlmacenBienRepository
    {
        /// <summary>
        /// Hands the context to the base repository, and every query below reads through
        /// _applicationDbContext.
        /// </summary>
        public MovimientoAlmacenBienRepository(ApplicationDbContext applicationContext)
       : base(applicationContext) { }

        public IEnumerable<MovimientoAlmacenBien> ListarMovimiento(Dictionary<string, object> parameters)
        {
            // Starting from true means an empty dictionary returns every MovimientoAlmacenBien
            // row, and each And only narrows it.
            var predicate = PredicateBuilder.True<MovimientoAlmacenBien>();

            if (parameters.ContainsKey("movimientoAlmacenId"))
            {
                // Convert.ToInt32 turns a boxed "15" or 15 into 15 and a null value into 0, and it
                // throws FormatException for non-numeric text.
                int movimientoAlmacenId = Convert.ToInt32(parameters["movimientoAlmacenId"]);
                predicate = predicate.And(x => x.MovimientoAlmacenId == movimientoAlmacenId);
            }


            // Include loads whole navigation chains, such as MovimientoAlmacen to PeriodoEmpresa
            // to Sucursal to Empresa, so callers can read company, currency and staff data without
            // further queries. ToList runs the SQL here.
            var items = _applicationDbContext.MovimientoAlmacenBien
                                            .Include(x=>x.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa)
                                            .Include(x=>x.BienServicio.UnidadMedida)
                                            .Include(x=>x.MovimientoAlmacen.Moneda)
                                            .Include(x => x.MovimientoAlmacen.Personal)
                                            .Where(predicate).ToList();

            return items;
        }

        public IEnumerable<MovimientoAlmacenBien> ListarMovimientoBien(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<MovimientoAlmacenBien>();

            if (parameters.ContainsKey("movimientoAlmacenId"))
            {
                int movimientoAlmacenId = Convert.ToInt32(parameters["movimientoAlmacenId"]);
                predicate = predicate.And(x => x.MovimientoAlmacenId == movimientoAlmacenId);
            }
            

            // Unlike ListarMovimiento, this loads the unit on the line itself (UnidadMedida) and
            // the goods' BienControl. It sorts by FechaCreacion descending, so the newest lines
            // come first.
            var items = _applicationDbContext.MovimientoAlmacenBien
                                             .Include(x => x.BienServicio.BienControl)
                                             .Include(x=>x.MovimientoAlmacen)
                                             .Include(x=>x.UnidadMedida)
                                             .Where(predicate).OrderByDescending(x=>x.FechaCreacion).ToList();

            return items;
        }
        public IEnumerable<MovimientoAlmacenBien> ListarOrdenItem(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<MovimientoAlmacenBien>();

            if (parameters.ContainsKey("movimientoAlmacenId"))
            {
                int movimientoAlmacenId = Convert.ToInt32(parameters["movimientoAlmacenId"]);
                predicate = predicate.And(x => x.MovimientoAlmacenId == movimientoAlmacenId);
            }


            // Loads the goods' unit and brand for item listings, again newest first by
            // FechaCreacion.
            var items = _applicationDbContext.MovimientoAlmacenBien
                                             .Include(x => x.BienServicio.UnidadMedida)
                                             .Include(x=>x.BienServicio.Marca)
                                             .Where(predicate).OrderByDescending(x => x.FechaCreacion).ToList();

            return items;
        }

        /// <summary>
        /// The argument is compared with MovimientoAlmacenId, so the result is every line of one
        /// movement. It loads the same chains as ListarMovimiento plus the movement's Proveedor.
        /// </summary>
        public IEnumerable<MovimientoAlmacenBien> ReporteAlmacenBien(int movimientoBienId)
        {
            var items = _applicationDbContext.MovimientoAlmacenBien
                                            .Include(x => x.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa)
                                            .Include(x => x.MovimientoAlmacen.Proveedor)
                                            .Include(x => x.BienServicio.UnidadMedida)
                                            .Include(x => x.MovimientoAlmacen.Moneda)
                                            .Include(x => x.MovimientoAlmacen.Personal)
                                            .Where(x => x.MovimientoAlmacenId == movimientoBienId).ToList();
            return items;
        }

        public async  Task<IEnumerable<MovimientoAlmacenBien>> ListarmovAlmacenBien(Dictionary<string, object> parameters)
        {

            var predicate = PredicateBuilder.True<MovimientoAlmacenBien>();

            if (parameters.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameters["codigo"]);
                // String Contains becomes a substring match in SQL, so codigo "12" matches codes
                // such as "A120".
                predicate = predicate.And(x => x.BienServicio.Codigo.Contains(codigo));
            }

            if (parameters.ContainsKey("descripcion"))
            {
                string descripcion = Convert.ToString(parameters["descripcion"]);
                predicate = predicate.And(x => x.BienServicio.Descripcion.Contains(descripcion));
            }

            if (parameters.ContainsKey("marca"))
            {
                string marca = Convert.ToString(parameters["marca"]);
                predicate = predicate.And(x => x.BienServicio.Marca.Nombre.Contains(marca));
            }

            if (parameters.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.MovimientoAlmacen.AlmacenId == almacenId);
            }
            // ToString on the raw value throws NullReferenceException if the key maps to null,
            // whereas the Convert.ToString calls above return an empty string.
            if (parameters.ContainsKey("operacion")) 
            {
                string  operacion = parameters["operacion"].ToString();
                predicate = predicate.And(x => x.MovimientoAlmacen.Operacion== operacion);
            }

            if (parameters.ContainsKey("bienServicioId")) 
            {
                int bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == bienServicioId);
            }

            // With both dates the range is inclusive on the date part, because TruncateTime strips
            // the time. A movement at 18:30 on fechaFinal's day still matches when fechaFinal is
            // midnight. A fechaFinal without fechaInicio is ignored.
            if (parameters.ContainsKey("fechaInicio")&& parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                DateTime fechFinal = Convert.ToDateTime(parameters["fechaFinal"]);
                predicate = predicate.And(x => DbFunctions.TruncateTime( x.MovimientoAlmacen.FechaMovimiento) >=fechaInicio && DbFunctions.TruncateTime(x.MovimientoAlmacen.FechaMovimiento) <= fechFinal);
            }
            else if(parameters.ContainsKey("fechaInicio")) 
            {
                DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                // With fechaInicio alone, only movements on that exact calendar day match.
                predicate = predicate.And(x => DbFunctions.TruncateTime(x.MovimientoAlmacen.FechaMovimiento) == fechaInicio);

            }

            // AsNoTracking returns entities the context does not track, so changes to them are not
            // saved by SaveChanges. Take(1500) caps the result without any ordering, so which 1500
            // rows come back is not fixed by this query.
            return await _applicationDbContext.MovimientoAlmacenBien.Include(x=>x.BienServicio.Proveedor)
                                                                    .Include(x => x.MovimientoAlmacen.Proveedor)
                                                                    .Include(x => x.MovimientoAlmacen.DocumentoComercial)
                                                                    .Include(x => x.MovimientoAlmacen.Almacen)
                                                                    .Include(x=>x.MovimientoAlmacen.AlmacenDest)
                                                                    .Include(x => x.MovimientoAlmacen.TipoMovimiento)
                                                                    .Include(x => x.BienServicio)
                                                                    .Where(predicate)
                                                                    .AsNoTracking()
                                                                    .Take(1500).ToListAsync();

        }

    }
}
