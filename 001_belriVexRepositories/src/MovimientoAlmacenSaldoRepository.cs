/*
 * Reads stock data from the warehouse tables. The private Lineas query serves both kardex methods:
 * it selects the lines of approved movements, applies optional filters and projects them into
 * KardexStore rows sorted by product, date and line id. ListarKardex walks those rows in memory
 * and keeps a running average-cost balance per product, while ListarKardexStore only reshapes each
 * row by direction and leaves the balances to its caller. ListarStockValorizado reads the stored
 * balance rows directly.
 */
using belriVex.Common;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    /// <summary>
    /// Stock balances per product, warehouse and company period (MovimientoAlmacenSaldo) and the
    /// kardex built from the lines of approved warehouse movements.
    /// </summary>
    public class MovimientoAlmacenSaldoRepository : RepositoryBase<MovimientoAlmacenSaldo>, IMovimientoAlmacenSaldoRepository
    {
        public MovimientoAlmacenSaldoRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// Kardex with the running balance at average cost: an entry ("IG") adds its quantity at
        /// its unit value, any other movement takes its quantity out at the current average cost.
        /// </summary>
        public IEnumerable<KardexProducto> ListarKardex(Dictionary<string, object> parameters)
        {
            var kardex = new List<KardexProducto>();
            // Holds the product whose balance is running; when a row's BienServicioId differs,
            // quantity and amount restart at zero. This works only because Lineas sorts by product
            // first, so each product's rows arrive together.
            int bienServicioId = 0;
            decimal cantidadSaldo = 0, montoSaldo = 0;
            foreach (var linea in Lineas(parameters).ToList())
            {
                if (linea.BienServicioId != bienServicioId)
                {
                    bienServicioId = linea.BienServicioId;
                    cantidadSaldo = 0;
                    montoSaldo = 0;
                }
                // Any code other than "IG", including "SL", is handled as an outflow; Lineas has
                // already trimmed the code.
                bool ingreso = linea.Operacion == "IG";
                // Entries are valued at their own unit value and outflows at the current average
                // montoSaldo / cantidadSaldo, except when the quantity balance is zero, where the
                // line's own value is used and no division by zero happens.
                decimal costo = ingreso || cantidadSaldo == 0 ? linea.ValorUnitario : montoSaldo / cantidadSaldo;
                cantidadSaldo += ingreso ? linea.CantidadIngreso : -linea.CantidadIngreso;
                // Worked example: IG 10 at 5 gives 10 units worth 50; SL 4 costs 50/10 = 5,
                // leaving 6 and 30; IG 4 at 8 gives 10 and 62; SL 5 costs 6.2, leaving 5 and 31.
                montoSaldo += (ingreso ? 1 : -1) * linea.CantidadIngreso * costo;
                // Cantidad is always the raw line quantity and the direction is carried by
                // Operacion; ValorUnitario holds the cost actually applied, and CostoUnitSaldo
                // falls back to 0 when the quantity balance is zero.
                kardex.Add(new KardexProducto
                {
                    BienServicioId = linea.BienServicioId,
                    Descripcion = linea.Descripcion,
                    FechaMovimiento = linea.FechaPedido,
                    TipoDocumento = linea.TipoDocumento,
                    NumeroDocumento = linea.Serie,
                    Operacion = linea.Operacion,
                    Cantidad = linea.CantidadIngreso,
                    ValorUnitario = costo,
                    CantidadSaldo = cantidadSaldo,
                    MontoSaldo = montoSaldo,
                    CostoUnitSaldo = cantidadSaldo == 0 ? 0 : montoSaldo / cantidadSaldo
                });
            }
            return kardex;
        }

        /// <summary>
        /// Kardex rows in the shape MovimientoAlmacenSaldoService accumulates: an "IG" row carries
        /// its quantity in CantidadIngreso and CantidadSaldo and its value in MontoIngreso; an "SL"
        /// row carries the quantity and value as negatives in CantidadSalida and ValorSalida and
        /// the positive value in MontoSaldo. The service computes the balances.
        /// </summary>
        public async Task<IEnumerable<KardexStore>> ListarKardexStore(Dictionary<string, object> parameters)
        {
            // The rows are loaded asynchronously and then edited in memory; this method calls no
            // SaveChanges.
            var lineas = await Lineas(parameters).ToListAsync();
            lineas.ForEach(x =>
            {
                // Quantity and value are captured before the outflow branch clears CantidadIngreso
                // and ValorUnitario, so the order of the assignments below matters.
                decimal cantidad = x.CantidadIngreso;
                decimal monto = cantidad * x.ValorUnitario;
                if (x.Operacion == "IG")
                {
                    // For an entry the balance columns start from this row alone; the outflow
                    // columns are not set here.
                    x.CantidadSaldo = cantidad;
                    x.MontoIngreso = monto;
                }
                else
                {
                    // Example: an outflow of 3 at 4 becomes CantidadIngreso 0, CantidadSalida -3,
                    // CostoUnitSalida 4, ValorSalida -12, MontoSaldo 12 and ValorUnitario 0.
                    x.CantidadIngreso = 0;
                    x.CantidadSalida = -cantidad;
                    x.CostoUnitSalida = x.ValorUnitario;
                    x.ValorSalida = -monto;
                    x.MontoSaldo = monto;
                    x.ValorUnitario = 0;
                }
            });
            return lineas;
        }

        /// <summary>
        /// Balance rows with their product, unit and brand. Without "periodoEmpresaId" only the
        /// latest period of each product and warehouse is kept.
        /// </summary>
        public IEnumerable<MovimientoAlmacenSaldo> ListarStockValorizado(Dictionary<string, object> parameters)
        {
            // Every key is optional and combined with AND; keys other than almacenId and
            // periodoEmpresaId test fields of the related BienServicio.
            var query = PredicateBuilder.True<MovimientoAlmacenSaldo>();
            if (parameters.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameters["almacenId"]);
                query = query.And(x => x.AlmacenId == almacenId);
            }
            if (parameters.ContainsKey("periodoEmpresaId"))
            {
                int periodoEmpresaId = Convert.ToInt32(parameters["periodoEmpresaId"]);
                query = query.And(x => x.PeriodoEmpresaId == periodoEmpresaId);
            }
            else
            {
                // Correlated subquery: a row is kept only when its PeriodoEmpresaId equals the
                // highest PeriodoEmpresaId stored for the same warehouse and product. Example:
                // rows for periods 3, 4 and 7 of one product in one warehouse keep only 7.
                var saldos = _applicationDbContext.MovimientoAlmacenSaldo;
                query = query.And(x => x.PeriodoEmpresaId == saldos
                    .Where(y => y.AlmacenId == x.AlmacenId && y.BienServicioId == x.BienServicioId)
                    .Max(y => y.PeriodoEmpresaId));
            }
            if (parameters.ContainsKey("empresaId"))
            {
                int empresaId = Convert.ToInt32(parameters["empresaId"]);
                query = query.And(x => x.BienServicio.EmpresaId == empresaId);
            }
            if (parameters.ContainsKey("codigoComercial"))
            {
                string codigoComercial = Convert.ToString(parameters["codigoComercial"]);
                query = query.And(x => x.BienServicio.CodigoComercial.Contains(codigoComercial));
            }
            if (parameters.ContainsKey("lineaId"))
            {
                int lineaId = Convert.ToInt32(parameters["lineaId"]);
                query = query.And(x => x.BienServicio.LineaId == lineaId);
            }
            if (parameters.ContainsKey("marcaId"))
            {
                int marcaId = Convert.ToInt32(parameters["marcaId"]);
                query = query.And(x => x.BienServicio.MarcaId == marcaId);
            }
            if (parameters.ContainsKey("categoriaId"))
            {
                int categoriaId = Convert.ToInt32(parameters["categoriaId"]);
                query = query.And(x => x.BienServicio.CategoriaId == categoriaId);
            }
            if (parameters.ContainsKey("grupoId"))
            {
                int grupoId = Convert.ToInt32(parameters["grupoId"]);
                query = query.And(x => x.BienServicio.GrupoId == grupoId);
            }
            if (parameters.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameters["codigo"]);
                query = query.And(x => x.BienServicio.Codigo.Contains(codigo));
            }
            if (parameters.ContainsKey("descripcion"))
            {
                string descripcion = Convert.ToString(parameters["descripcion"]);
                query = query.And(x => x.BienServicio.Descripcion.Contains(descripcion));
            }
            // The "bienServicio" key tests the same Codigo substring as "codigo"; when both are
            // given, both must match.
            if (parameters.ContainsKey("bienServicio"))
            {
                string bienServicio = Convert.ToString(parameters["bienServicio"]);
                query = query.And(x => x.BienServicio.Codigo.Contains(bienServicio));
            }

            // Reads from the context's MovimientoAlmacenSaldo set, and Include loads each product
            // with its unit and brand in the same query; results are sorted by product description
            // and loaded before returning.
            return _applicationDbContext.MovimientoAlmacenSaldo
                .Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.BienServicio.Marca)
                .Where(query)
                .OrderBy(x => x.BienServicio.Descripcion)
                .ToList();
        }

        /// <summary>
        /// One row per line of an approved movement, ordered by product, date and line. The raw
        /// quantity is in CantidadIngreso and the line's unit value in ValorUnitario; Operacion is
        /// the movement type code ("IG" entry, "SL" exit).
        /// </summary>
        private IQueryable<KardexStore> Lineas(Dictionary<string, object> parameters)
        {
            // Only lines of movements whose state code equals EstadoOperacionConstant.APROBADO are
            // considered; the trim ignores leading or trailing spaces in the stored code.
            var query = PredicateBuilder.True<MovimientoAlmacenBien>()
                .And(x => x.MovimientoAlmacen.EstadoOperacion.Codigo.Trim() == EstadoOperacionConstant.APROBADO);
            if (parameters.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameters["almacenId"]);
                query = query.And(x => x.MovimientoAlmacen.AlmacenId == almacenId);
            }
            if (parameters.ContainsKey("periodoEmpresaId"))
            {
                int periodoEmpresaId = Convert.ToInt32(parameters["periodoEmpresaId"]);
                query = query.And(x => x.MovimientoAlmacen.PeriodoEmpresaId == periodoEmpresaId);
            }
            if (parameters.ContainsKey("bienServicioId"))
            {
                int bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                query = query.And(x => x.BienServicioId == bienServicioId);
            }
            if (parameters.ContainsKey("tipoMovimientoId"))
            {
                int tipoMovimientoId = Convert.ToInt32(parameters["tipoMovimientoId"]);
                query = query.And(x => x.MovimientoAlmacen.TipoMovimientoId == tipoMovimientoId);
            }
            if (parameters.ContainsKey("tipoOperacionId"))
            {
                int tipoOperacionId = Convert.ToInt32(parameters["tipoOperacionId"]);
                query = query.And(x => x.MovimientoAlmacen.TipoOperacionId == tipoOperacionId);
            }
            if (parameters.ContainsKey("fechaInicio"))
            {
                DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                // TruncateTime drops the time of day, so the range is inclusive on both ends: with
                // fechaFinal at midnight of a day, a movement at 15:30 that day is still kept.
                query = query.And(x => DbFunctions.TruncateTime(x.MovimientoAlmacen.FechaMovimiento) >= fechaInicio);
            }
            if (parameters.ContainsKey("fechaFinal"))
            {
                DateTime fechaFinal = Convert.ToDateTime(parameters["fechaFinal"]);
                query = query.And(x => DbFunctions.TruncateTime(x.MovimientoAlmacen.FechaMovimiento) <= fechaFinal);
            }
            if (parameters.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameters["codigo"]);
                query = query.And(x => x.BienServicio.Codigo.Contains(codigo));
            }
            if (parameters.ContainsKey("descripcion"))
            {
                string descripcion = Convert.ToString(parameters["descripcion"]);
                query = query.And(x => x.BienServicio.Descripcion.Contains(descripcion));
            }

            // The query is returned unexecuted so each caller picks ToList or ToListAsync. The
            // sort by product, then movement date, then line id is what ListarKardex needs for its
            // per-product reset and running balance; the id breaks ties between movements with the
            // same timestamp. In the projection, Serie receives the movement's Codigo, the type
            // code is trimmed so the "IG" comparison works, and CantidadIngreso holds the quantity
            // for both directions.
            return _applicationDbContext.MovimientoAlmacenBien.Where(query)
                .OrderBy(x => x.BienServicioId)
                .ThenBy(x => x.MovimientoAlmacen.FechaMovimiento)
                .ThenBy(x => x.MovimientoAlmacenBienId)
                .Select(x => new KardexStore
                {
                    BienServicioId = x.BienServicioId,
                    Descripcion = x.BienServicio.Descripcion,
                    FechaPedido = x.MovimientoAlmacen.FechaMovimiento,
                    TipoDocumento = x.MovimientoAlmacen.DocumentoComercial.Nombre,
                    Serie = x.MovimientoAlmacen.Codigo,
                    Operacion = x.MovimientoAlmacen.TipoMovimiento.Codigo.Trim(),
                    CantidadIngreso = x.Cantidad,
                    ValorUnitario = x.ValorUnitario
                });
        }
    }
}
