/*
 * Persists and queries warehouse movements (MovimientoAlmacen) and keeps the running balances in
 * MovimientoAlmacenSaldo in step with them, one balance per item and warehouse. The filter methods
 * build an expression predicate from a key/value dictionary, adding one AND clause for each key
 * they recognise, and then load the matching movements newest first. Each write method opens a
 * database transaction on the context, adjusts balance rows item by item with intermediate saves,
 * then adds the lines and header and commits. InsertarMovimiento and ImportarIngreso change
 * balances at once, while records written by InsertarIventario and InsertarTransferencia move
 * quantities only when AprobarInventario or AprobarTransferencia runs.
 */
using belriVex.Infra.Factory;
using System;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using belriVex.Common;
using System.Data.Entity.Validation;
using System.Data;

namespace belriVex.Repositories
{
    /// <summary>
    /// Repository for MovimientoAlmacen built on RepositoryBase. The generic search path goes
    /// through IncludeEntity, BuildWhere and SearchFor. The other methods write their own queries
    /// and balance updates against _applicationDbContext. Balance rows are keyed by BienServicioId
    /// and AlmacenId, and also by PeriodoEmpresaId in most methods. AprobarInventario and
    /// AprobarIngreso match on item and warehouse only.
    /// </summary>
    public class MovimientoAlmacenRepository : RepositoryBase<MovimientoAlmacen>, IMovimientoAlmacenRepository
    {
        /// <summary>
        /// The context is handed to the base class. All methods here work through
        /// _applicationDbContext, and each write method opens its own transaction on its Database.
        /// </summary>
        public MovimientoAlmacenRepository(ApplicationDbContext applicationContext) : base(applicationContext) { }

        /// <summary>
        /// Names of the navigation properties that the generic search eager-loads. SearchFor passes
        /// this array to ExecuteSearch. Each string must name a navigation property of
        /// MovimientoAlmacen, or the include fails when the query runs.
        /// </summary>
        public override string[] IncludeEntity()
        {
            String[] args = { "Personal", "Proveedor", "DocumentoComercial" };
            return args;
        }

        /// <summary>
        /// Starts from an always-true predicate and ANDs one clause for each recognised key. Keys
        /// that are absent add nothing, so an empty dictionary matches every movement. Only the
        /// presence of a key is tested: a key that is present with a null value makes ToString
        /// throw NullReferenceException in the string filters.
        /// </summary>
        public override Expression<Func<MovimientoAlmacen, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<MovimientoAlmacen, bool>> query = PredicateBuilder.True<MovimientoAlmacen>();

            if (parameterList.ContainsKey("codigo"))
            {
                string codigo = parameterList["codigo"].ToString();
                // Contains becomes a substring match in SQL, so a codigo of "12" also matches a
                // code such as "A120".
                query = query.And(x => x.Codigo.Contains(codigo));
            }

