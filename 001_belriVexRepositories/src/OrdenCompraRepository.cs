/*
 * Stores, updates and lists purchase orders through the shared ApplicationDbContext, and for
 * orders flagged AfectaStock also records the matching warehouse entry. The two inserts that can
 * affect stock follow the same route: read lookup rows, bump the per-branch document counter,
 * create or update a running balance in MovimientoAlmacenSaldo for each item, add the movement
 * lines and the movement header, and finally add the order with its lines. Each write method opens
 * its own database transaction on the context and commits only after its last save, so the
 * intermediate saves stay inside it. Validation failures roll back and are rethrown as a plain
 * Exception carrying the text built by GetEntityValidationErrorMessage.
 */
using Z.EntityFramework.Plus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Data.Entity;
using belriVex.Infra.Factory;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Common;
using System.Data.Entity.Validation;

namespace belriVex.Repositories
{
    /// <summary>
    /// OrdenCompra repository built on RepositoryBase. It uses the base class's
    /// _applicationDbContext for all reads and writes and overrides the generic search hooks
    /// IncludeEntity, BuildWhere and SearchFor.
    /// </summary>
    public class OrdenCompraRepository : RepositoryBase<OrdenCompra>, IOrdenCompraRepository
    {
        /// <summary>
        /// The context goes to the base class, which exposes it as _applicationDbContext. Every
        /// method below works on that one instance, so a transaction opened on it covers all saves
        /// made through it.
        /// </summary>
        public OrdenCompraRepository(ApplicationDbContext applicationContext) : base(applicationContext) { }

        /// <summary>
        /// Navigation paths the generic search eager-loads with each OrdenCompra; SearchFor passes
        /// them to ExecuteSearch.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { 
                "EstadoOperacion", 
                "Proveedor", 
                "FormaPago"
            };
        }

        /// <summary>
        /// Returns a predicate that starts as true and gets no further conditions, so the generic
        /// search matches every row whatever parameterList holds. Filtered listing is done by
        /// ListarOrdenCompra instead.
        /// </summary>
        public override Expression<Func<OrdenCompra, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<OrdenCompra>();
            return predicate;
        }

        /// <summary>
        /// Passes the include paths, the always-true predicate and the caller's orderBy to the base
        /// ExecuteSearch and returns whatever list it builds from them.
        /// </summary>
        public override List<OrdenCompra> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return base.ExecuteSearch(this.IncludeEntity(), this.BuildWhere(parameterList), orderBy);
        }
        /// <summary>
        /// Saves a new purchase order inside one transaction and, when AfectaStock is set, a
        /// warehouse entry for it as well. The lookups must find their rows: parameter 0001 must
        /// exist exactly once (Single), and the tax row for ImpuestoId must exist (First), or an
        /// exception ends the method. Only DbEntityValidationException is caught and rolled back
        /// here. Any other exception leaves the using block with the transaction uncommitted, and
        /// disposing it rolls it back.
        /// </summary>
        public async Task<OrdenCompra> InsertarOrdenCompra(OrdenCompra ordenCompra)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Item ids in line order, one id per line. An item that appears on two lines
                    // is therefore visited twice by the balance loop below.
                    var listaBienes = ordenCompra.OrdenCompraBienServicio.Select(x => x.BienServicioId).ToList();
                    // The format string is "00", so the month is zero-padded to two digits: March
                    // gives "03" and December gives "12". This code is matched against
                    // MesContable.Codigo.
                    var mes = ordenCompra.FechaEmision.Month.ToString("0".PadLeft(2, '0'));
                    var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    var impuesto = _applicationDbContext.ParametroSistema.Where(x => x.Codigo.Trim() == "0001").Single();
                    // Convert.ToInt32 rounds a fractional value to the nearest whole number, with
                    // halves going to even, so the later tax amount uses a whole percentage; 12.5
                    // becomes 12.
                    var valorImpuesto = Convert.ToInt32(impuesto.ValorNumerico);
                    var tipoMovimiento = _applicationDbContext.TipoMovimiento.Where(x => x.Codigo == "IG").FirstOrDefault();
                    var tipoOperacion = _applicationDbContext.TipoOperacion.Where(x => x.Codigo == "02").FirstOrDefault();
                    // Its Codigo decides whether the entered unit prices include tax. With "S",
                    // every unit price below is divided by 1.18 before it is stored as cost.
                    var inclueyeImpuesto = _applicationDbContext.Impuesto.Where(x => x.ImpuestoId == ordenCompra.ImpuestoId).First();
                    // Orders that do not affect stock skip the whole warehouse block; only the
                    // order and its lines are saved, further below.
                    if (ordenCompra.AfectaStock)
                    {
                        var estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == EstadoOperacionConstant.APROBADO).First();
                        var almacen = _applicationDbContext.Almacen.Where(a => a.AlmacenId == ordenCompra.AlmacenId).First();
                        var periodoEmpresaId = ordenCompra.PeriodoEmpresaId;
                        var sucursalId = almacen.SucursalId;
                        // Finds the counter row for table code 0023 in this order's company period
                        // and in the branch that owns the target warehouse. Without such a row the
                        // method throws before it touches any balance.
                        var obtenerCorrelativo = _applicationDbContext.PeriodoCorrelativo.Include(x => x.PeriodoEmpresa.Sucursal).Include(x => x.Tabla).Where(x => x.Tabla.Codigo == "0023" && x.PeriodoEmpresaId == periodoEmpresaId && x.PeriodoEmpresa.SucursalId == sucursalId).FirstOrDefault();
                        if (obtenerCorrelativo == null)
                        {
                            throw new ApplicationException("No tiene configurado  de correlativo de ingreso a almacen de documento");
                        }
                        // The counter is bumped and saved at once, so the number is claimed before
                        // the movement is built. The save still belongs to the open transaction,
                        // so a rollback also undoes the increment.
                        obtenerCorrelativo.Correlativo = obtenerCorrelativo.Correlativo + 1;
                        _applicationDbContext.SaveChanges();
                        // The new counter value is formatted with the table's own format string
                        // and trimmed. With a format of "000000", counter 42 would become
                        // "000042". The result becomes the movement's Codigo.
                        var correlativo = obtenerCorrelativo.Correlativo.ToString(obtenerCorrelativo.Tabla.Formato).Trim();

                        foreach (var item in listaBienes)
                        {
                            // Looks for an existing balance row for this item in this warehouse
                            // and company period. Whether a row is found decides between creating
                            // a balance and updating one.
                            var saldosItem = _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == ordenCompra.AlmacenId && x.PeriodoEmpresaId == ordenCompra.PeriodoEmpresaId).FirstOrDefault();
                            if (saldosItem == null)
                            {
                                // No balance exists yet, so a new balance row is built for every
                                // order line that carries this item, each starting from zero
                                // previous values.
                                foreach (var saldos in ordenCompra.OrdenCompraBienServicio)
                                {
                                    if (item.Equals(saldos.BienServicioId))
                                    {

                                        var movimientoAlmacenSaldo = new MovimientoAlmacenSaldo();
                                        {
                                            movimientoAlmacenSaldo.BienServicioId = saldos.BienServicioId;
                                            movimientoAlmacenSaldo.AlmacenId = ordenCompra.AlmacenId;
                                            movimientoAlmacenSaldo.MesContableId = mesContable.MesContableId;
                                            movimientoAlmacenSaldo.PeriodoEmpresaId = ordenCompra.PeriodoEmpresaId;
                                            movimientoAlmacenSaldo.FechaCreacion = DateTime.Now;
                                        };
                                        var valorUnitarioSaldo = saldos.ValorUnitario;
                                        // Worked case with tax-included code "S": a unit price of
                                        // 118 and a quantity of 10 give a pre-tax unit value of
                                        // 100 and an entry value of 1000.
                                        var valorUnitarioCalculado = 0.0m;

                                        if (inclueyeImpuesto.Codigo == "S")
                                        {
                                            valorUnitarioCalculado = valorUnitarioSaldo / 1.18m;
                                        }
                                        else
                                        {
                                            valorUnitarioCalculado = valorUnitarioSaldo;
                                        }

                                        decimal valorIngreso = valorUnitarioCalculado * saldos.Cantidad;
                                        decimal valorUnitarAcumulado = 0.0m;
                                        // This guard means a zero-quantity line leaves the unit
                                        // balance at 0 instead of throwing. Otherwise valorIngreso
                                        // / Cantidad just gives back valorUnitarioCalculado.
                                        if (saldos.Cantidad != 0)
                                        {
                                            valorUnitarAcumulado = valorIngreso / saldos.Cantidad;
                                        }

                                        // A fresh row has no history, so every previous-value
                                        // field is 0 and the running totals start from this entry.
                                        // With the example above: CantidadSaldo 10, MontoSaldo
                                        // 1000, and ValorUnitSaldo and ValorUnitario both 100.
                                        movimientoAlmacenSaldo.ValorUnitAnterior = 0;
                                        movimientoAlmacenSaldo.ValorUnitario = valorUnitarioCalculado;
                                        movimientoAlmacenSaldo.CantidadIngresoAnterior = 0;
                                        movimientoAlmacenSaldo.CantidadIngreso = saldos.Cantidad;
                                        movimientoAlmacenSaldo.ValorIngresoAnterior = 0;
                                        movimientoAlmacenSaldo.ValorIngreso = valorIngreso;
                                        movimientoAlmacenSaldo.CantidadAnterior = 0;
                                        movimientoAlmacenSaldo.CantidadSaldo += saldos.Cantidad;
                                        movimientoAlmacenSaldo.ValorUnitSaldo = valorUnitarAcumulado;
                                        movimientoAlmacenSaldo.MontoSaldo += valorIngreso;

                                        _applicationDbContext.MovimientoAlmacenSaldo.Add(movimientoAlmacenSaldo);
                                        // Each row is saved on its own, so by the next outer
                                        // iteration the lookup above can see it. An item that
                                        // appears on a second line then takes the update branch
                                        // instead of creating another row.
                                        await _applicationDbContext.SaveChangesAsync();
                                    }
                                }
                            }
                            else
                            {
                                // A balance exists. The first order line for this item is applied
                                // to every balance row that matches item, warehouse and period,
                                // and the break then stops the scan. Later lines with the same
                                // item are applied on their own outer iteration.
                                foreach (var saldos in ordenCompra.OrdenCompraBienServicio)
                                {
                                    if (saldos.BienServicioId.Equals(saldosItem.BienServicioId))
                                    {

                                        _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == ordenCompra.AlmacenId && x.PeriodoEmpresaId == ordenCompra.PeriodoEmpresaId).ToList().ForEach(x =>
                                        {
                                            var valorUnitarioSaldo = saldos.ValorUnitario;
                                            var valorUnitarioCalculado = 0.0m;

                                            if (inclueyeImpuesto.Codigo == "S")
                                            {
                                                valorUnitarioCalculado = valorUnitarioSaldo / 1.18m;
                                            }
                                            else
                                            {
                                                valorUnitarioCalculado = valorUnitarioSaldo;
                                            }

                                            decimal valorIngreso = valorUnitarioCalculado * saldos.Cantidad;

                                            // Each current figure is moved into its previous-value
                                            // field before it is overwritten, so the row keeps
                                            // exactly one step of history. ValorIngreso is
                                            // replaced by this entry's value, not added to.
                                            x.ValorUnitAnterior = x.ValorUnitario;
                                            x.CantidadIngresoAnterior = x.CantidadIngreso;
                                            x.CantidadIngreso = saldos.Cantidad;
                                            x.ValorIngresoAnterior = x.ValorIngreso;
                                            x.ValorIngreso = valorIngreso;
                                            x.CantidadAnterior = x.CantidadSaldo;
                                            // Example: a balance of 20 units worth 1800 receives
                                            // 10 units worth 1000 and becomes CantidadSaldo 30.
                                            // ValorUnitSaldo is then 1000 / 30, about 33.33,
                                            // because only this entry's value is divided by the
                                            // new total quantity.
                                            x.CantidadSaldo += saldos.Cantidad;

                                            // The else branch runs when the new balance quantity
                                            // is exactly zero, for example a previous balance of
                                            // -10 that receives 10. It then divides by the line
                                            // quantity instead.
                                            if (!x.CantidadSaldo.Equals(0))
                                            {
                                                x.ValorUnitSaldo = valorIngreso / x.CantidadSaldo;
                                            }
                                            else
                                            {
                                                x.ValorUnitSaldo = valorIngreso / saldos.Cantidad;
                                            }

                                            // Continuing the example, MontoSaldo becomes 2800 and
                                            // ValorUnitario becomes the weighted average 2800 /
                                            // 30, about 93.33. The next entry will store this
                                            // figure as ValorUnitAnterior.
                                            x.MontoSaldo += valorIngreso;
                                            if (!x.CantidadSaldo.Equals(0))
                                            {
                                                x.ValorUnitario = x.MontoSaldo / x.CantidadSaldo;
                                            }
                                            else
                                            {
                                                x.ValorUnitario = valorIngreso / saldos.Cantidad;
                                            }
                                        });
                                        // One save covers all balance rows changed for this item,
                                        // and it runs inside the transaction like the others.
                                        await _applicationDbContext.SaveChangesAsync();
                                        break;
                                    }
                                }
                            }
                        }

                        // One movement line is built per order line, in the same order. The unit
                        // value follows the same tax rule as the balances, while Importe is copied
                        // unchanged from the line's ImporteTotal.
                        var listaBien = new List<MovimientoAlmacenBien>();
                        ordenCompra.OrdenCompraBienServicio.ToList().ForEach(d =>
                        {
                            var itemDetalle = new MovimientoAlmacenBien();
                            itemDetalle.BienServicioId = d.BienServicioId;
                            itemDetalle.UnidadMedidaId = d.UnidadMedidaId;
                            itemDetalle.Cantidad = d.Cantidad;
                            if (inclueyeImpuesto.Codigo == "S")
                            {
                                itemDetalle.ValorUnitario = d.ValorUnitario / 1.18m;
                            }
                            else
                            {
                                itemDetalle.ValorUnitario = d.ValorUnitario;
                            }
                            itemDetalle.Importe = d.ImporteTotal;
                            itemDetalle.UsuarioCreacionId = d.UsuarioCreacionId;
                            itemDetalle.FechaCreacion = d.FechaCreacion;
                            itemDetalle.TipoMovimiento = "I";
                            itemDetalle.Observacion = ".";
                            listaBien.Add(itemDetalle);
                        });

                        // The lines are only added to the context here. They are written by the
                        // SaveChangesAsync that stores the movement header.
                        _applicationDbContext.MovimientoAlmacenBien.AddRange(listaBien);

                        // Total cost is the sum of quantity times pre-tax unit value: lines of 10
                        // × 100 and 5 × 20 give 1100.
                        var totalCosto = 0.0m;
                        foreach (var item in listaBien)
                        {
                            var valorUnit = item.ValorUnitario;
                            // ValorUnitario here is already pre-tax, so it is used as is for the
                            // cost total.
                            totalCosto = totalCosto + (item.Cantidad * valorUnit);
                        }

                        // Header for the warehouse entry. Its code comes from the counter above
                        // and its type and operation from the IG and 02 lookups; warehouse,
                        // client, currency, period, person, document and tax come from the order.
                        // Those lookups must have found rows, or reading their ids throws here.
                        var movimiento = new MovimientoAlmacen
                        {
                            Codigo = correlativo,
                            NumeroOrdenCompra = string.Empty,
                            NumeroGuiaRemision = string.Empty,
                            NumeroAdicional = string.Empty,
                            TipoMovimientoId = tipoMovimiento.TipoMovimientoId,
                            MovientoAlmacenOrigenId = null,
                            AlmacenId = ordenCompra.AlmacenId,
                            AlmacenDestinoId = null,
                            ClienteId = ordenCompra.ClienteId,
                            MonedaId = ordenCompra.MonedaId,
                            PeriodoEmpresaId = ordenCompra.PeriodoEmpresaId,
                            MesContableId = mesContable.MesContableId,
                            TipoOperacionId = tipoOperacion.TipoOperacionId,
                            PersonalId = ordenCompra.PersonalId,
                            DocumentoComercialId = ordenCompra.DocumentoComercialId,
                            ImpuestoId = ordenCompra.ImpuestoId,
                            EstadoOperacionId = estadoOperacion.EstadoOperacionId,
                            Operacion = "IG",
                            FechaMovimiento = DateTime.Now,
                            FechaCreacion = DateTime.Now,
                            FechaEntrega = null,
                            LugarEntrega = ".",
                            Descuento = 0.0m,
                            Observacion = "."
                        };

                        // Tax is a whole-number percentage of total cost: a cost of 1100 with
                        // valorImpuesto 10 gives 110, so PrecioTotal is 1210.
                        var Impuesto = (totalCosto * valorImpuesto) / 100;

                        movimiento.SubTotal = totalCosto;
                        movimiento.Impuesto = Impuesto;
                        movimiento.PrecioTotal = totalCosto + Impuesto;
                        movimiento.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                        movimiento.MesContableId = mesContable.MesContableId;
                        // The movement quantity is the sum of all line quantities, so an item is
                        // counted once for each line it appears on.
                        movimiento.Cantidad = listaBien.Sum(x => x.Cantidad);
                        _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                        // Saves the movement header together with the lines added above.
                        await _applicationDbContext.SaveChangesAsync();

                    }
                    // The order's total quantity is the sum over its lines: lines of 2, 5 and 3
                    // give 10. This step and the save below run whether or not stock was affected.
                    ordenCompra.Cantidad = ordenCompra.OrdenCompraBienServicio.Sum(x => x.Cantidad);
                    _applicationDbContext.OrdenCompraBienServicio.AddRange(ordenCompra.OrdenCompraBienServicio);
                    // The IG movement type is recorded on the order in both paths, so that lookup
                    // must find a row even when AfectaStock is false.
                    ordenCompra.TipoMovimientoId = tipoMovimiento.TipoMovimientoId;
                    _applicationDbContext.OrdenCompra.Add(ordenCompra);
                    await _applicationDbContext.SaveChangesAsync();
                    // Commit happens only after the final save; nothing written earlier in the
                    // method is permanent until this point.
                    dbTransaction.Commit();
                    return ordenCompra;
                }
                catch (DbEntityValidationException valiadtionException)
                {
                    dbTransaction.Rollback();
                    // The rollback comes first, so the validation message is raised only after the
                    // transaction is undone. The new Exception keeps only the message text, not
                    // the original exception.
                    throw new Exception(GetEntityValidationErrorMessage(valiadtionException));
                }
            }
        }

        /// <summary>
        /// Same flow as InsertarOrdenCompra, with two differences: existing balances are updated in
        /// another way, and a list of BienControl rows is attached to the new movement. System
        /// parameter 0010 must exist exactly once; its numeric value turns the averaged unit values
        /// on or off.
        /// </summary>
        public async Task<OrdenCompra> InsertarCompraGasto(OrdenCompra ordenCompra, List<BienControl> bienControls)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    var listaBienes = ordenCompra.OrdenCompraBienServicio.Select(x => x.BienServicioId).ToList();
                    var mes = (ordenCompra.FechaEmision.Month).ToString("0".PadLeft(2, '0'));
                    var mesContable = this._applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    var impuesto = this._applicationDbContext.ParametroSistema.Where(x => x.Codigo.Trim() == "0001").Single();
                    var configPromedioVar = this._applicationDbContext.ParametroSistema.Where(x => x.Codigo.Trim() == "0010").Single();
                    var tipoMovimiento = this._applicationDbContext.TipoMovimiento.Where(x => x.Codigo == "IG").FirstOrDefault();
                    var tipoOperacion = this._applicationDbContext.TipoOperacion.Where(x => x.Codigo == "02").FirstOrDefault();
                    var inclueyeImpuesto = this._applicationDbContext.Impuesto.Where(x => x.ImpuestoId == ordenCompra.ImpuestoId).First();
                    var valorImpuesto = Convert.ToInt32(impuesto.ValorNumerico);
                    // Convert.ToBoolean on a number yields true for any nonzero value and false
                    // for zero, so a stored 1 turns the averaging on.
                    var configPromedio = Convert.ToBoolean(configPromedioVar.ValorNumerico);

                    if (ordenCompra.AfectaStock)
                    {

                        var estadoOperacion = this._applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == EstadoOperacionConstant.APROBADO).First();
                        var almacen = this._applicationDbContext.Almacen.Where(a => a.AlmacenId == ordenCompra.AlmacenId).First();
                        var periodoEmpresaId = ordenCompra.PeriodoEmpresaId;
                        var sucursalId = almacen.SucursalId;
                        // Same counter lookup as in InsertarOrdenCompra: table code 0023, this
                        // company period, and the branch of the target warehouse.
                        var obtenerCorrelativo = this._applicationDbContext.PeriodoCorrelativo.Include(x => x.PeriodoEmpresa.Sucursal).Include(x => x.Tabla).Where(x => x.Tabla.Codigo == "0023" && x.PeriodoEmpresaId == periodoEmpresaId && x.PeriodoEmpresa.SucursalId == sucursalId).FirstOrDefault();

                        if (obtenerCorrelativo == null)
                        {
                            throw new ApplicationException("No tiene configurado  de correlativo de ingreso a almacen de documento");
                        }

                        // The counter is claimed and saved at once, inside the transaction, so a
                        // rollback also returns it to its old value.
                        obtenerCorrelativo.Correlativo = obtenerCorrelativo.Correlativo + 1;
                        this._applicationDbContext.SaveChanges();
                        var correlativo = obtenerCorrelativo.Correlativo.ToString(obtenerCorrelativo.Tabla.Formato).Trim();

                        foreach (var item in listaBienes)
                        {
                            var saldosItem = this._applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == ordenCompra.AlmacenId && x.PeriodoEmpresaId == ordenCompra.PeriodoEmpresaId).FirstOrDefault();
                            // New balances are built exactly as in InsertarOrdenCompra: one row
                            // per order line carrying this item, with all previous-value fields
                            // zero.
                            if (saldosItem == null)
                            {
                                foreach (var saldos in ordenCompra.OrdenCompraBienServicio)
                                {
                                    if (item.Equals(saldos.BienServicioId))
                                    {

                                        var movimientoAlmacenSaldo = new MovimientoAlmacenSaldo();
                                        {
                                            movimientoAlmacenSaldo.BienServicioId = saldos.BienServicioId;
                                            movimientoAlmacenSaldo.AlmacenId = ordenCompra.AlmacenId;
                                            movimientoAlmacenSaldo.MesContableId = mesContable.MesContableId;
                                            movimientoAlmacenSaldo.PeriodoEmpresaId = ordenCompra.PeriodoEmpresaId;
                                            movimientoAlmacenSaldo.FechaCreacion = DateTime.Now;
                                        };
                                        var valorUnitarioSaldo = saldos.ValorUnitario;
                                        var valorUnitarioCalculado = 0.0m;

                                        if (inclueyeImpuesto.Codigo == "S")
                                        {
                                            valorUnitarioCalculado = valorUnitarioSaldo / 1.18m;
                                        }
                                        else
                                        {
                                            valorUnitarioCalculado = valorUnitarioSaldo;
                                        }

                                        decimal valorIngreso = valorUnitarioCalculado * saldos.Cantidad;
                                        decimal valorUnitarAcumulado = 0.0m;
                                        if (saldos.Cantidad != 0)
                                        {
                                            valorUnitarAcumulado = valorIngreso / saldos.Cantidad;
                                        }

                                        movimientoAlmacenSaldo.ValorUnitAnterior = 0;
                                        movimientoAlmacenSaldo.ValorUnitario = valorUnitarioCalculado;
                                        movimientoAlmacenSaldo.CantidadIngresoAnterior = 0;
                                        movimientoAlmacenSaldo.CantidadIngreso = saldos.Cantidad;
                                        movimientoAlmacenSaldo.ValorIngresoAnterior = 0;
                                        movimientoAlmacenSaldo.ValorIngreso = valorIngreso;
                                        movimientoAlmacenSaldo.CantidadAnterior = 0;
                                        movimientoAlmacenSaldo.CantidadSaldo += saldos.Cantidad;
                                        movimientoAlmacenSaldo.ValorUnitSaldo = valorUnitarAcumulado;
                                        movimientoAlmacenSaldo.MontoSaldo += valorIngreso;

                                        _applicationDbContext.MovimientoAlmacenSaldo.Add(movimientoAlmacenSaldo);
                                        await _applicationDbContext.SaveChangesAsync();

                                    }
                                }
                            }
                            else
                            {
                                // Updating an existing balance differs from InsertarOrdenCompra:
                                // ValorIngreso accumulates instead of being replaced, and the unit
                                // values depend on configPromedio.
                                foreach (var ordenItem in ordenCompra.OrdenCompraBienServicio)
                                {
                                    if (ordenItem.BienServicioId.Equals(saldosItem.BienServicioId))
                                    {
                                        _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == ordenCompra.AlmacenId && x.PeriodoEmpresaId == ordenCompra.PeriodoEmpresaId).ToList().ForEach(x =>
                                       {

                                           var valorUnitarioSaldo = ordenItem.ValorUnitario;
                                           var valorUnitarioCalculado = 0.0m;
                                           if (inclueyeImpuesto.Codigo.Equals("S"))
                                           {
                                               valorUnitarioCalculado = valorUnitarioSaldo / 1.18m;
                                           }
                                           else
                                           {
                                               valorUnitarioCalculado = valorUnitarioSaldo;
                                           }

                                           decimal valorIngreso = valorUnitarioCalculado * ordenItem.Cantidad;
                                           x.ValorUnitAnterior = x.ValorUnitario;
                                           x.CantidadIngresoAnterior = x.CantidadIngreso;
                                           x.CantidadIngreso = ordenItem.Cantidad;
                                           x.ValorIngresoAnterior = x.ValorIngreso;
                                           // ValorIngreso grows with each entry: 1800 before plus
                                           // an entry of 1000 gives 2800, while
                                           // ValorIngresoAnterior keeps 1800.
                                           x.ValorIngreso += valorIngreso;
                                           x.CantidadAnterior = x.CantidadSaldo;
                                           x.CantidadSaldo += ordenItem.Cantidad;

                                           if (!x.CantidadSaldo.Equals(0))
                                           {
                                               // With configPromedio on, the unit balance is this
                                               // entry's value divided by the new quantity, rounded
                                               // to two decimals with halves going away from zero.
                                               // With it off, the unit balance is simply this
                                               // entry's pre-tax unit value. Example: 1000 over 30
                                               // units gives 33.33 when on and 100 when off.
                                               x.ValorUnitSaldo = configPromedio ? decimal.Round(valorIngreso / x.CantidadSaldo, 2, MidpointRounding.AwayFromZero) : valorUnitarioCalculado;
                                           }
                                           else
                                           {
                                               x.ValorUnitSaldo = valorIngreso / ordenItem.Cantidad;
                                           }

                                           x.MontoSaldo += valorIngreso;
                                           // The zero-quantity fallback divides by the line
                                           // quantity and is not rounded, unlike the averaged
                                           // branch.
                                           if (!x.CantidadSaldo.Equals(0))
                                           {
                                               // Averaged unit value: a MontoSaldo of 2800 over 30
                                               // units gives 93.33 after rounding. With the setting
                                               // off, the latest pre-tax price, such as 100,
                                               // replaces the average.
                                               x.ValorUnitario = configPromedio ? decimal.Round(x.MontoSaldo / x.CantidadSaldo, 2, MidpointRounding.AwayFromZero) : valorUnitarioCalculado;
                                           }
                                           else
                                           {
                                               x.ValorUnitario = valorIngreso / ordenItem.Cantidad;
                                           }

                                       });

                                        await _applicationDbContext.SaveChangesAsync();
                                        break;
                                    }
                                }
                            }
                        }

                        // Movement lines, total cost, tax and header are built exactly as in
                        // InsertarOrdenCompra.
                        var listaBien = new List<MovimientoAlmacenBien>();
                        ordenCompra.OrdenCompraBienServicio.ToList().ForEach(d =>
                        {
                            var itemDetalle = new MovimientoAlmacenBien();
                            itemDetalle.BienServicioId = d.BienServicioId;
                            itemDetalle.UnidadMedidaId = d.UnidadMedidaId;
                            itemDetalle.Cantidad = d.Cantidad;
                            if (inclueyeImpuesto.Codigo == "S")
                            {
                                itemDetalle.ValorUnitario = d.ValorUnitario / 1.18m;
                            }
                            else
                            {
                                itemDetalle.ValorUnitario = d.ValorUnitario;
                            }
                            itemDetalle.Importe = d.ImporteTotal;
                            itemDetalle.UsuarioCreacionId = d.UsuarioCreacionId;
                            itemDetalle.FechaCreacion = d.FechaCreacion;
                            itemDetalle.TipoMovimiento = "I";
                            itemDetalle.Observacion = ".";
                            listaBien.Add(itemDetalle);

                        });
                        _applicationDbContext.MovimientoAlmacenBien.AddRange(listaBien);
                        var totalCosto = 0.0m;
                        foreach (var item in listaBien)
                        {
                            var valorUnit = item.ValorUnitario;
                            totalCosto += item.Cantidad * valorUnit;
                        }

                        var movimiento = new MovimientoAlmacen
                        {
                            Codigo = correlativo,
                            NumeroOrdenCompra = string.Empty,
                            NumeroGuiaRemision = string.Empty,
                            NumeroAdicional = string.Empty,
                            TipoMovimientoId = tipoMovimiento.TipoMovimientoId,
                            MovientoAlmacenOrigenId = null,
                            AlmacenId = ordenCompra.AlmacenId,
                            AlmacenDestinoId = null,
                            ClienteId = ordenCompra.ClienteId,
                            MonedaId = ordenCompra.MonedaId,
                            PeriodoEmpresaId = ordenCompra.PeriodoEmpresaId,
                            MesContableId = mesContable.MesContableId,
                            TipoOperacionId = tipoOperacion.TipoOperacionId,
                            PersonalId = ordenCompra.PersonalId,
                            DocumentoComercialId = ordenCompra.DocumentoComercialId,
                            ImpuestoId = ordenCompra.ImpuestoId,
                            EstadoOperacionId = estadoOperacion.EstadoOperacionId,
                            Operacion = "IG",
                            FechaMovimiento = DateTime.Now,
                            FechaCreacion = DateTime.Now,
                            FechaEntrega = null,
                            LugarEntrega = ".",
                            Descuento = 0.0m,
                            Observacion = "."
                        };

                        // Same whole-percentage tax as in InsertarOrdenCompra: cost times
                        // valorImpuesto, divided by 100.
                        var Impuesto = (totalCosto * valorImpuesto) / 100;
                        movimiento.SubTotal = totalCosto;
                        movimiento.Impuesto = Impuesto;
                        movimiento.PrecioTotal = totalCosto + Impuesto;
                        movimiento.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                        movimiento.MesContableId = mesContable.MesContableId;
                        movimiento.Cantidad = listaBien.Sum(x => x.Cantidad);
                        _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                        // The header is saved before the BienControl rows are linked, so the
                        // MovimientoAlmacenId copied below is read from the stored header.
                        await _applicationDbContext.SaveChangesAsync();

                        // BienControl rows are written only in the stock branch; when AfectaStock
                        // is false the list is not used.
                        if (bienControls.Count() > 0)
                        {
                            bienControls.ForEach(x =>
                            {
                                x.MovimientoAlmacenId = movimiento.MovimientoAlmacenId;
                            });
                            _applicationDbContext.BienControl.AddRange(bienControls);

                            await _applicationDbContext.SaveChangesAsync();
                        }
                    }
                    // As in InsertarOrdenCompra, the order quantity is the sum of its line
                    // quantities, and the order is saved in both paths.
                    ordenCompra.Cantidad = ordenCompra.OrdenCompraBienServicio.Sum(x => x.Cantidad);
                    _applicationDbContext.OrdenCompraBienServicio.AddRange(ordenCompra.OrdenCompraBienServicio);
                    ordenCompra.TipoMovimientoId = tipoMovimiento.TipoMovimientoId;
                    _applicationDbContext.OrdenCompra.Add(ordenCompra);
                    await _applicationDbContext.SaveChangesAsync();

                    dbTransaction.Commit();
                    return ordenCompra;
                }
                catch (DbEntityValidationException valiadtionException)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(valiadtionException));
                }
            }
        }



        /// <summary>
        /// Loads one order with its warehouse, its client with address, payment form, state,
        /// supplier address and tax. First throws when no order has the id.
        /// </summary>
        public OrdenCompra OrdenCompraGetById(int id)
        {
            return _applicationDbContext.OrdenCompra
                .Include(x => x.Almacen)
                .Include(x => x.Cliente.Direccion)
                .Include(x => x.FormaPago)
                .Include(x => x.EstadoOperacion)
                .Include(x => x.DireccionProveedor)
                .Include(x => x.Impuesto)
                .Where(x => x.OrdenCompraId == id).First();
        }

        /// <summary>
        /// Changes only the state and observation of the stored order with the given id and saves
        /// them in a transaction. The method returns the caller's own instance, not the reloaded
        /// row. If no row matches, nothing changes and no error is raised.
        /// </summary>
        public async Task<OrdenCompra> AprobarOrdenCompra(OrdenCompra ordenCompra)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.OrdenCompra.Where(x => x.OrdenCompraId == ordenCompra.OrdenCompraId).ToList().ForEach(x =>
                    {
                        x.EstadoOperacionId = ordenCompra.EstadoOperacionId;
                        x.Observacion = ordenCompra.Observacion;
                    });
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                    return ordenCompra;
                }
                catch (DbEntityValidationException valiadtionException)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(valiadtionException));
                }
            }
        }

        /// <summary>
        /// Copies the header fields of the caller's order onto the stored one, then merges its
        /// lines. Lines whose OrdenCompraBienId is not found are inserted under this order. Found
        /// lines get their price, discount, tax type, description, quantity and total updated.
        /// Stored lines missing from the input are left untouched.
        /// </summary>
        public async Task<OrdenCompra> ActualizarOrdenCompra(OrdenCompra ordenCompra)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    _applicationDbContext.OrdenCompra.Where(x => x.OrdenCompraId == ordenCompra.OrdenCompraId).ToList().ForEach(x =>
                    {
                        x.TipoDocumentoId = ordenCompra.TipoDocumentoId;
                        x.NumeroDocReferencia = ordenCompra.NumeroDocReferencia;
                        x.NumeroCotizacion = ordenCompra.NumeroCotizacion;
                        x.EstadoOperacionId = ordenCompra.EstadoOperacionId;
                        // An empty or null order number is stored as "0000" rather than left
                        // blank.
                        x.NumeroOrdenCompra = string.IsNullOrEmpty(ordenCompra.NumeroOrdenCompra) ? "0000" : ordenCompra.NumeroOrdenCompra;
                        x.AlmacenId = ordenCompra.AlmacenId;
                        x.AfectaStock = ordenCompra.AfectaStock;
                        x.FechaEmision = ordenCompra.FechaEmision;
                        x.FechaEntrega = ordenCompra.FechaEntrega;
                        x.FormaPagoId = ordenCompra.FormaPagoId;
                        x.ClienteId = ordenCompra.ClienteId;
                        x.MonedaId = ordenCompra.MonedaId;
                        x.ImpuestoId = ordenCompra.ImpuestoId;
                        x.LugarEntregaId = ordenCompra.LugarEntregaId;
                        x.LugarEntrega = ordenCompra.LugarEntrega;
                        x.Observacion = ordenCompra.Observacion;
                        x.SubTotal = ordenCompra.SubTotal;
                        x.TotalExonerado = ordenCompra.TotalExonerado;
                        x.TotalInafecto = ordenCompra.TotalInafecto;
                        x.Descuento = ordenCompra.Descuento;
                        x.TotalImpuesto = ordenCompra.TotalImpuesto;
                        x.MontoTotal = ordenCompra.MontoTotal;
                    });

                    // The header is saved before the lines, so the header change and the line
                    // changes are separate saves inside the same transaction.
                    await _applicationDbContext.SaveChangesAsync();

                    ordenCompra.OrdenCompraBienServicio.ToList().ForEach(x =>
                    {
                        // A line whose OrdenCompraBienId matches no stored row makes this lookup
                        // return null, and the line is then inserted as new.
                        var itemOrdenCompra = _applicationDbContext.OrdenCompraBienServicio.Where(a => a.OrdenCompraBienId == x.OrdenCompraBienId).FirstOrDefault();
                        if (itemOrdenCompra == null)
                        {
                            // The foreign key is set from the caller's order id before adding, so
                            // the new line attaches to this order whatever id it carried.
                            x.OrdenCompraId = ordenCompra.OrdenCompraId;
                            _applicationDbContext.OrdenCompraBienServicio.Add(x);
                            // Each line is saved on its own with the synchronous SaveChanges; all
                            // of these saves still belong to the transaction committed below.
                            _applicationDbContext.SaveChanges();
                        }
                        else
                        {
                            // UnidadMedidaId is not among the updated fields, so this method does
                            // not store a unit change on an existing line.
                            _applicationDbContext.OrdenCompraBienServicio.Where(a => a.OrdenCompraBienId == x.OrdenCompraBienId).ToList()
                                .ForEach(b =>
                                {
                                    b.TipoImpuestoId = x.TipoImpuestoId;
                                    b.Descripcion = x.Descripcion;
                                    b.ValorUnitario = x.ValorUnitario;
                                    b.PorcentajeDescuento = x.PorcentajeDescuento;
                                    b.ValorDescuento = x.ValorDescuento;
                                    b.ImporteDescuento = x.ImporteDescuento;
                                    b.Cantidad = x.Cantidad;
                                    b.ImporteTotal = x.ImporteTotal;
                                }
                                );

                            _applicationDbContext.SaveChanges();
                        }

                    });

                    dbTransaction.Commit();
                    return ordenCompra;
                }
                catch (DbEntityValidationException valiadtionException)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(valiadtionException));
                }
            }
        }

        /// <summary>
        /// Builds a filter by ANDing one condition for each key present in parameters. A missing
        /// key adds no condition, so an empty dictionary returns all orders, capped as below.
        /// Values are converted with Convert, so a key whose value cannot be converted makes the
        /// method throw.
        /// </summary>
        public IEnumerable<OrdenCompra> ListarOrdenCompra(Dictionary<string, object> parameters)
        {
            Expression<Func<OrdenCompra, bool>> where = PredicateBuilder.True<OrdenCompra>();

            // Substring match on the order code; through Entity Framework, Contains becomes a LIKE
            // with wildcards on both sides of the value.
            if (parameters.ContainsKey("codigo"))
            {
                var value = parameters["codigo"].ToString();
                where = where.And(x => x.Codigo.Contains(value));
            }

            if (parameters.ContainsKey("almacenId"))
            {
                var value = Convert.ToInt32(parameters["almacenId"]);
                where = where.And(x => x.AlmacenId == value);
            }

            if (parameters.ContainsKey("tipoOperacion"))
            {
                var value = parameters["tipoOperacion"].ToString();
                where = where.And(x => x.TipoOperacion == value);
            }

            // One text matches either the client's document number or its company name, each as a
            // substring.
            if (parameters.ContainsKey("razonSocial"))
            {
                var value = parameters["razonSocial"].ToString();
                where = where.And(x => x.Cliente.NumeroDocumento.Contains(value)
                    || x.Cliente.RazonSocial.Contains(value));
            }

            // Filters by the code of the related EstadoOperacion row, not by its id.
            if (parameters.ContainsKey("estadoOperacion"))
            {
                var value = Convert.ToString(parameters["estadoOperacion"]);
                where = where.And(x => x.EstadoOperacion.Codigo == value);
            }

            // Applied only when both dates are given. Stored dates are cut to the day, so with 1
            // March to 31 March an order issued at 18:00 on 31 March is still included.
            if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
            {
                var fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                var fechFinal = Convert.ToDateTime(parameters["fechaFinal"]);
                where = where.And(x => DbFunctions.TruncateTime(x.FechaEmision) >= fechaInicio && DbFunctions.TruncateTime(x.FechaEmision) <= fechFinal);
            }

            if (parameters.ContainsKey("periodoEmpresaId"))
            {
                var periodoEmpresaId = Convert.ToInt32(parameters["periodoEmpresaId"]);
                where = where.And(x => x.PeriodoEmpresaId == periodoEmpresaId);
            }

            // Estado is compared as an exact string, such as the "A" used by OrdenCompraPorCodigo.
            if (parameters.ContainsKey("estado"))
            {
                var estado = Convert.ToString(parameters["estado"]);
                where = where.And(x => x.Estado == estado);
            }


            // The matching rows are sorted newest first, and then up to 500 of them are taken.
            return _applicationDbContext.OrdenCompra
                .Include(x => x.TipoDocumento)
                .Include(x => x.EstadoOperacion)
                .Include(x => x.Cliente.DocumentoIdentidad)
                .Include(x => x.FormaPago)
                .Include(x => x.Moneda)
                .Where(where)
                .OrderByDescending(a => a.FechaCreacion)
                .Take(500)
                .ToList();
        }

        /// <summary>
        /// Returns the first order with this code whose Estado is "A"; First throws when none
        /// matches.
        /// </summary>
        public OrdenCompra OrdenCompraPorCodigo(string codigo)
        {
            return _applicationDbContext.OrdenCompra
                .Include(x => x.Almacen)
                .Include(x => x.Cliente)
                .Include(x => x.FormaPago)
                .Include(x => x.EstadoOperacion)
                .Where(x => x.Codigo == codigo && x.Estado == "A").First();
        }

        /// <summary>
        /// Saves an order with its lines and no stock effect, after setting Cantidad to the sum of
        /// line quantities. No lookup or counter is touched, and the method returns nothing.
        /// </summary>
        public async Task InsertarOrdenTrabajo(OrdenCompra ordenCompra)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    ordenCompra.Cantidad = ordenCompra.OrdenCompraBienServicio.Sum(x => x.Cantidad);
                    _applicationDbContext.OrdenCompraBienServicio.AddRange(ordenCompra.OrdenCompraBienServicio);
                    _applicationDbContext.OrdenCompra.Add(ordenCompra);
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                    return;
                }
                catch (DbEntityValidationException valiadtionException)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(valiadtionException));
                }
            }
        }

        /// <summary>
        /// Copies a smaller set of header fields than ActualizarOrdenCompra, leaving state,
        /// document number and totals as stored. It then updates the stored lines from the matching
        /// incoming ones.
        /// </summary>
        public async Task ActualizarOrdenTrabajo(OrdenCompra ordenCompra)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.OrdenCompra.Where(x => x.OrdenCompraId == ordenCompra.OrdenCompraId).ToList().ForEach(x =>
                    {
                        x.NumeroCotizacion = ordenCompra.NumeroCotizacion;
                        x.AlmacenId = ordenCompra.AlmacenId;
                        x.AfectaStock = ordenCompra.AfectaStock;
                        x.FechaEmision = ordenCompra.FechaEmision;
                        x.FechaEntrega = ordenCompra.FechaEntrega;
                        x.FormaPagoId = ordenCompra.FormaPagoId;
                        x.ClienteId = ordenCompra.ClienteId;
                        x.MonedaId = ordenCompra.MonedaId;
                        x.ImpuestoId = ordenCompra.ImpuestoId;
                        x.LugarEntrega = ordenCompra.LugarEntrega;
                        x.Observacion = ordenCompra.Observacion;
                    });

                    await _applicationDbContext.SaveChangesAsync();
                    // Walks the stored lines, not the incoming ones. Incoming lines with no stored
                    // match are not added, and stored lines without an incoming match keep their
                    // values.
                    _applicationDbContext.OrdenCompraBienServicio.Where(x => x.OrdenCompraId == ordenCompra.OrdenCompraId).ToList().ForEach(x =>
                    {
                        var itemOrden = ordenCompra.OrdenCompraBienServicio.Where(a => a.OrdenCompraBienId == x.OrdenCompraBienId).FirstOrDefault();
                        if (itemOrden != null)
                        {
                            // Unlike ActualizarOrdenCompra, this method updates the unit of
                            // measure but not the quantity.
                            x.Descripcion = itemOrden.Descripcion;
                            x.UnidadMedidaId = itemOrden.UnidadMedidaId;
                            x.ValorUnitario = itemOrden.ValorUnitario;
                            x.ImporteDescuento = itemOrden.ImporteDescuento;
                            x.PorcentajeDescuento = itemOrden.PorcentajeDescuento;
                            x.ValorDescuento = itemOrden.ValorDescuento;
                            x.ImporteTotal = itemOrden.ImporteTotal;
                        }
                    });
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                    return;
                }
                catch (DbEntityValidationException valiadtionException)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(valiadtionException));
                }
            }
        }

        /// <summary>
        /// Same steps as InsertarOrdenTrabajo, but it returns the same order instance that was
        /// added and saved.
        /// </summary>
        public async Task<OrdenCompra> InsertarOrdenPedido(OrdenCompra ordenCompra)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    ordenCompra.Cantidad = ordenCompra.OrdenCompraBienServicio.Sum(x => x.Cantidad);
                    _applicationDbContext.OrdenCompraBienServicio.AddRange(ordenCompra.OrdenCompraBienServicio);
                    _applicationDbContext.OrdenCompra.Add(ordenCompra);
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                    return ordenCompra;
                }
                catch (DbEntityValidationException valiadtionException)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(valiadtionException));
                }
            }
        }

        /// <summary>
        /// Ignores parameters and returns up to 100 orders with document type, client identity
        /// document and currency loaded. No ordering is applied, so the database decides which rows
        /// come back. AsNoTracking means later SaveChanges calls do not save changes made to the
        /// returned objects.
        /// </summary>
        public async Task<IEnumerable<OrdenCompra>> ListarCompra(Dictionary<string, object> parameters)
        {
            Expression<Func<OrdenCompra, bool>> where = PredicateBuilder.True<OrdenCompra>();

            return (await _applicationDbContext.OrdenCompra
                .Include(x => x.TipoDocumento)
                .Include(x => x.Cliente.DocumentoIdentidad)
                .Include(x => x.Moneda)
                .AsNoTracking()
                .Take(100)
                .ToListAsync());
        }
    }
}