            if (parameterList.ContainsKey("fechaMovimiento"))
            {
                DateTime fechaMovimiento = Convert.ToDateTime(parameterList["fechaMovimiento"]);
                // TruncateTime drops the time of day on the database side. A movement recorded at
                // any hour of the given day therefore matches, as long as the value passed in has
                // no time part itself.
                query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) == fechaMovimiento);
            }

            // The range applies only when both ends are supplied; either key on its own is ignored
            // here. ListarInventario, by contrast, treats a lone fechaInicio as a single day. Both
            // ends are inclusive and compare the date part only.
            if (parameterList.ContainsKey("fechaInicio") && parameterList.ContainsKey("fechaFinal"))
            {
                DateTime fechaInicio = Convert.ToDateTime(parameterList["fechaInicio"]);
                DateTime fechaFinal = Convert.ToDateTime(parameterList["fechaFinal"]);

                query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) >= fechaInicio && DbFunctions.TruncateTime(x.FechaMovimiento) <= fechaFinal);
            }

            if (parameterList.ContainsKey("razonSocial"))
            {
                string razonSocial = parameterList["razonSocial"].ToString();
                // Filters through the Proveedor navigation property. Movements whose supplier
                // RazonSocial does not contain the given text are dropped.
                query = query.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
            }

            if (parameterList.ContainsKey("docComercialId"))
            {
                Int32 docComercialId = Convert.ToInt32(parameterList["docComercialId"]);
                query = query.And(x => x.DocumentoComercialId == docComercialId);
            }

            if (parameterList.ContainsKey("operacion"))
            {
                String operacion = Convert.ToString(parameterList["operacion"]);
                // Compares against the related TipoOperacion's Codigo, not the movement's own
                // Operacion column that the Listar methods use. Trim strips surrounding spaces
                // from the value passed in only; the stored code is compared as it is.
                query = query.And(x => x.TipoOperacion.Codigo == operacion.Trim());
            }

            return query;
        }

        /// <summary>
        /// Generic search entry point. It hands the navigation list, the predicate from BuildWhere
        /// and orderBy to ExecuteSearch.
        /// </summary>
        public override List<MovimientoAlmacen> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        /// <summary>
        /// Saves a movement whose lines carry a Diferencia. For each item not yet seen in this
        /// warehouse and PeriodoEmpresa, it also creates an empty balance row and zero-valued
        /// BienPrecio rows. Balance quantities and amounts are not changed here; AprobarInventario
        /// applies the Diferencia of each line later. Only DbEntityValidationException is caught
        /// and rethrown as a plain Exception. Any other exception leaves the using block, and the
        /// uncommitted transaction is discarded when it is disposed.
        /// </summary>
        public async Task<MovimientoAlmacen> InsertarIventario(MovimientoAlmacen movimiento)
        {

            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Item ids in line order. An id repeated on two lines appears twice in this
                    // list. Its second pass finds the balance row saved on the first pass and does
                    // nothing.
                    var bienServList = movimiento.MovimientoAlmacenBien.Select(x => x.BienServicioId).ToList();
                    // The format string is "00", so the month becomes two digits: month 3 gives
                    // "03" and month 11 gives "11". The result is matched against
                    // MesContable.Codigo. If no row matches, mesContable is null and reading its
                    // MesContableId below throws NullReferenceException.
                    string mes = movimiento.FechaMovimiento.Month.ToString("0".PadLeft(2, '0'));
                    MesContable mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    foreach (var item in bienServList)
                    {
                        // Looks for this item's running balance in the movement's warehouse and
                        // PeriodoEmpresa. Setup work is done only when no balance row exists yet.
                        var bien = _applicationDbContext.MovimientoAlmacenSaldo
                              .Where(x => x.BienServicioId == (item)
                                  && x.AlmacenId == movimiento.AlmacenId
                                 && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                        
                        if (bien == null)
                        {
                            foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                            {
                                if (item == ordenItem.BienServicioId)
                                {
                                    // The new balance row is given its keys only. Its quantity and
                                    // amount fields are not set here; an approval fills them in
                                    // later.
                                    MovimientoAlmacenSaldo saldos = new MovimientoAlmacenSaldo()
                                    {
                                            AlmacenId = movimiento.AlmacenId,
                                            MesContableId = mesContable.MesContableId,
                                            PeriodoEmpresaId = movimiento.PeriodoEmpresaId,
                                            BienServicioId = ordenItem.BienServicioId
                                    };

                                    _applicationDbContext.MovimientoAlmacenSaldo.Add(saldos);

                                    // Saving inside the transaction makes this row visible to the
                                    // FirstOrDefault query on later passes. A repeated item id is
                                    // therefore not set up twice.
                                    await _applicationDbContext.SaveChangesAsync();
                                    // Every price type in TipoPrecio is read so that each one gets
                                    // a BienPrecio row for this item's BienAlmacen.
                                    List<int> listaTipoPrecio = _applicationDbContext.TipoPrecio.Select(x => x.TipoPrecioId).ToList();


                                    foreach (var tipoPrecioId in listaTipoPrecio)
                                    {
                                        // First throws InvalidOperationException if the item has
                                        // no BienAlmacen row for this warehouse, which aborts the
                                        // whole insert. The same lookup is repeated for each price
                                        // type and gives the same row each time.
                                        var bienAlmacen = _applicationDbContext.BienAlmacen.Where(x => x.BienServicioId == ordenItem.BienServicioId && x.AlmacenId == movimiento.AlmacenId).First();

                                        // A BienPrecio is created only where that price type is
                                        // missing for this BienAlmacen. Existing prices are kept,
                                        // and no duplicate row is added.
                                        if (_applicationDbContext.BienPrecio.Where
                                            (x => x.TipoPrecioId == tipoPrecioId && x.BienAlmacenId == bienAlmacen.BienAlmacenId).FirstOrDefault() == null)
                                        {
                                            BienPrecio bienPrecio = new BienPrecio()
                                            {
                                                TipoPrecioId = (Int32) tipoPrecioId,
                                                BienAlmacenId = bienAlmacen.BienAlmacenId,
                                                Margen = 0,
                                                PrecioSinIgv = 0,
                                                PrecioNacional = 0,
                                                PrecioDolares = 0
                                            };

                                            _applicationDbContext.BienPrecio.Add(bienPrecio);

                                            _applicationDbContext.SaveChanges();

                                        }
                                    }

                                    // Stops after the first line that carries this item id, so one
                                    // balance row and one set of prices are created per item.
                                    break;
                                }
                            }
                            continue;
                        }
                    }
                    // Lines are queued for insert together with the header. None of them reaches
                    // the database until the SaveChangesAsync further down.
                    _applicationDbContext.MovimientoAlmacenBien.AddRange(movimiento.MovimientoAlmacenBien);
                    // Header totals come from Diferencia, not Cantidad. For example, lines with
                    // Diferencia 3 at 5.00 and Diferencia 2 at 1.50 give a Cantidad of 5 and a
                    // SubTotal and PrecioTotal of 18.00, with Impuesto fixed at 0.
                    movimiento.Cantidad = movimiento.MovimientoAlmacenBien.Sum(x => x.Diferencia);
                    decimal precioTotal = 0;
                    foreach (var item in movimiento.MovimientoAlmacenBien)
                    {
                        precioTotal += item.Diferencia * item.ValorUnitario;
                    }
                    movimiento.SubTotal = precioTotal;
                    movimiento.Impuesto = 0;
                    movimiento.PrecioTotal = precioTotal;
                    // The movement is stamped with the month of its FechaMovimiento.
                    // EstadoOperacionId stays as the caller set it, and AprobarInventario later
                    // selects only headers whose state is PENDIENTE.
                    movimiento.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                    await _applicationDbContext.SaveChangesAsync();
                    // Commit runs only after the header has been saved. An exception before this
                    // point leaves every balance row and price written above uncommitted.
                    dbTransaction.Commit();

                    return movimiento;
                }
                catch (DbEntityValidationException dbEx)
                {
                    // Validation errors are rolled back and rethrown as a plain Exception whose
                    // message comes from GetEntityValidationErrorMessage.
                    dbTransaction.Rollback();
                    string res = GetEntityValidationErrorMessage(dbEx);
                    throw new Exception(res);
                }
            }
        }

        /// <summary>
        /// Updates only the text and line figures of a saved movement. It copies the header's
        /// Observacion and, for each incoming line, the ValorUnitario, Cantidad, Importe and
        /// Observacion onto the stored line with the same MovimientoAlmacenBienId. Balances and
        /// header totals are not recalculated. An incoming line that matches no stored row gives an
        /// empty list and changes nothing.
        /// </summary>
        public async Task<MovimientoAlmacen> ActualizarIventario(MovimientoAlmacen movimiento)
        {

            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Loads the header rows as tracked entities and edits them in memory.
                    // SaveChangesAsync then writes the changed Observacion.
                    _applicationDbContext.MovimientoAlmacen.Where(m => m.MovimientoAlmacenId == movimiento.MovimientoAlmacenId).ToList().ForEach(b =>
                    {
                       
                        b.Observacion = movimiento.Observacion;
                    }
               );
                    await _applicationDbContext.SaveChangesAsync();
                    // Each incoming line is matched and saved on its own. If a later line fails
                    // validation, the catch rolls back the earlier saves too, because they all
                    // belong to the same transaction.
                    movimiento.MovimientoAlmacenBien.ToList().ForEach(x =>
                    {
                        _applicationDbContext.MovimientoAlmacenBien.Where(c => c.MovimientoAlmacenBienId == x.MovimientoAlmacenBienId && x.MovimientoAlmacenId == movimiento.MovimientoAlmacenId).ToList().ForEach(d =>
                        {
                            d.ValorUnitario = x.ValorUnitario;
                            d.Cantidad = x.Cantidad;
                            d.Importe = x.Importe;
                            d.Observacion = x.Observacion;
                        }
                    );
                        _applicationDbContext.SaveChanges();
                    }
                   );

                    dbTransaction.Commit();

                    return movimiento;
                }
                catch (DbEntityValidationException dbEx)
                {
                    dbTransaction.Rollback();
                    string res = GetEntityValidationErrorMessage(dbEx);
                    throw new Exception(res);
                }
            }
        }

        /// <summary>
        /// Returns movements for listing with seven related entities loaded, newest FechaCreacion
        /// first. The filters work like BuildWhere, with three differences. The operacion filter
        /// compares the movement's own Operacion column. almacenId limits the list to one
        /// warehouse. A lone fechaInicio selects that single day.
        /// </summary>
        public IEnumerable<MovimientoAlmacen> ListarInventario(Dictionary<string, object> parameters)
        {
            try
            {
                Expression<Func<MovimientoAlmacen, bool>> query = PredicateBuilder.True<MovimientoAlmacen>();

                if (parameters.ContainsKey("codigo"))
                {
                    string codigo = parameters["codigo"].ToString();
                    query = query.And(x => x.Codigo.Contains(codigo));
                }

                if (parameters.ContainsKey("operacion"))
                {
                    string operacion = parameters["operacion"].ToString();
                    query = query.And(x => x.Operacion == operacion);
                }

                // Convert.ToInt32 accepts a boxed number or a numeric string. A non-numeric string
                // throws FormatException before any query runs.
                if (parameters.ContainsKey("almacenId"))
                {
                    int almacen = Convert.ToInt32(parameters["almacenId"]);
                    query = query.And(x => x.AlmacenId == almacen);
                }

                // With both dates the filter is an inclusive range of days. With only fechaInicio
                // it narrows to that one day. fechaFinal on its own is ignored.
                if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
                {
                    DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                    DateTime fechFinal = Convert.ToDateTime(parameters["fechaFinal"]);

                    query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) >= fechaInicio && DbFunctions.TruncateTime(x.FechaMovimiento) <= fechFinal);
                }
                else if(parameters.ContainsKey("fechaInicio"))
                {
                    DateTime fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                    query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) == fechaInicio);
                }

                if (parameters.ContainsKey("razonSocial"))
                {
                    string razonSocial = parameters["razonSocial"].ToString();
                    query = query.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
                }

                // ToList runs the query at once, so the IEnumerable returned is an in-memory list
                // that can be enumerated without the context.
                return _applicationDbContext.MovimientoAlmacen
                  .Include(x => x.Moneda)
                  .Include(x => x.Personal)
                  .Include(x => x.Almacen)
                  .Include(x => x.DocumentoComercial)
                  .Include(x => x.TipoMovimiento)
                  .Include(x => x.TipoOperacion)
                  .Include(x => x.EstadoOperacion)
                  .Where(query).OrderByDescending(x => x.FechaCreacion).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the movement with this id together with its TipoMovimiento, TipoOperacion and
        /// EstadoOperacion, or null when no such movement exists. Its lines are not loaded by this
        /// query.
        /// </summary>
        public async Task<MovimientoAlmacen> BuscarInventarioId(int id)
        {
            return await _applicationDbContext.MovimientoAlmacen
                   .Include(x => x.TipoMovimiento)
                  .Include(x => x.TipoOperacion)
                  .Include(x => x.EstadoOperacion)
                  .Where(x => x.MovimientoAlmacenId == id).OrderByDescending(x => x.FechaCreacion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Filter set for receipts and issues. fechaPedido matches a single day of FechaMovimiento,
        /// and operacionList keeps movements whose Operacion is in the list. operacion narrows the
        /// result to one code. When both operacionList and operacion are given, a movement must
        /// satisfy both.
        /// </summary>
        public IEnumerable<MovimientoAlmacen> ListarMovimiento(Dictionary<string, object> parameters)
        {
            try
            {
                Expression<Func<MovimientoAlmacen, bool>> query = PredicateBuilder.True<MovimientoAlmacen>();

                if (parameters.ContainsKey("codigo"))
                {
                    string codigo = parameters["codigo"].ToString();
                    query = query.And(x => x.Codigo.Contains(codigo));
                }

                if (parameters.ContainsKey("fechaPedido"))
                {
                    DateTime fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) == fechaPedido);
                }

                if (parameters.ContainsKey("razonSocial"))
                {
                    string razonSocial = parameters["razonSocial"].ToString();
                    query = query.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
                }

                if (parameters.ContainsKey("docComercialId"))
                {
                    Int32 docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    query = query.And(x => x.DocumentoComercialId == docComercialId);
                }

                if (parameters.ContainsKey("operacionList"))
                {
                    // The value must be a List<String>; any other type throws
                    // InvalidCastException. Contains on the captured list becomes an IN clause,
                    // and an empty list matches no rows.
                    List<String> operacionList = (List<String>)parameters["operacionList"];

                    query = query.And(x => operacionList.Contains(x.Operacion));
                }

                if (parameters.ContainsKey("almacenId"))
                {
                    int almacen = Convert.ToInt32(parameters["almacenId"]);
                    query = query.And(x => x.AlmacenId == almacen);
                }

                if (parameters.ContainsKey("operacion"))
                {
                    string operacion = parameters["operacion"].ToString();
                    query = query.And(x => x.Operacion == operacion);
                }

                return _applicationDbContext.MovimientoAlmacen
                    .Include(x => x.EstadoOperacion)
                    .Include(x => x.Moneda)
                  .Include(x => x.Personal)
                  .Include(x => x.TipoOperacion)
                  .Include(x => x.TipoMovimiento)
                  .Include(x => x.DocumentoComercial)
                  .Where(query).OrderByDescending(x => x.FechaCreacion).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves a receipt or an issue, updates balances straight away, and stores the movement as
        /// APROBADO. The code of the TipoMovimiento chooses the path. "IG" adds quantity and value
        /// to each item's balance, and "SL" subtracts them. Any other code changes no balance but
        /// still saves the lines and header. Parameter "0004" with ValorCadena "S" turns on stock
        /// checks for issues. Parameter "0010" decides how an existing balance's unit price is set
        /// on receipts.
        /// </summary>
        public async Task<MovimientoAlmacen> InsertarMovimiento(MovimientoAlmacen movimiento)
        {

            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var bienServList = movimiento.MovimientoAlmacenBien.Select(x => x.BienServicioId).ToList();
                    string mes = movimiento.FechaMovimiento.Month.ToString("0".PadLeft(2, '0'));
                    MesContable mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    // Single throws if this parameter row is missing or appears more than once, so
                    // each of these settings must exist exactly once.
                    var validarStock = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0004");
                    var estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == EstadoOperacionConstant.APROBADO).First();
                    // FirstOrDefault gives null for an unknown TipoMovimientoId, and reading its
                    // Codigo below then throws NullReferenceException.
                    var tipoOperacion = _applicationDbContext.TipoMovimiento.Where(x => x.TipoMovimientoId == movimiento.TipoMovimientoId).FirstOrDefault();
                    var conPromedio = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0010");
                    // Convert.ToBoolean gives true for any non-zero number and false for zero or
                    // null. True selects the averaged, rounded unit price on receipts.
                    var configPromedio = Convert.ToBoolean(conPromedio.ValorNumerico);
                    if (tipoOperacion.Codigo == "IG")
                    {
                        movimiento.Operacion = "IG";
                        foreach (var item in bienServList)
                        {
                            var bien = _applicationDbContext.MovimientoAlmacenSaldo
                                .Where(x => x.BienServicioId == (item) && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                            // There is no balance yet for this item in this warehouse and
                            // PeriodoEmpresa. A new row is started from the receipt line alone,
                            // with every "Anterior" field set to zero.
                            if (bien == null)
                            {
                                foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                                {
                                    if (item == ordenItem.BienServicioId)
                                    {
                                        MovimientoAlmacenSaldo saldos = new MovimientoAlmacenSaldo()
                                        {
                                            BienServicioId = ordenItem.BienServicioId,
                                            AlmacenId = movimiento.AlmacenId,
                                            MesContableId = mesContable.MesContableId,
                                            PeriodoEmpresaId = movimiento.PeriodoEmpresaId

                                        };

                                        // Example: 5 units at 14.00 give a valorTot of 70.00 and a
                                        // valorUnit of 70.00 / 5 = 14.00. A quantity of zero
                                        // leaves valorUnit at 0 instead of dividing by zero.
                                        var valorTot = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                        var cant = ordenItem.Cantidad;
                                        decimal valorUnit = 0;
                                        if (cant != 0)
                                        {
                                            valorUnit = valorTot / ordenItem.Cantidad;
                                        }


                                        saldos.ValorUnitAnterior = 0;
                                        saldos.ValorUnitario = ordenItem.ValorUnitario;
                                        saldos.CantidadIngresoAnterior = 0;
                                        saldos.CantidadIngreso = ordenItem.Cantidad;
                                        saldos.ValorIngresoAnterior = 0;
                                        saldos.ValorIngreso = valorTot;
                                        saldos.CantidadAnterior = 0;
                                        saldos.CantidadSaldo = saldos.CantidadSaldo + ordenItem.Cantidad;
                                        saldos.ValorUnitSaldo = valorUnit;
                                        saldos.MontoSaldo = saldos.MontoSaldo + valorTot;

                                        _applicationDbContext.MovimientoAlmacenSaldo.Add(saldos);

                                        // Saved for each line, so the balance row exists before
                                        // the movement lines and header are written.
                                        await _applicationDbContext.SaveChangesAsync();
                                    }
                                }
                                continue;
                            }

                            // An existing balance is updated from the first line that carries this
                            // item; the break below stops after that line.
                            foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                            {
                                if (ordenItem.BienServicioId.Equals(bien.BienServicioId))
                                {
                                    // Reads the same balance rows again as tracked entities and
                                    // edits them in memory. SaveChangesAsync then writes the
                                    // changes.
                                    _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == (item) && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).ToList().ForEach(x =>
                                      {

                                          // Example: a balance of 10 units worth 100.00 receives 5
                                          // units at 14.00. valorTot is 70.00, CantidadSaldo
                                          // becomes 15, MontoSaldo becomes 170.00 and
                                          // ValorUnitSaldo becomes 11.3333. ValorUnitario becomes
                                          // 11.33 when the average setting is on, or 14.00 when it
                                          // is off. ValorIngreso accumulates, while
                                          // CantidadIngreso holds only this receipt's quantity.
                                          var valorTot = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                          x.ValorUnitAnterior = x.ValorUnitario;
                                          x.CantidadIngresoAnterior = x.CantidadIngreso;
                                          x.CantidadIngreso = ordenItem.Cantidad;
                                          x.ValorIngresoAnterior = x.ValorIngreso;
                                          x.ValorIngreso = x.ValorIngreso + valorTot;
                                          x.CantidadAnterior = x.CantidadSaldo;
                                          x.CantidadSaldo = x.CantidadSaldo + ordenItem.Cantidad;
                                          x.MontoSaldo = x.MontoSaldo + valorTot;
                                          // If the new CantidadSaldo is 0, this division throws
                                          // DivideByZeroException. The validation-only catch does
                                          // not handle it, so the transaction is discarded.
                                          x.ValorUnitSaldo = x.MontoSaldo / x.CantidadSaldo;
                                          x.ValorUnitario = configPromedio ? Decimal.Round(x.MontoSaldo / x.CantidadSaldo, 2) : ordenItem.ValorUnitario;

                                      }
                               );
                                    await _applicationDbContext.SaveChangesAsync();
                                    break;
                                }
                            }
                        }
                    }
                    // Issue path. Each item's balance is looked up with its BienServicio loaded,
                    // so that error messages can show the product's Descripcion.
                    if (tipoOperacion.Codigo.Equals("SL"))
                    {
                        movimiento.Operacion = "SL";
                        foreach (var bienServicio in bienServList)
                        {
                            var bien = _applicationDbContext.MovimientoAlmacenSaldo.Include(a => a.BienServicio).
                                Where(x => x.BienServicioId == bienServicio && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                            // With stock checking on, an item that has no balance row stops the
                            // whole movement with an ExceptionHandlers message naming the product.
                            // Balances already saved earlier in this transaction are discarded
                            // along with it.
                            if (validarStock.ValorCadena == "S" && bien == null)
                            {
                                throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + _applicationDbContext.BienServicio.Where(x => x.BienServicioId == bienServicio).First().Descripcion);
                            }
                            foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                            {
                                if (ordenItem.BienServicioId.Equals(bienServicio))
                                {
                                    // The balance is read again for this line, and its
                                    // CantidadSaldo is compared with the quantity issued. A
                                    // balance of 3 against an issue of 4 throws; a balance of 4
                                    // against an issue of 4 passes and leaves 0.
                                    if (validarStock.ValorCadena.Equals("S"))
                                    {
                                        var bien2 = _applicationDbContext.MovimientoAlmacenSaldo.Include(a => a.BienServicio).
                                        Where(x => x.BienServicioId == ordenItem.BienServicioId && x.AlmacenId == movimiento.AlmacenId
                                              && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                                        if (bien2.CantidadSaldo < ordenItem.Cantidad)
                                        {
                                            throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + bien2.BienServicio.Descripcion);
                                        }

                                    }
                                    // With stock checking off and no balance row, this list is
                                    // empty. The issue then changes no balance, although the line
                                    // is still saved below.
                                    _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == bienServicio && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).ToList().ForEach(x =>
                                      {

                                          // Example: a balance of 15 units worth 170.00 issues 4
                                          // units at 12.00. CantidadSaldo becomes 11,
                                          // CantidadSalida grows by 4, ValorSalida grows by 48.00
                                          // and MontoSaldo falls to 122.00. The issue is valued at
                                          // the line's price, not at the balance's unit value, and
                                          // ValorUnitSaldo is kept.
                                          var valorTot = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                          x.CantidadAnterior = x.CantidadSaldo;
                                          x.CantidadSaldo = x.CantidadSaldo - ordenItem.Cantidad;
                                          x.CantidadSalida = x.CantidadSalida + ordenItem.Cantidad;
                                          x.ValorSalida = x.ValorSalida + valorTot;
                                          x.ValorUnitSaldo = x.ValorUnitSaldo;
                                          x.MontoSaldo = x.MontoSaldo - valorTot;

                                      }
                               );
                                    await _applicationDbContext.SaveChangesAsync();
                                    break;
                                }
                            }
                        }
                    }
                    // Control records attached to the movement are inserted only for receipts.
                    if(tipoOperacion.Codigo == "IG")
                    {
                        if(movimiento.BienControl.Count() > 0)
                        {
                            _applicationDbContext.BienControl.AddRange(movimiento.BienControl);
                        }
                    }
                    _applicationDbContext.MovimientoAlmacenBien.AddRange(movimiento.MovimientoAlmacenBien);
                    // Cantidad is the sum of the line quantities, and SubTotal and PrecioTotal are
                    // the sum of Cantidad × ValorUnitario. For example, 5 units at 14.00 and 2
                    // units at 3.50 give a Cantidad of 7 and a total of 77.00, with Impuesto set
                    // to 0.
                    movimiento.Cantidad = movimiento.MovimientoAlmacenBien.Sum(x => x.Cantidad);
                    decimal precioTotal = 0;
                    foreach (var item in movimiento.MovimientoAlmacenBien)
                    {
                        precioTotal += item.Cantidad * item.ValorUnitario;
                    }
                    movimiento.SubTotal = precioTotal;
                    movimiento.Impuesto = 0;
                    movimiento.PrecioTotal = precioTotal;
                    // The movement is stored as already approved, so the approval methods, which
                    // select pending headers only, find no lines for it.
                    movimiento.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                    movimiento.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();

                    return movimiento;
                }
                catch (DbEntityValidationException dbEx)
                {
                    dbTransaction.Rollback();
                    string res = GetEntityValidationErrorMessage(dbEx);
                    throw new Exception(res);
                }
            }
        }

        /// <summary>
        /// Returns the movement with this id together with TipoOperacion, TipoMovimiento and
        /// Proveedor, or null when no such movement exists.
        /// </summary>
        public async Task<MovimientoAlmacen> BuscarMovimientoId(int id)
        {
            return await _applicationDbContext.MovimientoAlmacen
                  .Include(x => x.TipoOperacion)
                  .Include(x => x.TipoMovimiento)
                  .Include(x => x.Proveedor)
                  .Where(x => x.MovimientoAlmacenId == id)
                  .OrderByDescending(x => x.FechaCreacion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Records a transfer as two movements in one transaction. The first is on the source
        /// warehouse and has no origin link. The second has the warehouse ids swapped, Operacion
        /// "TR", the "IG" movement type, a pending state, and MovientoAlmacenOrigenId pointing at
        /// the first. No balance is changed here; stock moves when AprobarTransferencia approves
        /// the second record.
        /// </summary>
        public async Task<MovimientoAlmacen> InsertarTransferencia(MovimientoAlmacen movimiento)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                // Predicate for the TipoOperacion lookup; inside the try it is narrowed to the
                // transfer operation code.
                Expression<Func<TipoOperacion, bool>> query = PredicateBuilder.True<TipoOperacion>();

                try
                {
                    var bienServList = movimiento.MovimientoAlmacenBien.Select(x => x.BienServicioId).ToList();
                    string mes = movimiento.FechaMovimiento.Month.ToString("0".PadLeft(2, '0'));

                    // Here the month and the PeriodoEmpresa must exist and be active. First throws
                    // InvalidOperationException when no row matches.
                    MesContable mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes && x.Estado == EstadoConstante.ACTIVO).First();
                    PeriodoEmpresa periodo = _applicationDbContext.PeriodoEmpresa.Where(x => x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId && x.Estado == EstadoConstante.ACTIVO).First();
                    Impuesto impuesto = _applicationDbContext.Impuesto.Where(x => x.ImpuestoId == movimiento.ImpuestoId).First();
                    var impuestoSunat = _applicationDbContext.ParametroSistema.Single(x => x.Codigo == "0001");
                    // The parameter's numeric value is used as a percentage, so 18 becomes 0.18.
                    // .Value throws if ValorNumerico is null.
                    decimal porcentaje = impuestoSunat.ValorNumerico.Value / 100;

                    int almacenOrigenId = movimiento.AlmacenId;
                    int? almacenDestinoId = movimiento.AlmacenDestinoId;
                    query = query.And(x => x.Codigo.Trim() == TipoOperacionConstant.TRANSFERENCIA_ALMACENES);

                    TipoOperacion tipoOperacion = _applicationDbContext.TipoOperacion.Where(query).First();
                    EstadoOperacion estadoOperacion = _applicationDbContext.EstadoOperacion
                                                .Where(x => x.Codigo == EstadoOperacionConstant.PENDIENTE).First();


                    foreach (var item in bienServList)
                    {
                        // The balance is matched on PeriodoId through PeriodoEmpresa, so a row in
                        // any PeriodoEmpresa of the same period counts. Only whether a row exists
                        // is checked, not its quantity.
                        var bien = await _applicationDbContext.MovimientoAlmacenSaldo.Include(x => x.BienServicio).
                            Where(x => x.BienServicioId == (item) && x.AlmacenId == movimiento.AlmacenId && x.PeriodoEmpresa.PeriodoId == periodo.PeriodoId).FirstOrDefaultAsync();
                        var bienInfo = _applicationDbContext.BienServicio.Where(x => x.BienServicioId == (item)).First();

                        if (bien == null)
                        {
                            // The first item without a balance aborts the transfer with
                            // ApplicationException; nothing has been saved at this point.
                            throw new System.ApplicationException("El producto  " + bienInfo.Descripcion + " no tiene stock suficiente");
                        }
                    }


                    _applicationDbContext.MovimientoAlmacenBien.AddRange(movimiento.MovimientoAlmacenBien);
                    movimiento.Cantidad = movimiento.MovimientoAlmacenBien.Sum(x => x.Cantidad);
                    decimal precioTotal = 0;
                    foreach (var item in movimiento.MovimientoAlmacenBien)
                    {
                        precioTotal += item.Cantidad * item.ValorUnitario;
                    }
                    movimiento.SubTotal = precioTotal;
                    // Tax is added only when the movement's Impuesto code is "S". For example, a
                    // SubTotal of 200.00 with a parameter of 18 gives an Impuesto of 36.00 and a
                    // PrecioTotal of 236.00. Otherwise Impuesto keeps the caller's value, and
                    // PrecioTotal adds it to SubTotal.
                    if (impuesto.Codigo.Trim() == "S")
                    {
                        movimiento.Impuesto = movimiento.SubTotal * porcentaje;
                    }
                    movimiento.PrecioTotal = movimiento.SubTotal + movimiento.Impuesto;
                    // The source record has no origin link. ListarTransferencia selects records in
                    // this state when almacenOrigenId is passed.
                    movimiento.MovientoAlmacenOrigenId = null;
                    movimiento.AlmacenDestinoId = almacenDestinoId;
                    movimiento.MesContableId = mesContable.MesContableId;
                    // DbSet.Add returns the entity it was given, so movimientoOrigen is the same
                    // object. After this save it holds the generated MovimientoAlmacenId that is
                    // read below.
                    var movimientoOrigen = _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                    await _applicationDbContext.SaveChangesAsync();

                    // First throws if no TipoMovimiento has the code "IG".
                    var tipoMov = _applicationDbContext.TipoMovimiento.Where(x => x.Codigo.Trim() == "IG").First();


                    // The same movimiento object and its lines are re-pointed for the receiving
                    // side. AlmacenId becomes the destination and AlmacenDestinoId becomes the
                    // source. AprobarTransferencia relies on this order when it adds stock to
                    // AlmacenId and removes it from AlmacenDestinoId.
                    _applicationDbContext.MovimientoAlmacenBien.AddRange(movimiento.MovimientoAlmacenBien);
                    movimiento.AlmacenDestinoId = almacenOrigenId;
                    // .Value throws InvalidOperationException if no destination warehouse was
                    // given.
                    movimiento.AlmacenId = almacenDestinoId.Value;
                    movimiento.MovientoAlmacenOrigenId = movimientoOrigen.MovimientoAlmacenId;
                    movimiento.Operacion = "TR";
                    movimiento.TipoMovimientoId = tipoMov.TipoMovimientoId;
                    movimiento.TipoOperacionId = tipoOperacion.TipoOperacionId;
                    movimiento.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                    _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                    await _applicationDbContext.SaveChangesAsync();
                    // The returned object holds the receiving-side values set above.
                    dbTransaction.Commit();
                    return movimiento;
                }
                catch (DbEntityValidationException dbEx)
                {
                    dbTransaction.Rollback();
                    string res = GetEntityValidationErrorMessage(dbEx);
                    throw new Exception(res);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Lists transfer records for the receiving side. The filters match ListarMovimiento,
        /// except that almacenId also requires a non-null MovientoAlmacenOrigenId. Only the second
        /// records written by InsertarTransferencia for that warehouse are returned.
        /// </summary>
        public IEnumerable<MovimientoAlmacen> ListarRecepcionTransferencia(Dictionary<string, object> parameters)
        {
            try
            {
                Expression<Func<MovimientoAlmacen, bool>> query = PredicateBuilder.True<MovimientoAlmacen>();

                if (parameters.ContainsKey("codigo"))
                {
                    string codigo = parameters["codigo"].ToString();
                    query = query.And(x => x.Codigo.Contains(codigo));
                }
                if (parameters.ContainsKey("fechaPedido"))
                {
                    DateTime fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) == fechaPedido);
                }
                if (parameters.ContainsKey("razonSocial"))
                {
                    string razonSocial = parameters["razonSocial"].ToString();
                    query = query.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
                }
                if (parameters.ContainsKey("docComercialId"))
                {
                    Int32 docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    query = query.And(x => x.DocumentoComercialId == docComercialId);
                }
                if (parameters.ContainsKey("operacionList"))
                {
                    List<String> operacionList = (List<String>)parameters["operacionList"];

                    query = query.And(x => operacionList.Contains(x.Operacion));
                }
                if (parameters.ContainsKey("almacenId"))
                {
                    int almacen = Convert.ToInt32(parameters["almacenId"]);
                    query = query.And(x => x.AlmacenId == almacen && x.MovientoAlmacenOrigenId != null);
                }
                if (parameters.ContainsKey("operacion"))
                {
                    string operacion = parameters["operacion"].ToString();
                    query = query.And(x => x.Operacion == operacion);
                }
                return _applicationDbContext.MovimientoAlmacen
                  .Include(x => x.EstadoOperacion)
                  .Include(x => x.Personal)
                  .Include(x => x.TipoOperacion)
                  .Include(x => x.TipoMovimiento)
                  .Include(x => x.DocumentoComercial)
                  .Where(query).OrderByDescending(x => x.FechaCreacion).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists transfers from the sending side. Besides the ListarMovimiento filters it accepts
        /// fechaOrden, another single-day match on FechaMovimiento, and almacenOrigenId.
        /// </summary>
        public IEnumerable<MovimientoAlmacen> ListarTransferencia(Dictionary<string, object> parameters)
        {
            try
            {
                Expression<Func<MovimientoAlmacen, bool>> query = PredicateBuilder.True<MovimientoAlmacen>();

                if (parameters.ContainsKey("codigo"))
                {
                    string codigo = parameters["codigo"].ToString();
                    query = query.And(x => x.Codigo.Contains(codigo));
                }

                if (parameters.ContainsKey("fechaPedido"))
                {
                    DateTime fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) == fechaPedido);
                }

                if (parameters.ContainsKey("fechaOrden"))
                {
                    DateTime fechaOrden = Convert.ToDateTime(parameters["fechaOrden"]);
                    query = query.And(x => DbFunctions.TruncateTime(x.FechaMovimiento) == fechaOrden);
                }

                if (parameters.ContainsKey("razonSocial"))
                {
                    string razonSocial = parameters["razonSocial"].ToString();
                    query = query.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
                }

                if (parameters.ContainsKey("docComercialId"))
                {
                    Int32 docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    query = query.And(x => x.DocumentoComercialId == docComercialId);
                }

                if (parameters.ContainsKey("operacionList"))
                {
                    List<String> operacionList = (List<String>)parameters["operacionList"];

                    query = query.And(x => operacionList.Contains(x.Operacion));
                }

                if (parameters.ContainsKey("almacenId"))
                {
                    int almacen = Convert.ToInt32(parameters["almacenId"]);
                    query = query.And(x => x.AlmacenId == almacen);
                }

                if (parameters.ContainsKey("operacion"))
                {
                    string operacion = parameters["operacion"].ToString();
                    query = query.And(x => x.Operacion == operacion);
                }

                // Only the presence of almacenOrigenId matters; its value is not read. It keeps
                // records with no origin link, which are the source records written by
                // InsertarTransferencia.
                if (parameters.ContainsKey("almacenOrigenId"))
                {
                    query = query.And(x => x.MovientoAlmacenOrigenId == null);
                }

                return _applicationDbContext.MovimientoAlmacen
                  .Include(x => x.EstadoOperacion)
                  .Include(x => x.Personal)
                  .Include(x => x.TipoOperacion)
                  .Include(x => x.TipoMovimiento)
                  .Include(x => x.DocumentoComercial)
                  .Where(query).OrderByDescending(x => x.FechaCreacion).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets the state given in movimiento.EstadoOperacionId on the receiving record and on its
        /// origin record, and copies Observacion to both. Balances move only when that state's
        /// Codigo is "A". Each line's quantity is then added to the balance in AlmacenId and taken
        /// from the balance in AlmacenDestinoId, both for the movement's PeriodoEmpresaId. Any
        /// exception rolls back everything, including balance changes saved earlier in the loop.
        /// </summary>
        public async Task<MovimientoAlmacen> AprobarTransferencia(MovimientoAlmacen movimiento)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    string mes = movimiento.FechaMovimiento.Month.ToString("0".PadLeft(2, '0'));
                    MesContable mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    // First throws if the state id is unknown.
                    var estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.EstadoOperacionId == movimiento.EstadoOperacionId).First();
                    if (estadoOperacion.Codigo == "A")
                    {
                        var bienServList = movimiento.MovimientoAlmacenBien.Select(x => x.BienServicioId).ToList();
                        foreach (var item in bienServList)
                        {
                            var bien = _applicationDbContext.MovimientoAlmacenSaldo
                              .Where(x => x.BienServicioId == (item)
                                  && x.AlmacenId == movimiento.AlmacenId
                                 && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                            // There is no balance in the receiving warehouse yet. A new row is
                            // opened from the line, and the sending warehouse's balance is then
                            // reduced by the same quantity and value.
                            if (bien == null)
                            {
                                foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                                {

                                    if (item == ordenItem.BienServicioId)
                                    {
                                        MovimientoAlmacenSaldo saldos = new MovimientoAlmacenSaldo()
                                        {
                                            AlmacenId = movimiento.AlmacenId,
                                            BienServicioId = ordenItem.BienServicioId,
                                            MesContableId = mesContable.MesContableId,
                                            PeriodoEmpresaId = movimiento.PeriodoEmpresaId
                                        };
                                        // Example: 5 units at 12.00 give a valorTot of 60.00. The
                                        // new row starts with a CantidadSaldo of 5 and a
                                        // MontoSaldo of 60.00, and the sending balance loses 5
                                        // units and 60.00.
                                        var valorTot = ordenItem.Cantidad * ordenItem.ValorUnitario;
                                        saldos.CantidadAnterior = 0;
                                        saldos.CantidadSaldo = saldos.CantidadSaldo + ordenItem.Cantidad;
                                        saldos.ValorUnitAnterior = 0;
                                        saldos.ValorUnitario = ordenItem.ValorUnitario;
                                        saldos.CantidadIngresoAnterior = 0;
                                        saldos.CantidadIngreso = ordenItem.Cantidad;
                                        saldos.ValorIngresoAnterior = 0;
                                        saldos.ValorIngreso = valorTot;
                                        saldos.MontoSaldo = saldos.MontoSaldo + valorTot;
                                        _applicationDbContext.MovimientoAlmacenSaldo.Add(saldos);
                                        await _applicationDbContext.SaveChangesAsync();
                                        // If the sending warehouse has no balance row for this
                                        // item, the list is empty and nothing is reduced.
                                        _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == ordenItem.BienServicioId && x.AlmacenId == movimiento.AlmacenDestinoId
                                            && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).ToList().ForEach(x =>
                                        {
                                            var valorTotSalida = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                            x.CantidadAnterior = x.CantidadSaldo;
                                            x.CantidadSaldo = x.CantidadSaldo - ordenItem.Cantidad;
                                            x.CantidadSalida = x.CantidadSalida + ordenItem.Cantidad;
                                            x.ValorSalida = x.ValorSalida + valorTotSalida;
                                            x.ValorUnitSaldo = x.ValorUnitSaldo;
                                            x.MontoSaldo = x.MontoSaldo - valorTotSalida;

                                        }
                                 );
                                        await _applicationDbContext.SaveChangesAsync();
                                    }
                                }
                                continue;
                            }

                            foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                            {
                                if (ordenItem.BienServicioId.Equals(bien.BienServicioId))
                                {
                                    _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == (item) && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).ToList().ForEach(x =>
                                      {

                                          // Example: a receiving balance of 10 units worth 100.00
                                          // gets a line of 5 units at 12.00. valorTot is 60.00,
                                          // CantidadSaldo becomes 15 and MontoSaldo becomes
                                          // 160.00. ValorUnitario becomes 160.00 / 15 = 10.6667,
                                          // unrounded, and ValorUnitSaldo becomes 60.00 / 15 =
                                          // 4.00. ValorIngreso holds only this line's value.
                                          var valorTot = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                          x.ValorUnitAnterior = x.ValorUnitario;
                                          x.CantidadIngreso = ordenItem.Cantidad;
                                          x.CantidadIngresoAnterior = x.CantidadIngreso;
                                          x.ValorIngresoAnterior = x.ValorIngreso;
                                          x.ValorIngreso = valorTot;
                                          x.CantidadAnterior = x.CantidadSaldo;
                                          x.CantidadSaldo = x.CantidadSaldo + ordenItem.Cantidad;
                                          x.ValorUnitSaldo = valorTot / x.CantidadSaldo;
                                          x.MontoSaldo = x.MontoSaldo + valorTot;
                                          // A resulting CantidadSaldo of 0 makes these divisions
                                          // throw DivideByZeroException, and the catch then rolls
                                          // the transaction back.
                                          x.ValorUnitario = x.MontoSaldo / x.CantidadSaldo;
                                      }
                                   );
                                    await _applicationDbContext.SaveChangesAsync();
                                    // The sending balance loses the same quantity and valorTot
                                    // that the receiving balance gained.
                                    _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == ordenItem.BienServicioId && x.AlmacenId == movimiento.AlmacenDestinoId
                                        && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).ToList().ForEach(x =>
                                    {
                                        var valorTotSalida = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                        x.CantidadAnterior = x.CantidadSaldo;
                                        x.CantidadSaldo = x.CantidadSaldo - ordenItem.Cantidad;
                                        x.CantidadSalida = x.CantidadSalida + ordenItem.Cantidad;
                                        x.ValorSalida = x.ValorSalida + valorTotSalida;
                                        x.ValorUnitSaldo = x.ValorUnitSaldo;
                                        x.MontoSaldo = x.MontoSaldo - valorTotSalida;

                                    }
                             );
                                    await _applicationDbContext.SaveChangesAsync();
                                    break;
                                }
                            }
                        }

                    }

                    // The state change is applied whatever the code is. A state other than "A"
                    // therefore reaches both records too, only without any balance change.
                    _applicationDbContext.MovimientoAlmacen.Where(x => x.MovimientoAlmacenId == movimiento.MovimientoAlmacenId).ToList().ForEach(x =>
                    {

                        x.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                        x.Observacion = movimiento.Observacion;

                    }
                    );

                    await _applicationDbContext.SaveChangesAsync();

                    // MovientoAlmacenOrigenId links to the source record written by
                    // InsertarTransferencia. If it is null, no row matches and only the receiving
                    // record is updated.
                    _applicationDbContext.MovimientoAlmacen.Where(x => x.MovimientoAlmacenId == movimiento.MovientoAlmacenOrigenId).ToList().ForEach(x =>
                    {

                        x.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                        x.Observacion = movimiento.Observacion;

                    }
                      );
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                    return movimiento;
                }
                catch (Exception ex)
                {
                    // Rolls back explicitly before rethrowing, which undoes the intermediate saves
                    // made in the loop.
                    dbTransaction.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Edits a transfer header only: Codigo, AlmacenId and Observacion are copied from
        /// movimiento onto the stored row. Lines, balances and the linked source record are left
        /// unchanged.
        /// </summary>
        public async Task<MovimientoAlmacen> ActualizarTransferencia(MovimientoAlmacen movimiento)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.MovimientoAlmacen.Where(x => x.MovimientoAlmacenId == movimiento.MovimientoAlmacenId).ToList().ForEach(a =>
                    {
                        a.Codigo = movimiento.Codigo;
                        a.AlmacenId = movimiento.AlmacenId;
                        a.DocumentoComercialId = a.DocumentoComercialId;
                        a.Observacion = movimiento.Observacion;

                    }
              );
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                    return movimiento;
                }
                catch (Exception ex)
                {
                    dbTransaction.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Approves a pending movement written by InsertarIventario or ImportarIventario. The
        /// header moves to APROBADO, and each line's Diferencia is applied to the item's balance in
        /// the movement's warehouse. The BienAlmacen purchase and selling prices are then
        /// recalculated from the new unit value. An item with no balance gets one built from the
        /// line's Cantidad.
        /// </summary>
        public async Task<MovimientoAlmacen> AprobarInventario(int movimientoAlmacenId)
        {
            MovimientoAlmacen info = new MovimientoAlmacen();
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    EstadoOperacion estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == EstadoOperacionConstant.APROBADO).First();
                    var impuestoSunat = _applicationDbContext.ParametroSistema.Single(x => x.Codigo == "0001");
                    var tipoCambioObj = _applicationDbContext.ParametroSistema.Single(x => x.Codigo == "0002");
                    // Lines are loaded with their header, but only while the header's state is
                    // PENDIENTE. For a movement that is no longer pending or has no lines, the
                    // list is empty and First throws. A second approval therefore fails instead of
                    // applying the differences twice.
                    var movimientoAlmacenList = await _applicationDbContext.MovimientoAlmacenBien
                                                .Include(a => a.MovimientoAlmacen)
                                                .Where(x => x.MovimientoAlmacenId == movimientoAlmacenId
                                                 && x.MovimientoAlmacen.EstadoOperacion.Codigo == EstadoOperacionConstant.PENDIENTE)
                                                .ToListAsync();
                    info = movimientoAlmacenList.First().MovimientoAlmacen;
                    var impuesto = _applicationDbContext.Impuesto.Where(x => x.ImpuestoId == info.ImpuestoId).First();
                    var conPromedio = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0010");
                    var configPromedio = Convert.ToBoolean(conPromedio.ValorNumerico);
                    decimal impuestoValor = Convert.ToDecimal(impuestoSunat.ValorNumerico);
                    decimal tipoCambio = Convert.ToDecimal(tipoCambioObj.ValorNumerico);
                    // The header is switched to APROBADO before any balance is touched. If a later
                    // step throws, the transaction is not committed and the switch is not kept.
                    _applicationDbContext.MovimientoAlmacen.Where(a => a.MovimientoAlmacenId == movimientoAlmacenId
                                         && a.EstadoOperacion.Codigo.Trim() == EstadoOperacionConstant.PENDIENTE).ToList().ForEach(d =>
                                         {
                                             d.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                                         });

                    await _applicationDbContext.SaveChangesAsync();

                    movimientoAlmacenList.ForEach(a =>
                    {
                        // Balance rows are matched by item and warehouse only, with no
                        // PeriodoEmpresaId filter, so the rows for every period in that warehouse
                        // are updated.
                        if (_applicationDbContext.MovimientoAlmacenSaldo
                                   .Where(x => x.BienServicioId == (a.BienServicioId)
                                               && x.AlmacenId == info.AlmacenId).FirstOrDefault() != null)
                        {
                            _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == (a.BienServicioId)
                                                      && x.AlmacenId == info.AlmacenId).ToList().ForEach(x =>
                                                      {

                                                          // Example: a balance of 10 units worth 100.00 gets a
                                                          // line with Diferencia 2 at 6.00. valorTot is 12.00,
                                                          // ValorUnitario becomes 12.00 / 2 = 6.00 and
                                                          // CantidadSaldo becomes 12. ValorUnitSaldo becomes
                                                          // 12.00 / 12 = 1.00, and MontoSaldo becomes 112.00.
                                                          // A valorTot of zero, or a new CantidadSaldo of
                                                          // zero, copies the line's ValorUnitario instead of
                                                          // dividing.
                                                          var valorTot = a.ValorUnitario * a.Diferencia;
                                                          x.ValorUnitAnterior = x.ValorUnitario;
                                                          if (!valorTot.Equals(0))
                                                          {
                                                              x.ValorUnitario = valorTot / a.Diferencia;
                                                          }
                                                          else
                                                          {
                                                              x.ValorUnitario = a.ValorUnitario;
                                                          }

                                                          x.CantidadIngreso = a.Diferencia;
                                                          x.CantidadIngresoAnterior = x.CantidadIngreso;
                                                          x.ValorIngresoAnterior = x.ValorIngreso;
                                                          x.ValorIngreso = valorTot;
                                                          x.CantidadAnterior = x.CantidadSaldo;
                                                          x.CantidadSaldo = x.CantidadSaldo + a.Diferencia;
                                                          if (!valorTot.Equals(0) && x.CantidadSaldo != 0)
                                                          {
                                                              x.ValorUnitSaldo = (valorTot) / (x.CantidadSaldo);
                                                          }
                                                          else
                                                          {
                                                              x.ValorUnitSaldo = a.ValorUnitario;
                                                          }
                                                          x.MontoSaldo = x.MontoSaldo + valorTot;

                                                          // Each BienAlmacen of the item in this warehouse
                                                          // gets new purchase and selling prices from this
                                                          // balance row's ValorUnitSaldo. This runs once for
                                                          // every matched balance row, so when there are
                                                          // several, the last one processed sets the prices.
                                                          // The movement's Impuesto code chooses between the
                                                          // two formulas.
                                                          _applicationDbContext.BienAlmacen.Where(r => r.BienServicioId == (a.BienServicioId)
                                                                                                      && r.AlmacenId == info.AlmacenId).ToList().ForEach(t =>
                                                          {
                                                              var comision2 = new decimal(1.18);

                                                              /* 01/08/2019 - Precio Compra se registra sin IGV */
                                                              var porcentajeComisionLista = t.MargenLista;
                                                              // MargenLista is taken as a percentage of the
                                                              // selling price: 20 becomes 0.20, and the divisor 1
                                                              // - 0.20 below turns a cost of 10.00 into 12.50. A
                                                              // MargenLista of 100 makes that divisor zero and
                                                              // throws DivideByZeroException.
                                                              var margenLista = porcentajeComisionLista / 100;

                                                              /* 04/11/2019 - Verificar % de comision del pasarela */
                                                              bool verificarComisionPasarela = FormatHelper.StringToBoolean(t.Pasarela);

                                                              /* 03/12/2019 - Incluir costo adicional dolar a costo adicional soles */
                                                              decimal costoAdicionalDolar = 0;
                                                              decimal comisionPasarela2 = 0;

                                                              decimal precioVenta = 0;
                                                              decimal ICBPER = 0;

                                                              // 13/11/2020 solo con igv
                                                              if (impuesto.Codigo.Equals("S"))
                                                              {
                                                                  // With Impuesto code "S", PrecioCompraSn is
                                                                  // ValorUnitSaldo divided by 1.18, and
                                                                  // PrecioCompraInc is ValorUnitSaldo itself, both
                                                                  // rounded to two places. For example, 11.80 gives
                                                                  // 10.00 and 11.80.
                                                                  t.PrecioCompraSn = Decimal.Round(x.ValorUnitSaldo / comision2, 2, MidpointRounding.AwayFromZero);
                                                                  t.PrecioCompraInc = Decimal.Round(x.ValorUnitSaldo, 2, MidpointRounding.AwayFromZero);

                                                                  /* 03/12/2019 - Incluir costo adicional dolar a  soles */
                                                                  costoAdicionalDolar = t.CostoAdicionalDolar * tipoCambio;

                                                                  decimal precioCompra = t.PrecioCompraSn;
                                                                  var porcentajePasarela = t.PorcentajePasarela;
                                                                  decimal comisionPasarela = (precioCompra * porcentajePasarela) / 100;
                                                                  // comisionPasarela2 adds the PorcentajePasarela fee
                                                                  // on the net purchase price to CostoAdicionalDolar
                                                                  // multiplied by tipoCambio. For example, 10.00 at 5
                                                                  // percent is 0.50, and adding 1.00 × 3.50 gives
                                                                  // 4.00, which is stored rounded in
                                                                  // CostoAdicionalSoles.
                                                                  comisionPasarela2 = comisionPasarela + costoAdicionalDolar;

                                                                  t.CostoAdicionalSoles = Decimal.Round(comisionPasarela2, 2, MidpointRounding.AwayFromZero);

                                                                  /* 04/11/2019 - Vericar si el producto tiene % de comision por pasarela*/
                                                                  if (verificarComisionPasarela)    // Tiene % de comision por pasarela
                                                                  {
                                                                      // Example with pasarela: (10.00 + 4.00) / 0.80 =
                                                                      // 17.50 for PrecioVentaSn. With an impuestoValor of
                                                                      // 18, ICBPER is 3.15 and PrecioVentaInc is 20.65.
                                                                      precioVenta = (precioCompra + comisionPasarela2) / (1 - margenLista);
                                                                      ICBPER = (precioVenta * impuestoValor) / 100;
                                                                      t.PrecioVentaSn = Decimal.Round(precioVenta, 2, MidpointRounding.AwayFromZero);
                                                                      t.PrecioVentaInc = Decimal.Round(t.PrecioVentaSn + ICBPER, 2, MidpointRounding.AwayFromZero);
                                                                  }
                                                                  else          // No tiene % de comision por pasarela
                                                                  {
                                                                      // Without pasarela the fee is still stored in
                                                                      // CostoAdicionalSoles but is left out of the price.
                                                                      // For example, 10.00 / 0.80 = 12.50, ICBPER is 2.25
                                                                      // at 18, and PrecioVentaInc is 14.75.
                                                                      precioVenta = precioCompra / (1 - margenLista);
                                                                      ICBPER = (precioVenta * impuestoValor) / 100;
                                                                      t.PrecioVentaSn = Decimal.Round(precioVenta, 2, MidpointRounding.AwayFromZero);
                                                                      t.PrecioVentaInc = Decimal.Round(t.PrecioVentaSn + ICBPER, 2, MidpointRounding.AwayFromZero);
                                                                  }
                                                              }
                                                              else
                                                              {
                                                                  // Without code "S", PrecioCompraSn is ValorUnitSaldo
                                                                  // rounded, and PrecioCompraInc adds impuestoValor
                                                                  // percent of it; 10.00 at 18 gives 11.80. The
                                                                  // pasarela fee here is based on the full
                                                                  // ValorUnitSaldo.
                                                                  decimal comisionPasarela = (x.ValorUnitSaldo * (t.PorcentajePasarela)) / 100;
                                                                  costoAdicionalDolar = t.CostoAdicionalDolar * tipoCambio;
                                                                  comisionPasarela2 = comisionPasarela + costoAdicionalDolar;
                                                                  ICBPER = (x.ValorUnitSaldo * impuestoValor) / 100;

                                                                  t.PrecioCompraSn = Decimal.Round((x.ValorUnitSaldo), 2, MidpointRounding.AwayFromZero);
                                                                  t.PrecioCompraInc = Decimal.Round(x.ValorUnitSaldo + ICBPER, 2, MidpointRounding.AwayFromZero);

                                                                  t.CostoAdicionalSoles = Decimal.Round(comisionPasarela2, 2, MidpointRounding.AwayFromZero);

                                                                  /* 04/11/2019 - Vericar si el producto tiene % de comision por pasarela*/
                                                                  if (verificarComisionPasarela)    // Tiene % de comision por pasarela
                                                                  {
                                                                      // The selling price uses the same margin formula as
                                                                      // the "S" branch but starts from ValorUnitSaldo.
                                                                      // ICBPER is recomputed on the selling price before
                                                                      // PrecioVentaInc is rounded.
                                                                      precioVenta = ((x.ValorUnitSaldo) + comisionPasarela2) / (1 - margenLista);
                                                                      ICBPER = (precioVenta * impuestoValor) / 100;
                                                                      t.PrecioVentaSn = Decimal.Round(precioVenta, 2, MidpointRounding.AwayFromZero);
                                                                      t.PrecioVentaInc = Decimal.Round(t.PrecioVentaSn + ICBPER, 2, MidpointRounding.AwayFromZero);
                                                                  }
                                                                  else          // No tiene % de comision por pasarela
                                                                  {
                                                                      precioVenta = (x.ValorUnitSaldo) / (1 - margenLista);
                                                                      ICBPER = (precioVenta * impuestoValor) / 100;
                                                                      t.PrecioVentaSn = Decimal.Round(precioVenta, 2, MidpointRounding.AwayFromZero);
                                                                      t.PrecioVentaInc = Decimal.Round(t.PrecioVentaSn + ICBPER, 2, MidpointRounding.AwayFromZero);
                                                                  }
                                                              }
                                                          });

                                                          // Saved for each balance row, so that row's values
                                                          // and the recalculated prices reach the database
                                                          // before the next row or line is processed.
                                                          _applicationDbContext.SaveChanges();
                                                      }
                                               );
                            _applicationDbContext.SaveChanges();
                        }
                        else
                        {
                            // An item with no balance row in this warehouse gets one built from
                            // the line's Cantidad, not its Diferencia. The period, month and
                            // warehouse are copied from the header, and no BienAlmacen prices are
                            // recalculated on this path. For example, 4 units at 2.50 open a
                            // balance of 4 units worth 10.00.
                            var saldo = new MovimientoAlmacenSaldo()
                            {
                                PeriodoEmpresaId = a.MovimientoAlmacen.PeriodoEmpresaId,
                                MesContableId = a.MovimientoAlmacen.MesContableId,
                                AlmacenId = a.MovimientoAlmacen.AlmacenId,
                                BienServicioId = a.BienServicioId,
                                CantidadAnterior = 0,
                                CantidadSaldo = a.Cantidad,
                                ValorUnitAnterior = 0,
                                ValorUnitario = a.ValorUnitario,
                                CantidadIngresoAnterior = 0,
                                CantidadIngreso = a.Cantidad,
                                ValorIngresoAnterior = 0,
                                ValorIngreso = a.ValorUnitario * a.Cantidad,
                                MontoSaldo = a.ValorUnitario * a.Cantidad,
                                UsuarioCreacionId = a.UsuarioCreacionId,
                                FechaCreacion = a.FechaCreacion

                            };
                            _applicationDbContext.MovimientoAlmacenSaldo.Add(saldo);
                            _applicationDbContext.SaveChanges();
                        }
                    });


                    // Commit runs only after every line has been processed. On any exception
                    // above, the transaction is disposed without a commit, and the state change
                    // and all balance edits are discarded.
                    context.Commit();
                    return info;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
        }

        /// <summary>
        /// Approves a pending receipt. The header moves to APROBADO, and each line's Diferencia and
        /// Importe are added to the item's existing balances in the movement's warehouse.
        /// BienAlmacen prices are then recalculated from the new ValorUnitSaldo. Unlike
        /// AprobarInventario, no balance row is created for an item that has none, so that line
        /// changes nothing. First throws when the movement is not pending or has no lines.
        /// </summary>
        public async Task<MovimientoAlmacen> AprobarIngreso(int movimientoAlmacenId)
        {
            MovimientoAlmacen info = new MovimientoAlmacen();
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    EstadoOperacion estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == EstadoOperacionConstant.APROBADO).First();

                    var movimientoAlmacenList = await _applicationDbContext.MovimientoAlmacenBien
                                                .Include(a => a.MovimientoAlmacen)
                                                .Where(x => x.MovimientoAlmacenId == movimientoAlmacenId
                                                 && x.MovimientoAlmacen.EstadoOperacion.Codigo == EstadoOperacionConstant.PENDIENTE)
                                                .ToListAsync();
                    info = movimientoAlmacenList.First().MovimientoAlmacen;
                    var impuesto = _applicationDbContext.Impuesto.Where(x => x.ImpuestoId == info.ImpuestoId).First();
                    var impuestoSunat = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0001");
                    decimal impuestoValor = Convert.ToDecimal(impuestoSunat.ValorNumerico);
                    _applicationDbContext.MovimientoAlmacen.Where(a => a.MovimientoAlmacenId == movimientoAlmacenId
                                         && a.EstadoOperacion.Codigo.Trim() == EstadoOperacionConstant.PENDIENTE).ToList().ForEach(d =>
                                         {
                                             d.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                                         });

                    await _applicationDbContext.SaveChangesAsync();

                    movimientoAlmacenList.ForEach(a =>
                    {
                        // Balances are matched by item and warehouse across every PeriodoEmpresa;
                        // an empty list means the line changes nothing.
                        _applicationDbContext.MovimientoAlmacenSaldo
                                    .Where(x => x.BienServicioId == (a.BienServicioId)
                                                && x.AlmacenId == info.AlmacenId).ToList().ForEach(x =>
                                                {

                                                    // Example: a balance with CantidadIngreso 10 and
                                                    // CantidadSaldo 10 gets a line with Cantidad 5,
                                                    // Diferencia 5, ValorUnitario 10.00 and Importe
                                                    // 50.00. valorTot is 50.00, and both CantidadIngreso
                                                    // and CantidadSaldo become 15. ValorIngreso and
                                                    // MontoSaldo each grow by 50.00, and ValorUnitSaldo
                                                    // becomes 50.00 / 15 = 3.3333. If CantidadIngreso is
                                                    // 0, the line's ValorUnitario is used instead.
                                                    var valorTot = a.ValorUnitario * a.Cantidad;
                                                    x.CantidadAnterior = x.CantidadSaldo;
                                                    x.ValorUnitAnterior = x.ValorUnitario;
                                                    x.ValorUnitario = a.ValorUnitario;
                                                    x.CantidadIngresoAnterior = x.CantidadIngreso;
                                                    x.CantidadIngreso = x.CantidadIngreso + a.Diferencia;
                                                    x.ValorIngresoAnterior = x.ValorIngreso;
                                                    x.ValorIngreso = x.ValorIngreso + a.Importe;
                                                    x.CantidadSaldo = x.CantidadSaldo + a.Diferencia;
                                                    x.ValorUnitSaldo = x.CantidadIngreso != 0 ? valorTot / x.CantidadIngreso : a.ValorUnitario;
                                                    x.MontoSaldo = x.MontoSaldo + a.Importe;

                                                    _applicationDbContext.BienAlmacen.Where(r => r.BienServicioId == (a.BienServicioId)
                                                          && r.AlmacenId == info.AlmacenId).ToList().ForEach(t =>
                                                          {
                                                              var porcentajeComisionLista = t.MargenLista;
                                                              // comisionLista is MargenLista percent added on top
                                                              // of the cost, unlike the margin-on-price formula in
                                                              // AprobarInventario. For example, 11.80 at 10 gives
                                                              // 1.18.
                                                              var comisionLista = (x.ValorUnitSaldo * porcentajeComisionLista) / 100;
                                                              var ICBPER = (x.ValorUnitSaldo * impuestoValor) / 100;
                                                              // With code "S", PrecioCompraSn is ValorUnitSaldo /
                                                              // 1.18, unrounded. PrecioVentaInc is cost plus
                                                              // markup, rounded: 11.80 + 1.18 = 12.98.
                                                              // PrecioVentaSn is that total divided by 1.18, which
                                                              // gives 11.00.
                                                              if (impuesto.Codigo == "S")
                                                              {
                                                                  t.PrecioCompraSn = x.ValorUnitSaldo / new decimal(1.18);
                                                                  t.PrecioCompraInc = x.ValorUnitSaldo;
                                                                  t.PrecioVentaSn = (decimal)Decimal.Round((decimal)((x.ValorUnitSaldo + comisionLista) / (decimal)1.18), 2, MidpointRounding.AwayFromZero);
                                                                  t.PrecioVentaInc = Decimal.Round((decimal)(x.ValorUnitSaldo + comisionLista), 2, MidpointRounding.AwayFromZero);
                                                              }
                                                              else
                                                              {
                                                                  // Otherwise impuestoValor percent of the cost is
                                                                  // added. With 18 and a cost of 11.80, ICBPER is
                                                                  // 2.124, PrecioCompraInc is 13.92, PrecioVentaSn is
                                                                  // 12.98 and PrecioVentaInc is 15.10.
                                                                  t.PrecioCompraSn = x.ValorUnitSaldo;
                                                                  t.PrecioCompraInc = Decimal.Round((decimal)(x.ValorUnitSaldo + ICBPER), 2, MidpointRounding.AwayFromZero);
                                                                  t.PrecioVentaSn = Decimal.Round((decimal)(x.ValorUnitSaldo + comisionLista), 2, MidpointRounding.AwayFromZero);
                                                                  t.PrecioVentaInc = Decimal.Round((decimal)(x.ValorUnitSaldo + comisionLista + ICBPER), 2, MidpointRounding.AwayFromZero);
                                                              }
                                                          }
                                                   );
                                                    _applicationDbContext.SaveChanges();
                                                }
                                         );
                        _applicationDbContext.SaveChanges();

                    });

                    // Reached only after all lines have been processed. On any exception the
                    // transaction is disposed without a commit, and the state change and balance
                    // edits are discarded.
                    context.Commit();
                    return info;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
        }

        /// <summary>
        /// Synchronous counterpart of InsertarIventario for imports. It does the same balance-row
        /// and BienPrecio setup and takes header totals from Diferencia with Impuesto 0. It uses
        /// plain SaveChanges calls and a longer command timeout.
        /// </summary>
        public MovimientoAlmacen ImportarIventario(MovimientoAlmacen movimiento)
        {

            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // EF6 CommandTimeout is in seconds, so each command may run for up to five
                    // minutes. The setting stays on this context after the method returns.
                    _applicationDbContext.Database.CommandTimeout = 300;
                    var bienServList = movimiento.MovimientoAlmacenBien.Select(x => x.BienServicioId).ToList();
                    string mes = movimiento.FechaMovimiento.Month.ToString("0".PadLeft(2, '0'));
                    MesContable mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    foreach (var item in bienServList)
                    {
                        var bien = _applicationDbContext.MovimientoAlmacenSaldo
                              .Where(x => x.BienServicioId == (item)
                                  && x.AlmacenId == movimiento.AlmacenId
                                 && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                       
                        // Same setup as InsertarIventario: an empty balance row and zero-valued
                        // prices for each price type, for items not yet in this warehouse and
                        // PeriodoEmpresa. Existing balances are left alone until AprobarInventario
                        // runs.
                        if (bien == null)
                        {
                            foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                            {
                                if (item == ordenItem.BienServicioId)
                                {
                                    MovimientoAlmacenSaldo saldos = new MovimientoAlmacenSaldo()
                                    {
                                        AlmacenId = movimiento.AlmacenId,
                                        MesContableId = mesContable.MesContableId,
                                        PeriodoEmpresaId = movimiento.PeriodoEmpresaId,
                                        BienServicioId = ordenItem.BienServicioId
                                    };

                                    _applicationDbContext.MovimientoAlmacenSaldo.Add(saldos);

                                    _applicationDbContext.SaveChanges();

                                    List<int> listaTipoPrecio = _applicationDbContext.TipoPrecio.Select(x => x.TipoPrecioId).ToList();

                                    foreach (var tipoPrecioId in listaTipoPrecio)
                                    {
                                        // First throws when the item has no BienAlmacen in this
                                        // warehouse, which aborts the import. Only
                                        // DbEntityValidationException is caught below, so any
                                        // other failure leaves the transaction uncommitted.
                                        var bienAlmacen = _applicationDbContext.BienAlmacen.Where(x => x.BienServicioId == ordenItem.BienServicioId && x.AlmacenId == movimiento.AlmacenId).First();

                                        if (_applicationDbContext.BienPrecio.Where
                                            (x => x.TipoPrecioId == tipoPrecioId && x.BienAlmacenId == bienAlmacen.BienAlmacenId).FirstOrDefault() == null)
                                        {
                                            BienPrecio bienPrecio = new BienPrecio()
                                            {
                                                TipoPrecioId = (Int32)tipoPrecioId,
                                                BienAlmacenId = bienAlmacen.BienAlmacenId,
                                                Margen = 0,
                                                PrecioSinIgv = 0,
                                                PrecioNacional = 0,
                                                PrecioDolares = 0
                                            };

                                            _applicationDbContext.BienPrecio.Add(bienPrecio);

                                            _applicationDbContext.SaveChanges();

                                        }
                                    }

                                    break;
                                }
                            }
                            continue;
                        }
                    }
                    _applicationDbContext.MovimientoAlmacenBien.AddRange(movimiento.MovimientoAlmacenBien);
                    // Cantidad sums Diferencia, as in InsertarIventario, so the header total
                    // reflects Diferencia rather than the lines' Cantidad.
                    movimiento.Cantidad = movimiento.MovimientoAlmacenBien.Sum(x => x.Diferencia);
                    decimal precioTotal = 0;
                    foreach (var item in movimiento.MovimientoAlmacenBien)
                    {
                        precioTotal += item.Diferencia * item.ValorUnitario;
                    }
                    movimiento.SubTotal = precioTotal;
                    movimiento.Impuesto = 0;
                    movimiento.PrecioTotal = precioTotal;
                    movimiento.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();

                    return movimiento;
                }
                catch (DbEntityValidationException dbEx)
                {
                    dbTransaction.Rollback();
                    string res = GetEntityValidationErrorMessage(dbEx);
                    throw new Exception(res);
                }
            }
        }

        /// <summary>
        /// Synchronous counterpart of InsertarMovimiento for imports. It has the same "IG" and "SL"
        /// paths, the same stock checks and the same APROBADO state. It does not read the average
        /// setting: an existing balance's ValorUnitario is always the unrounded MontoSaldo /
        /// CantidadSaldo. ValorIngreso is replaced by this line's value rather than accumulated.
        /// </summary>
        public MovimientoAlmacen ImportarIngreso(MovimientoAlmacen movimiento)
        {

            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Database.CommandTimeout = 300;
                    var bienServList = movimiento.MovimientoAlmacenBien.Select(x => x.BienServicioId).ToList();
                    string mes = movimiento.FechaMovimiento.Month.ToString("0".PadLeft(2, '0'));
                    MesContable mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    var validarStock = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0004");
                    var estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == EstadoOperacionConstant.APROBADO).First();
                    var tipoOperacion = _applicationDbContext.TipoMovimiento.Where(x => x.TipoMovimientoId == movimiento.TipoMovimientoId).FirstOrDefault();
                    if (tipoOperacion.Codigo == "IG")
                    {
                        movimiento.Operacion = "IG";
                        foreach (var item in bienServList)
                        {
                            var bien = _applicationDbContext.MovimientoAlmacenSaldo
                                .Where(x => x.BienServicioId == (item) && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                            // A new balance row is built from the receipt line alone. For example,
                            // 5 units at 14.00 give a ValorIngreso and MontoSaldo of 70.00 and a
                            // ValorUnitSaldo of 14.00.
                            if (bien == null)
                            {

                                foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                                {
                                    if (item == ordenItem.BienServicioId)
                                    {
                                        MovimientoAlmacenSaldo saldos = new MovimientoAlmacenSaldo()
                                        {
                                            BienServicioId = ordenItem.BienServicioId,
                                            AlmacenId = movimiento.AlmacenId,
                                            MesContableId = mesContable.MesContableId,
                                            PeriodoEmpresaId = movimiento.PeriodoEmpresaId

                                        };

                                        var valorTot = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                        var cant = ordenItem.Cantidad;
                                        decimal valorUnit = 0;
                                        if (cant != 0)
                                        {
                                            valorUnit = valorTot / ordenItem.Cantidad;
                                        }


                                        saldos.ValorUnitAnterior = 0;
                                        saldos.ValorUnitario = ordenItem.ValorUnitario;
                                        saldos.CantidadIngresoAnterior = 0;
                                        saldos.CantidadIngreso = ordenItem.Cantidad;
                                        saldos.ValorIngresoAnterior = 0;
                                        saldos.ValorIngreso = valorTot;
                                        saldos.CantidadAnterior = 0;
                                        saldos.CantidadSaldo = saldos.CantidadSaldo + ordenItem.Cantidad;
                                        saldos.ValorUnitSaldo = valorUnit;
                                        saldos.MontoSaldo = saldos.MontoSaldo + valorTot;

                                        _applicationDbContext.MovimientoAlmacenSaldo.Add(saldos);

                                        _applicationDbContext.SaveChanges();
                                    }
                                }
                                continue;
                            }

                            foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                            {
                                if (ordenItem.BienServicioId.Equals(bien.BienServicioId))
                                {
                                    _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == (item) && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).ToList().ForEach(x =>
                                      {

                                          // Example: a balance of 10 units worth 100.00 receives 5
                                          // units at 14.00. CantidadSaldo becomes 15 and
                                          // MontoSaldo becomes 170.00, and both ValorUnitSaldo and
                                          // ValorUnitario become 11.3333. ValorIngreso becomes
                                          // 70.00. A resulting CantidadSaldo of 0 throws
                                          // DivideByZeroException.
                                          var valorTot = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                          x.ValorUnitAnterior = x.ValorUnitario;
                                          x.CantidadIngreso = ordenItem.Cantidad;
                                          x.CantidadIngresoAnterior = x.CantidadIngreso;
                                          x.ValorIngresoAnterior = x.ValorIngreso;
                                          x.ValorIngreso = valorTot;
                                          x.CantidadAnterior = x.CantidadSaldo;
                                          x.CantidadSaldo = x.CantidadSaldo + ordenItem.Cantidad;
                                          x.MontoSaldo = x.MontoSaldo + valorTot;
                                          x.ValorUnitSaldo = x.MontoSaldo / x.CantidadSaldo;
                                          x.ValorUnitario = x.MontoSaldo / x.CantidadSaldo;

                                      }
                               );
                                    _applicationDbContext.SaveChanges();
                                    break;
                                }
                            }
                        }
                    }
                    if (tipoOperacion.Codigo == "SL")
                    {
                        movimiento.Operacion = "SL";
                        foreach (var bienServicio in bienServList)
                        {
                            var bien = _applicationDbContext.MovimientoAlmacenSaldo.Include(a => a.BienServicio).
                                Where(x => x.BienServicioId == bienServicio && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                            // The stock checks work as in InsertarMovimiento. With ValorCadena
                            // "S", a missing balance, or a CantidadSaldo below the quantity
                            // issued, throws ExceptionHandlers naming the product.
                            if (validarStock.ValorCadena == "S" && bien == null)
                            {
                                throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + _applicationDbContext.BienServicio.Where(x => x.BienServicioId == bienServicio).First().Descripcion);
                            }
                            foreach (var ordenItem in movimiento.MovimientoAlmacenBien)
                            {
                                if (ordenItem.BienServicioId.Equals(bienServicio))
                                {
                                    if (validarStock.ValorCadena == "S")
                                    {
                                        var bien2 = _applicationDbContext.MovimientoAlmacenSaldo.Include(a => a.BienServicio).
                                        Where(x => x.BienServicioId == ordenItem.BienServicioId && x.AlmacenId == movimiento.AlmacenId
                                              && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).FirstOrDefault();
                                        if (bien2.CantidadSaldo < ordenItem.Cantidad)
                                        {
                                            throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + bien2.BienServicio.Descripcion);
                                        }

                                    }
                                    _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == bienServicio && x.AlmacenId == movimiento.AlmacenId
                                      && x.PeriodoEmpresaId == movimiento.PeriodoEmpresaId).ToList().ForEach(x =>
                                      {

                                          // The issue is valued at the line's ValorUnitario. For
                                          // example, 4 units at 12.00 take 4 from CantidadSaldo
                                          // and 48.00 from MontoSaldo, and add the same amounts to
                                          // CantidadSalida and ValorSalida.
                                          var valorTot = ordenItem.ValorUnitario * ordenItem.Cantidad;
                                          x.CantidadAnterior = x.CantidadSaldo;
                                          x.CantidadSaldo = x.CantidadSaldo - ordenItem.Cantidad;
                                          x.CantidadSalida = x.CantidadSalida + ordenItem.Cantidad;
                                          x.ValorSalida = x.ValorSalida + valorTot;
                                          x.ValorUnitSaldo = x.ValorUnitSaldo;
                                          x.MontoSaldo = x.MontoSaldo - valorTot;

                                      }
                               );
                                    _applicationDbContext.SaveChanges();
                                    break;
                                }
                            }
                        }
                    }
                    if (tipoOperacion.Codigo == "IG")
                    {
                        // Control records are inserted only for receipts.
                        if (movimiento.BienControl.Count() > 0)
                        {
                            _applicationDbContext.BienControl.AddRange(movimiento.BienControl);
                        }
                    }
                    _applicationDbContext.MovimientoAlmacenBien.AddRange(movimiento.MovimientoAlmacenBien);
                    movimiento.Cantidad = movimiento.MovimientoAlmacenBien.Sum(x => x.Cantidad);
                    decimal precioTotal = 0;
                    foreach (var item in movimiento.MovimientoAlmacenBien)
                    {
                        precioTotal += item.Cantidad * item.ValorUnitario;
                    }
                    movimiento.SubTotal = precioTotal;
                    movimiento.Impuesto = 0;
                    movimiento.PrecioTotal = precioTotal;
                    // Imported movements are stored as approved, so AprobarIngreso, which selects
                    // only pending headers, finds no lines for them.
                    movimiento.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                    movimiento.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.MovimientoAlmacen.Add(movimiento);
                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();

                    return movimiento;
                }
                catch (DbEntityValidationException dbEx)
                {
                    dbTransaction.Rollback();
                    string res = GetEntityValidationErrorMessage(dbEx);
                    throw new Exception(res);
                }
            }
        }
    }
}
