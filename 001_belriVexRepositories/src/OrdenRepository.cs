using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories;

namespace belriVex.Repositories
{
    /// <summary>
    /// Inherits the generic search plumbing (ExecuteSearch, GetEntityValidationErrorMessage,
    /// _applicationDbContext) from RepositoryBase&lt;Orden&gt; and adds order-specific listing,
    /// insert and update operations on top of it.
    /// </summary>
    public class OrdenRepository : RepositoryBase<Orden>, IOrdenRepository
    {
        /// <summary>
        /// The context is handed to the base class, which keeps it as _applicationDbContext; every
        /// query and save in this class goes through that one instance, so callers that share the
        /// repository also share its unit of work.
        /// </summary>
        public OrdenRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {

        }
        /// <summary>
        /// These navigation names are passed as strings to ExecuteSearch by SearchFor, so each must
        /// match a navigation property on Orden exactly; a misspelled name only fails when the
        /// query runs, not at compile time.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { "FormaPago", "Personal", "Cliente", "DocumentoComercial" };
        }
        /// <summary>
        /// Each dictionary key that is present adds one AND condition, and an absent key adds
        /// nothing, so an empty dictionary yields the always-true predicate and matches every
        /// order. For example, {"codigo": "F001", "docComercialId": "3"} produces Codigo containing
        /// "F001" AND DocumentoComercialId == 3. Each value is converted to a local before the
        /// lambda is built, so the expression captures only a plain value that the LINQ provider
        /// can send as a query parameter instead of a dictionary lookup it cannot translate.
        /// </summary>
        public override Expression<Func<Orden, bool>> BuildWhere(Dictionary<string, Object> parameterList)
        {
            Expression<Func<Orden, bool>> filtro = PredicateBuilder.True<Orden>();
            // ContainsKey checks only presence: a key stored with a null value still enters the
            // branch, where ToString throws a NullReferenceException.
            if (parameterList.ContainsKey("codigo"))
            {
                // Contains on a string column becomes a substring match in SQL, so "001" matches
                // any code that has those three characters anywhere in it.
                var codigo = parameterList["codigo"].ToString();
                filtro = filtro.And(x => x.Codigo.Contains(codigo));
            }

            if (parameterList.ContainsKey("fechaPedido"))
            {
                // TruncateTime strips the time of day on the database side, so an order emitted at
                // 10:45 matches when fechaPedido is that same day at midnight; if the supplied
                // value carries a time of day, no row will compare equal.
                var fechaPedido = Convert.ToDateTime(parameterList["fechaPedido"]);
                filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaPedido);
            }
            if (parameterList.ContainsKey("razonSocial"))
            {
                var razonSocial = parameterList["razonSocial"].ToString();
                // The filter walks the Cliente navigation, so the generated SQL joins the client
                // table and matches a substring of its RazonSocial.
                filtro = filtro.And(x => x.Cliente.RazonSocial.Contains(razonSocial));
            }
            if (parameterList.ContainsKey("docComercialId"))
            {
                // Convert.ToInt32 accepts a boxed int or a numeric string and returns 0 for a null
                // value, so a key present with null filters on id 0; a non-numeric string throws
                // FormatException.
                var docComercialId = Convert.ToInt32(parameterList["docComercialId"]);
                filtro = filtro.And(x => x.DocumentoComercialId == docComercialId);
            }
            if (parameterList.ContainsKey("operacion"))
            {
                var operacion = Convert.ToString(parameterList["operacion"]);
                // Only the supplied value is trimmed; the stored TipoOperacion.Codigo is compared
                // exactly as the database holds it.
                filtro = filtro.And(x => x.TipoOperacion.Codigo == operacion.Trim());
            }
            return filtro;
        }
        /// <summary>
        /// Builds the include list and predicate from the two overrides above and lets the base
        /// ExecuteSearch run the query with the given orderBy; the result is whatever ExecuteSearch
        /// returns.
        /// </summary>
        public override List<Orden> SearchFor(Dictionary<string, Object> parameterList, int pageCount, string orderBy)
        {
            var include = IncludeEntity();
            var where = BuildWhere(parameterList);
            return base.ExecuteSearch(include, where, orderBy);
        }

        /// <summary>
        /// Loads the order together with its client's DocumentoIdentidad (which also brings the
        /// Cliente) and its Moneda. First throws InvalidOperationException when no order has this
        /// id, rather than returning null.
        /// </summary>
        public override Orden GetById(int id)
        {            
          return _applicationDbContext.Orden
                  .Include(x => x.Cliente.DocumentoIdentidad)
                  .Include(x => x.Moneda)
                  .Where(x => x.OrdenId == id).First();
        }
        /// <summary>
        /// Inventory listing: applies the optional filters below, eager-loads Personal, Almacen,
        /// TipoOperacion, TipoMovimiento and DocumentoComercial, and returns every match newest
        /// first by FechaCreacion with no row cap.
        /// </summary>
        public List<Orden> ListarInventario(Dictionary<string, Object> parameters)
        {
            try
            {
                Expression<Func<Orden, bool>> filtro = PredicateBuilder.True<Orden>();
                if (parameters.ContainsKey("codigo"))
                {
                    var codigo = parameters["codigo"].ToString();
                    filtro = filtro.And(x => x.Codigo.Contains(codigo));
                }
                if (parameters.ContainsKey("almacenId"))
                {
                    var almacenId = Convert.ToInt32(parameters["almacenId"]);
                    filtro = filtro.And(x => x.AlmacenId == almacenId);
                }
                // Both date keys give an inclusive range on the emission date; fechaInicio alone
                // gives an exact-day match; fechaFinal without fechaInicio adds no condition.
                if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
                {
                    var fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                    var fechFinal = Convert.ToDateTime(parameters["fechaFinal"]);
                    // Both bounds compare against the truncated emission date, so a range from day
                    // A to day C includes every order emitted at any time on A, B or C, as long as
                    // the bounds themselves carry no time of day.
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) >= fechaInicio && DbFunctions.TruncateTime(x.FechaEmision) <= fechFinal);
                }
                else if (parameters.ContainsKey("fechaInicio"))
                {
                    var fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaInicio);
                }
                if (parameters.ContainsKey("razonSocial"))
                {
                    var razonSocial = parameters["razonSocial"].ToString();
                    filtro = filtro.And(x => x.Cliente.RazonSocial.Contains(razonSocial));
                }
                if (parameters.ContainsKey("docComercialId"))
                {
                    var docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    filtro = filtro.And(x => x.DocumentoComercialId == docComercialId);
                }
                if (parameters.ContainsKey("concepto"))
                {
                    var concepto = Convert.ToString(parameters["concepto"]);
                    // Exact equality after trimming the supplied value, unlike codigo, which is a
                    // substring match.
                    filtro = filtro.And(x => x.Concepto == concepto.Trim());
                }
                // ToList runs the query here, inside the try block, so provider errors surface
                // from this method instead of from a later enumeration by the caller.
                var entitys = _applicationDbContext.Orden
                          .Include(x => x.Personal)
                          .Include(x => x.Almacen)
                          .Include(x => x.TipoOperacion)
                          .Include(x => x.TipoMovimiento)
                          .Include(x => x.DocumentoComercial)
                          .Where(filtro)
                          .OrderByDescending(x => x.FechaCreacion)
                          .ToList();

                return entitys;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The broadest listing: any mix of the keys below can be combined, the includes cover
        /// header lookups plus EnvioDocumento and TipoNota, and at most 1000 orders come back,
        /// newest first by FechaCreacion.
        /// </summary>
        public List<Orden> ListarPedidos(Dictionary<string, Object> parameters)
        {
            try
            {
                Expression<Func<Orden, bool>> filtro = PredicateBuilder.True<Orden>();

                if (parameters.ContainsKey("codigo"))
                {
                    var codigo = parameters["codigo"].ToString();
                    filtro = filtro.And(x => x.Codigo.Contains(codigo));
                }
                if (parameters.ContainsKey("fechaPedido"))
                {
                    var fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaPedido);
                }
                if (parameters.ContainsKey("razonSocial"))
                {
                    var razonSocial = parameters["razonSocial"].ToString();
                    filtro = filtro.And(x => x.Cliente.RazonSocial.Contains(razonSocial));
                }
                if (parameters.ContainsKey("docComercialId"))
                {
                    var docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    filtro = filtro.And(x => x.DocumentoComercialId == docComercialId);
                }
                if (parameters.ContainsKey("documento"))
                {
                    var documento = Convert.ToString(parameters["documento"]);
                    // Matches the code of the linked DocumentoComercial exactly, while
                    // docComercialId above matches the foreign key value; both may be given and
                    // then must agree.
                    filtro = filtro.And(x => x.DocumentoComercial.Codigo == documento);
                }

                // Lets the caller ask for several document codes at once; List<string>.Contains
                // inside the expression is translated into a SQL IN list over
                // DocumentoComercial.Codigo.
                if (parameters.ContainsKey("documentoLst"))
                {
                    // The value must be a List<string>; any other type, such as a string array,
                    // makes this cast throw InvalidCastException. An empty list yields an IN with
                    // no values and so matches no order.
                    var valueLst = (List<string>)parameters["documentoLst"];
                    filtro = filtro.And(x => valueLst.Contains(x.DocumentoComercial.Codigo));
                }
                if (parameters.ContainsKey("concepto"))
                {
                    var concepto = Convert.ToString(parameters["concepto"]);
                    filtro = filtro.And(x => x.Concepto == concepto.Trim());
                }
                if (parameters.ContainsKey("almacenId"))
                {
                    var almacenId = Convert.ToInt32(parameters["almacenId"]);
                    filtro = filtro.And(x => x.AlmacenId == almacenId);
                }
                if (parameters.ContainsKey("ordenId"))
                {
                    var ordenId = Convert.ToInt32(parameters["ordenId"]);
                    filtro = filtro.And(x => x.OrdenId == ordenId);
                }
                if (parameters.ContainsKey("ordenPadreId"))
                {
                    var ordenPadreId = Convert.ToInt32(parameters["ordenPadreId"]);
                    // Selects orders whose OrdenPadreId equals the given id, which is how child
                    // orders of a given order are listed.
                    filtro = filtro.And(x => x.OrdenPadreId == ordenPadreId);
                }
                if (parameters.ContainsKey("periodoEmpresaId"))
                {
                    var periodoEmpresaId = Convert.ToInt32(parameters["periodoEmpresaId"]);
                    filtro = filtro.And(x => x.PeriodoEmpresaId == periodoEmpresaId);
                }
                // Same date rule as ListarInventario: both keys give an inclusive day range,
                // fechaInicio alone an exact day, and fechaFinal alone is ignored.
                if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
                {
                    var fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                    var fechFinal = Convert.ToDateTime(parameters["fechaFinal"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) >= fechaInicio && DbFunctions.TruncateTime(x.FechaEmision) <= fechFinal);
                }
                else if (parameters.ContainsKey("fechaInicio"))
                {
                    var fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaInicio);
                }
                // Raises the command timeout to 180 seconds on the shared context; the setting is
                // not reset, so later commands through the same context keep this timeout.
                _applicationDbContext.Database.CommandTimeout = 180;

                // Nine navigation properties are joined into one query, and Take(1000) is applied
                // after the descending sort, so only the 1000 newest matches by FechaCreacion are
                // returned.
                var entitys = _applicationDbContext.Orden
                          .Include(x => x.Personal)
                          .Include(x => x.Cliente)
                          .Include(x => x.FormaPago)
                          .Include(x => x.TipoOperacion)
                          .Include(x => x.TipoMovimiento)
                          .Include(x => x.Moneda)
                          .Include(x => x.DocumentoComercial)
                          .Include(x => x.EnvioDocumento)
                          .Include(x=>x.TipoNota)
                          .Where(filtro)
                          .OrderByDescending(x => x.FechaCreacion)
                          .Take(1000).ToList();


                return entitys;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Listing with a filter on EstadoOperacionId and TipoOperacion code; includes
        /// EstadoOperacion and returns all matches newest first with no row cap.
        /// </summary>
        public List<Orden> ListarCompra(Dictionary<string, Object> parameters)
        {
            try
            {
                Expression<Func<Orden, bool>> filtro = PredicateBuilder.True<Orden>();

                if (parameters.ContainsKey("codigo"))
                {
                    var codigo = parameters["codigo"].ToString();
                    filtro = filtro.And(x => x.Codigo.Contains(codigo));
                }
                if (parameters.ContainsKey("fechaPedido"))
                {
                    var fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaPedido);
                }
                if (parameters.ContainsKey("razonSocial"))
                {
                    var razonSocial = parameters["razonSocial"].ToString();
                    filtro = filtro.And(x => x.Cliente.RazonSocial.Contains(razonSocial));
                }
                if (parameters.ContainsKey("docComercialId"))
                {
                    var docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    filtro = filtro.And(x => x.DocumentoComercialId == docComercialId);
                }
                if (parameters.ContainsKey("estadoOperacionId"))
                {
                    var estadoOperacionId = Convert.ToInt32(parameters["estadoOperacionId"]);
                    // Compares the foreign key directly, so no join to EstadoOperacion is needed
                    // for the filter even though that navigation is eager-loaded below.
                    filtro = filtro.And(x => x.EstadoOperacionId == estadoOperacionId);
                }
                if (parameters.ContainsKey("operacion"))
                {
                    var operacion = Convert.ToString(parameters["operacion"]);
                    filtro = filtro.And(x => x.TipoOperacion.Codigo == operacion.Trim());
                }
                if (parameters.ContainsKey("concepto"))
                {
                    var concepto = Convert.ToString(parameters["concepto"]);
                    filtro = filtro.And(x => x.Concepto == concepto.Trim());
                }
                if (parameters.ContainsKey("periodoEmpresaId"))
                {
                    var periodoEmpresaId = Convert.ToInt32(parameters["periodoEmpresaId"]);
                    filtro = filtro.And(x => x.PeriodoEmpresaId == periodoEmpresaId);
                }

                // Includes EstadoOperacion in the result so callers can show the operation state
                // without a further query per row.
                var entitys = _applicationDbContext.Orden
                          .Include(x => x.Personal)
                          .Include(x => x.TipoOperacion)
                          .Include(x => x.TipoMovimiento)
                          .Include(x => x.FormaPago)
                          .Include(x => x.Cliente)
                          .Include(x => x.EstadoOperacion)
                          .Include(x => x.DocumentoComercial)
                          .Where(filtro)
                          .OrderByDescending(x => x.FechaCreacion).ToList();


                return entitys;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Listing by code, date, client, document, concept and warehouse, returned newest first
        /// with Personal, TipoMovimiento, TipoOperacion and DocumentoComercial loaded.
        /// </summary>
        public IEnumerable<Orden> ListarMovimiento(Dictionary<string, Object> parameters)
        {
            try
            {
                Expression<Func<Orden, bool>> filtro = PredicateBuilder.True<Orden>();
                if (parameters.ContainsKey("codigo"))
                {
                    var codigo = parameters["codigo"].ToString();
                    filtro = filtro.And(x => x.Codigo.Contains(codigo));
                }
                if (parameters.ContainsKey("fechaPedido"))
                {
                    var fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaPedido);
                }
                if (parameters.ContainsKey("razonSocial"))
                {
                    var razonSocial = parameters["razonSocial"].ToString();
                    filtro = filtro.And(x => x.Cliente.RazonSocial.Contains(razonSocial));
                }
                if (parameters.ContainsKey("docComercialId"))
                {
                    var docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    filtro = filtro.And(x => x.DocumentoComercialId == docComercialId);
                }
                // Here the concept value is compared without trimming, so a trailing space in the
                // supplied value makes it miss rows that the trimmed comparisons in the other
                // listings would find.
                if (parameters.ContainsKey("concepto"))
                {
                    var concepto = parameters["concepto"].ToString();
                    filtro = filtro.And(x => x.Concepto == concepto);
                }
                if (parameters.ContainsKey("almacenId"))
                {
                    var almacenId = Convert.ToInt32(parameters["almacenId"]);
                    filtro = filtro.And(x => x.AlmacenId == almacenId);
                }
                var entitys = _applicationDbContext.Orden.Include(x => x.Personal)
                          .Include(x => x.TipoMovimiento)
                          .Include(x=> x.TipoOperacion)
                          .Include(x => x.DocumentoComercial)
                          .Where(filtro)
                          .OrderByDescending(x => x.FechaCreacion)
                          .ToList();
                return entitys;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns all matching orders, newest first, with Personal, TipoOperacion, Cliente,
        /// FormaPago and DocumentoComercial loaded; concepto is compared untrimmed, as in
        /// ListarMovimiento.
        /// </summary>
        public IEnumerable<Orden> ListarCotizacion(Dictionary<string, Object> parameters)
        {
            try
            {
                Expression<Func<Orden, bool>> filtro = PredicateBuilder.True<Orden>();
                if (parameters.ContainsKey("codigo"))
                {
                    var codigo = parameters["codigo"].ToString();
                    filtro = filtro.And(x => x.Codigo.Contains(codigo));
                }
                if (parameters.ContainsKey("fechaPedido"))
                {
                    var fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaPedido);
                }
                if (parameters.ContainsKey("razonSocial"))
                {
                    var razonSocial = parameters["razonSocial"].ToString();
                    filtro = filtro.And(x => x.Cliente.RazonSocial.Contains(razonSocial));
                }
                if (parameters.ContainsKey("docComercialId"))
                {
                    var docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    filtro = filtro.And(x => x.DocumentoComercialId == docComercialId);
                }
                if (parameters.ContainsKey("concepto"))
                {
                    var concepto = Convert.ToString(parameters["concepto"]);
                    filtro = filtro.And(x => x.Concepto == concepto);
                }
                var entitys = _applicationDbContext.Orden
                          .Include(x => x.Personal)
                          .Include(x => x.TipoOperacion)
                          .Include(x => x.Cliente)
                          .Include(x => x.FormaPago)
                          .Include(x => x.DocumentoComercial)
                          .Where(filtro)
                          .OrderByDescending(x => x.FechaCreacion)
                          .ToList();

                return entitys;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same filters and includes as ListarCotizacion, except that the concept value is trimmed
        /// before the exact comparison.
        /// </summary>
        public IEnumerable<Orden> ListarGuiaRemision(Dictionary<string, Object> parameters)
        {
            try
            {
                Expression<Func<Orden, bool>> filtro = PredicateBuilder.True<Orden>();
                if (parameters.ContainsKey("codigo"))
                {
                    var codigo = parameters["codigo"].ToString();
                    filtro = filtro.And(x => x.Codigo.Contains(codigo));
                }
                if (parameters.ContainsKey("fechaPedido"))
                {
                    var fechaPedido = Convert.ToDateTime(parameters["fechaPedido"]);
                    filtro = filtro.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaPedido);
                }
                if (parameters.ContainsKey("razonSocial"))
                {
                    var razonSocial = parameters["razonSocial"].ToString();
                    filtro = filtro.And(x => x.Cliente.RazonSocial.Contains(razonSocial));
                }
                if (parameters.ContainsKey("docComercialId"))
                {
                    var docComercialId = Convert.ToInt32(parameters["docComercialId"]);
                    filtro = filtro.And(x => x.DocumentoComercialId == docComercialId);
                }
                if (parameters.ContainsKey("concepto"))
                {
                    var concepto = Convert.ToString(parameters["concepto"]);
                    filtro = filtro.And(x => x.Concepto == concepto.Trim());
                }
                var entitys = _applicationDbContext.Orden
                          .Include(x => x.Personal)
                          .Include(x => x.TipoOperacion)
                          .Include(x => x.Cliente)
                          .Include(x => x.FormaPago)
                          .Include(x => x.DocumentoComercial)
                          .Where(filtro)
                          .OrderByDescending(x => x.FechaCreacion)
                          .ToList();

                return entitys;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Saves a new order and its lines while booking each line's quantity and value against the
        /// warehouse balance row for the order's warehouse and period. Stock updates, the totals
        /// computed below and the insert of the order all run in one transaction, and nothing is
        /// committed unless every step succeeds.
        /// </summary>
        public void InsertPedidoItem(Orden orden)
        {
            // The transaction spans every SaveChanges call below, so the per-line balance saves
            // and the final order insert commit or roll back together; disposing an uncommitted
            // transaction at the end of the using block rolls it back.
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Actualizar Saldo de Almacen
                    var lstBienServicio = orden.OrdenItem.Select(x => x.BienServicioId).ToList();
                    // HashSet.Add returns false for a line already in the set, so a line that has
                    // been booked is never booked again when its product id comes up in a later
                    // pass.
                    var aplicados = new HashSet<OrdenItem>();
                    
                        // Single requires exactly one ParametroSistema row whose trimmed Codigo is
                        // "0001" and throws when there are none or several; its ValorNumerico is
                        // later used as a percentage.
                        var impuesto = Convert.ToInt32(_applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0001").ValorNumerico);
                    
                    // Formats the emission month with two digits, so March becomes "03", to match
                    // the Codigo of the MesContable rows.
                    var mes = orden.FechaEmision.Month.ToString("00");
                    // FirstOrDefault returns null when no MesContable row has this month code, and
                    // the MesContableId read further down then throws; a row for every month is
                    // therefore required.
                    var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    foreach (var item in lstBienServicio)
                    {
                        // Looks up the balance row keyed by product, order warehouse and order
                        // period; only its BienServicioId is used, to pick the order line to
                        // apply.
                        var movimiento = _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item &&
                                                                                                x.AlmacenId == orden.AlmacenId &&
                                                                                                x.PeriodoEmpresaId == orden.PeriodoEmpresaId).FirstOrDefault();
                        // Only the first line carrying the product not yet applied is used, because
                        // break ends the scan. lstBienServicio holds one entry per line, so a product
                        // on two lines is visited twice, and each visit applies the next such line.
                        foreach (var ordenItem in orden.OrdenItem)
                        {
                            if (ordenItem.BienServicioId.Equals(movimiento.BienServicioId) && aplicados.Add(ordenItem))
                            {
                                // Re-queries every balance row with the same key and updates each
                                // one: outflow quantity and value go up by the line's quantity and
                                // quantity times ValorUnitario, and CantidadSaldo goes down by the
                                // quantity.
                                _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item &&
                                                                                        x.AlmacenId == orden.AlmacenId &&
                                                                                        x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                                                                        .ToList().ForEach(x => {
                                                                                            x.CantidadSalida += ordenItem.Cantidad;
                                                                                            x.CantidadSaldo -= ordenItem.Cantidad;
                                                                                            x.ValorSalida += (ordenItem.Cantidad * ordenItem.ValorUnitario);
                                                                                            x.MontoSaldo -= x.ValorSalida;                                                                                            
                                                                                        });
                                // Saving after each line writes the balance change within the open
                                // transaction before the next product is handled.
                                _applicationDbContext.SaveChanges();
                                break;
                            }
                        }
                    }
                    // AddRange registers the lines as new entities; they are inserted by the
                    // SaveChanges that also inserts the order header.
                    _applicationDbContext.OrdenItem.AddRange(orden.OrdenItem);
                    orden.Cantidad = orden.OrdenItem.Sum(x => x.Cantidad);
                    orden.SubTotal = (orden.OrdenItem.Sum(x => x.ValorUnitario) * orden.Cantidad);
                    // Turns the integer percentage into a rate: a parameter value of 18 gives
                    // 0.18, so a SubTotal of 100 gives TotalImpuesto 18 and TotalPedido 118.
                    var impuWeb = (decimal)(impuesto / (decimal)100);
                    orden.TotalImpuesto = orden.SubTotal * impuWeb;
                    orden.TotalPedido = orden.SubTotal + orden.TotalImpuesto;                    
                    // This is the point where a missing MesContable row for the month surfaces, as
                    // a NullReferenceException.
                    orden.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.Orden.Add(orden);
                    _applicationDbContext.SaveChanges();
                    // Commit is reached only when every balance update and the order insert
                    // succeeded.
                    dbTransaction.Commit();

                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    // Only entity validation failures are caught: the transaction is rolled back
                    // and the validation details are rewritten into a plain Exception message by
                    // GetEntityValidationErrorMessage. Any other exception leaves the block
                    // unhandled and is rolled back by disposal.
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
                        
            }
        }

        /// <summary>
        /// Runs SaveChangesAsync on the shared context inside a transaction, so it persists
        /// whatever changes the context is already tracking; the pedido argument is returned
        /// unchanged.
        /// </summary>
        public async Task<Orden> UpdatePedidoItem(Orden pedido)
        {
            var entitys = new Dictionary<string, object>();
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    await _applicationDbContext.SaveChangesAsync();
                    transaction.Commit();
                    return pedido;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
        }
        /// <summary>
        /// Returns the order with TipoPrecio, the client's Direccion, TipoMovimiento and
        /// TipoOperacion loaded, or null when the id does not exist. Only one row can match the id,
        /// so the sort has no effect on the result.
        /// </summary>
        public async Task<Orden> BuscarPedidos(int id)
        {
            return await _applicationDbContext.Orden
                .Include(item => item.TipoPrecio)
                .Include(item => item.Cliente.Direccion)
                .Include(item => item.TipoMovimiento)
                .Include(item => item.TipoOperacion)
                .Where(item => item.OrdenId == id)
                .OrderByDescending(x => x.FechaCreacion)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Saves an invoice-type order in one transaction. For each line it enforces the stock
        /// rule, makes sure a balance row exists, takes the line's quantity and value out of that
        /// row and records the unit cost and margin on the order lines. It then marks the linked
        /// OrdenCompra, inserts the order with its lines and queues an EnvioDocumento in state "P".
        /// The EnvioDocumento is inserted inside this transaction because InsertarEnvioDocumento
        /// uses the same context.
        /// </summary>
        public async Task<Orden> InsertarFactura(Orden orden)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Actualizar Saldo de Almacen
                    var lstBienServicio = orden.OrdenItem.Select(x => x.BienServicioId).ToList();                    
                    // Guards against booking a line twice when the same product id appears more
                    // than once in lstBienServicio.
                    var aplicados = new HashSet<OrdenItem>();
                    var mes = orden.FechaEmision.Month.ToString("00");
                    var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();

                    // Single requires exactly one "0004" parameter row; its ValorCadena decides
                    // whether a product without a balance row is rejected.
                    var parametro = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0004");
                    // The state row whose trimmed Codigo is "T" is applied to the linked
                    // OrdenCompra; when it is missing, FirstOrDefault gives null and updating a
                    // matching OrdenCompra throws.
                    var estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == "T").FirstOrDefault();
                    foreach (var item in lstBienServicio)
                    {
                        // First throws InvalidOperationException when the product has no
                        // BienAlmacen row for the order's warehouse, so every product sold must be
                        // registered in that warehouse; the BienServicio is loaded for the stock
                        // error message.
                        var bienAlmacenRow = _applicationDbContext.BienAlmacen
                                                                  .Include(x => x.BienServicio)
                                                                  .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId)
                                                                  .First();                        
                        var movimiento = _applicationDbContext.MovimientoAlmacenSaldo
                                                              .Where(x => x.BienServicioId == item &&
                                                                          x.AlmacenId == orden.AlmacenId &&
                                                                          x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                                              .FirstOrDefault();
                        // With the parameter set to "S", a product that has no balance row for
                        // this warehouse and period aborts the whole invoice; with any other value
                        // the row is created below and the sale proceeds.
                        if (parametro.ValorCadena.Equals("S") && movimiento == null)
                        {
                            // ExceptionHandlers is not caught by the validation catch, so it
                            // leaves the method and the transaction is rolled back when the using
                            // block disposes it.
                            throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + bienAlmacenRow.BienServicio.Descripcion);
                        }

                        // For each product id the line loop stops at the first line of that
                        // product not yet booked, so each pass of the outer loop books exactly one
                        // line.
                        foreach (var ordenItem in orden.OrdenItem)
                        {
                            // Creates an empty balance row, holding only its keys, month and
                            // creation data, when none exists yet; the ForEach below then finds
                            // that row and updates it. The check runs for every line until the row
                            // exists, each time as a query.
                            if (_applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId && x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                .FirstOrDefault() == null)
                            {
                                // A new row gets only its key, month and audit fields; its
                                // balances and unit values keep the entity's defaults, and when
                                // ValorUnitario or CantidadSaldo is zero the update below takes
                                // the else branch.
                                var mov = new MovimientoAlmacenSaldo
                                {
                                    BienServicioId = item,
                                    PeriodoEmpresaId = orden.PeriodoEmpresaId,
                                    MesContableId = mesContable.MesContableId,
                                    AlmacenId = orden.AlmacenId,
                                    UsuarioCreacionId = orden.UsuarioCreacionId,
                                    FechaCreacion = DateTime.Now
                                };
                                _applicationDbContext.MovimientoAlmacenSaldo.Add(mov);
                                _applicationDbContext.SaveChanges();
                            }

                            // Books the line only when it carries the current product and has not
                            // been booked before; Add both tests and records it in a single step.
                            if (ordenItem.BienServicioId.Equals(item) && aplicados.Add(ordenItem))
                            {
                                // Fetched again without the BienServicio include; only MargenLista
                                // and PrecioCompraSn are read from it.
                                var bienAlmacenData = _applicationDbContext.BienAlmacen
                                                                           .Where(x => x.BienServicioId == item &&
                                                                                       x.AlmacenId == orden.AlmacenId)
                                                                           .First();

                                // Every balance row matching product, warehouse and period is
                                // updated the same way; ToList materializes them so they can be
                                // changed in memory and written by the SaveChanges that follows.
                                _applicationDbContext.MovimientoAlmacenSaldo
                                                     .Where(x => x.BienServicioId == item && 
                                                                 x.AlmacenId == orden.AlmacenId && 
                                                                 x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                                                .ToList()
                                                                .ForEach(x =>
                                {
                                    decimal impuWeb = default(decimal);
                                    var margen = bienAlmacenData.MargenLista;
                                    var costoCompraSn = bienAlmacenData.PrecioCompraSn;
                                    // The first branch applies when the balance row already
                                    // carries both a unit value and a remaining quantity;
                                    // otherwise the cost comes from the warehouse purchase price
                                    // or the line's own price.
                                    if (!x.ValorUnitario.Equals(0) && !x.CantidadSaldo.Equals(0))
                                    {
                                        // The movement value is the row's stored unit value times
                                        // the line quantity; for example ValorUnitario 2.345 and
                                        // Cantidad 3 give 7.035, which rounds away from zero to
                                        // 7.04 before it is subtracted.
                                        impuWeb = x.ValorUnitario * ordenItem.Cantidad;
                                        // CantidadAnterior keeps the quantity on hand before this
                                        // line is deducted.
                                        x.CantidadAnterior = x.CantidadSaldo;
                                        x.CantidadSalida -= ordenItem.Cantidad;
                                        // The stored unit value is rounded to two places before
                                        // the subtraction, so 2.345 is taken off as 2.35.
                                        x.ValorUnitSalida -= decimal.Round(x.ValorUnitario, 2, MidpointRounding.AwayFromZero);
                                        x.ValorSalida -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        x.CantidadSaldo -= ordenItem.Cantidad;
                                        // MontoSaldo falls by the same rounded amount as
                                        // ValorSalida, keeping the remaining value in step with
                                        // the rounded movement.
                                        x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        // Stamps every line of the order that has this product
                                        // with the row's unit value, that value times the current
                                        // line's quantity, and the warehouse list margin; a later
                                        // booked line of the same product overwrites these values.
                                        orden.OrdenItem.ToList().ForEach(a =>
                                        {
                                            if (x.BienServicioId.Equals(a.BienServicioId))
                                            {
                                                a.ValorUnitMov = x.ValorUnitario;
                                                a.ValorMovimiento = x.ValorUnitario * ordenItem.Cantidad;
                                                a.MargenUtilidad = margen;
                                            }
                                        });
                                    }
                                    else
                                    {
                                        // Chooses the cost for a row without usable unit value or
                                        // stock: the warehouse purchase price when it is non-zero,
                                        // otherwise the price on the order line itself.
                                        decimal precioUnitario = default(decimal);
                                        if (!costoCompraSn.Equals(0))
                                        {
                                            precioUnitario = costoCompraSn;
                                        }
                                        else
                                        {
                                            var valorUnitario = ordenItem.ValorUnitario;
                                            precioUnitario = valorUnitario;
                                        }
                                        // With costoCompraSn 0, a line price of 12.50 and Cantidad
                                        // 4, precioUnitario is 12.50 and impuWeb 50.00, so
                                        // CantidadSaldo drops by 4 and MontoSaldo by 50.00.
                                        impuWeb = precioUnitario * ordenItem.Cantidad;
                                        x.CantidadAnterior = x.CantidadSaldo;
                                        // This branch writes to the separate CantidadSalidaSaldo,
                                        // ValorUnitSalidaSaldo and MontoSalidaSaldo fields instead
                                        // of the Salida fields used in the first branch.
                                        x.CantidadSalidaSaldo -= ordenItem.Cantidad;
                                        x.ValorUnitSalidaSaldo -= decimal.Round(precioUnitario, 2, MidpointRounding.AwayFromZero);
                                        x.MontoSalidaSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        x.CantidadSaldo -= ordenItem.Cantidad;
                                        x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        orden.OrdenItem.ToList().ForEach(a =>
                                        {
                                            if (x.BienServicioId.Equals(a.BienServicioId))
                                            {
                                                decimal impuWebUni = default(decimal);
                                                // Both arms assign precioUnitario, so the cost
                                                // written to the lines does not depend on
                                                // ValorUnitSaldo.
                                                if (!x.ValorUnitSaldo.Equals(0))
                                                {
                                                    impuWebUni = precioUnitario;
                                                }
                                                else
                                                {
                                                    impuWebUni = precioUnitario;
                                                }
                                                a.ValorUnitMov = impuWebUni;
                                                a.ValorMovimiento = impuWebUni * ordenItem.Cantidad;
                                                a.MargenUtilidad = margen;
                                            }
                                        });
                                    }
                                }); 
                                // Persists this product's balance change inside the transaction
                                // before the next product id is processed.
                                _applicationDbContext.SaveChanges();
                                // Leaves the line loop so each outer pass books at most one line.
                                break;
                            }
                        }


                    }

                    // Every OrdenCompra with the invoice's OrdenCompraId gets the "T" state; when
                    // the invoice carries no matching id, nothing is updated.
                    _applicationDbContext.OrdenCompra
                                         .Where(a => a.OrdenCompraId == orden.OrdenCompraId)
                                         .ToList().ForEach(d =>
                                         {
                                             d.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                                             // An empty or null NumeroOrdenCompra is replaced by
                                             // "-", while an existing number is kept.
                                             d.NumeroOrdenCompra = !string.IsNullOrEmpty(d.NumeroOrdenCompra) ? d.NumeroOrdenCompra : "-";
                                         });

                    _applicationDbContext.SaveChanges();

                    // Lines are queued for insert together with the order header, with the
                    // ValorUnitMov, ValorMovimiento and MargenUtilidad values stamped above.
                    _applicationDbContext.OrdenItem.AddRange(orden.OrdenItem);
                    // Cantidad on the header is the plain sum of line quantities; the invoice's
                    // money totals are taken as supplied by the caller.
                    orden.Cantidad = orden.OrdenItem.Sum(x => x.Cantidad);
                    orden.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.Orden.Add(orden);
                    // The EnvioDocumento is built only after this save, so orden.OrdenId already
                    // holds the stored key when it is copied below.
                    await _applicationDbContext.SaveChangesAsync();

                    //EnvioDocumenta 
                    var envioDocumento = new EnvioDocumento
                    {
                        Codigo = orden.Codigo,
                        OrdenId = orden.OrdenId,
                        AlmacenId = orden.AlmacenId,
                        DocumentoComercialId = orden.DocumentoComercialId,
                        RequestId = string.Empty,
                        FechaEmision = orden.FechaEmision,
                        FechaEnvio = null,
                        EstadoEnvio = "P"
                    };
                    // Runs on the same context and therefore inside this transaction; a failure
                    // there prevents the commit.
                    await InsertarEnvioDocumento(envioDocumento);
                    // The balance updates, the OrdenCompra state, the order and its EnvioDocumento
                    // all commit together here.
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    // Only validation errors are translated here; other exceptions propagate
                    // unchanged and the transaction is rolled back on disposal.
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            // Returns the same instance that was passed in, now carrying its stored key,
            // MesContableId, Cantidad and stamped line values.
            return orden;
        }
        /// <summary>
        /// Same flow as InsertarFactura: stock rule, balance row creation, per-line deduction,
        /// OrdenCompra marking, order insert and EnvioDocumento queueing, all in one transaction.
        /// The fallback branch differs: it always uses the warehouse purchase price and adds to the
        /// outflow totals.
        /// </summary>
        public async Task<Orden> InsertarBoleta(Orden orden)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Actualizar Saldo de Almacen
                    var lstBienServicio = orden.OrdenItem.Select(x => x.BienServicioId).ToList();
                    var aplicados = new HashSet<OrdenItem>();
                    var mes = orden.FechaEmision.Month.ToString("00");
                    var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();

                    var estadoOperacion = _applicationDbContext.EstadoOperacion.Where(x => x.Codigo.Trim() == "T").FirstOrDefault();
                    // First throws InvalidOperationException when orden.ImpuestoId has no Impuesto
                    // row, which aborts the receipt before any stock is touched.
                    var impuestoMod = _applicationDbContext.Impuesto.Where(x => x.ImpuestoId == orden.ImpuestoId).First();
                    // Single throws unless exactly one "0001" parameter row exists, so this lookup
                    // also has to succeed for a receipt to be saved.
                    var impuesto = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0001");
                    var parametro = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0004");
                    foreach (var item in lstBienServicio)
                    {
                        var bienAlmacenRow = _applicationDbContext.BienAlmacen
                                                                  .Include(x => x.BienServicio)
                                                                  .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId)
                                                                  .First();
                        var movimiento = _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId
                                                                                                && x.PeriodoEmpresaId == orden.PeriodoEmpresaId).FirstOrDefault();
                        // Same stock rule as the invoice: with "0004" set to "S", a product with
                        // no balance row for the warehouse and period stops the save.
                        if (parametro.ValorCadena == "S" && movimiento == null)
                        {
                            throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + bienAlmacenRow.BienServicio.Descripcion);
                        }

                        foreach (var ordenItem in orden.OrdenItem)
                        {
                            if (_applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId && x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                .FirstOrDefault() == null)
                            {
                                var mov = new MovimientoAlmacenSaldo
                                {
                                    BienServicioId = item,
                                    PeriodoEmpresaId = orden.PeriodoEmpresaId,
                                    MesContableId = mesContable.MesContableId,
                                    AlmacenId = orden.AlmacenId,
                                    UsuarioCreacionId = orden.UsuarioCreacionId,
                                    FechaCreacion = DateTime.Now
                                };
                                _applicationDbContext.MovimientoAlmacenSaldo.Add(mov);
                                _applicationDbContext.SaveChanges();
                            }

                            if (ordenItem.BienServicioId.Equals(item) && aplicados.Add(ordenItem))
                            {
                                var bienAlmacenData = _applicationDbContext.BienAlmacen
                                                                           .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId)
                                                                           .First();

                                _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && 
                                                                                        x.AlmacenId == orden.AlmacenId && 
                                                                                        x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                    .ToList().ForEach(x =>
                                {
                                    decimal impuWeb = 0;
                                    var margen = bienAlmacenData.MargenLista;
                                    var costoCompraSn = bienAlmacenData.PrecioCompraSn;
                                    var valorUnitMov = x.ValorUnitario;
                                    // Same test as the invoice: both the stored unit value and the
                                    // remaining quantity must be non-zero for the first branch.
                                    if (!valorUnitMov.Equals(0) && !x.CantidadSaldo.Equals(0))
                                    {
                                        impuWeb = x.ValorUnitario * ordenItem.Cantidad;
                                        x.CantidadAnterior = x.CantidadSaldo;
                                        x.CantidadSalida -= ordenItem.Cantidad;
                                        x.ValorUnitSalida -= decimal.Round(x.ValorUnitario, 2, MidpointRounding.AwayFromZero);
                                        x.ValorSalida -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        x.CantidadSaldo -= ordenItem.Cantidad;
                                        x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        orden.OrdenItem.ToList().ForEach(a =>
                                        {
                                            if (x.BienServicioId.Equals(a.BienServicioId))
                                            {
                                                a.ValorUnitMov = x.ValorUnitario;
                                                a.ValorMovimiento = x.ValorUnitario * ordenItem.Cantidad;
                                                a.MargenUtilidad = margen;
                                            }
                                        });
                                    }
                                    else
                                    {
                                        var valorUnitario = ordenItem.ValorUnitario;
                                        // The fallback cost is always the warehouse
                                        // PrecioCompraSn, even when that is zero; the line's own
                                        // price is read into valorUnitario but takes no part in
                                        // the result.
                                        var precioUnitario = costoCompraSn;

                                        impuWeb = precioUnitario * ordenItem.Cantidad;
                                        x.CantidadAnterior = x.CantidadSaldo;
                                        // Unlike the invoice fallback, this branch increases
                                        // CantidadSalida and ValorSalida and overwrites
                                        // ValorUnitSalida with the rounded cost.
                                        x.CantidadSalida += ordenItem.Cantidad;
                                        x.ValorUnitSalida = decimal.Round(precioUnitario, 2, MidpointRounding.AwayFromZero);
                                        x.ValorSalida += decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        x.CantidadSaldo -= ordenItem.Cantidad;
                                        // With PrecioCompraSn 8.125 and Cantidad 2, impuWeb is
                                        // 16.25, so MontoSaldo falls by 16.25 while
                                        // ValorUnitSalida is set to 8.13.
                                        x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                        orden.OrdenItem.ToList().ForEach(a =>
                                        {
                                            if (x.BienServicioId.Equals(a.BienServicioId))
                                            {
                                                decimal impuWebUni = 0;
                                                // Both arms set the line unit cost to costoCompraSn,
                                                // so ValorUnitSaldo has no effect on the stamped
                                                // values.
                                                if (!x.ValorUnitSaldo.Equals(0))
                                                {
                                                    impuWebUni = costoCompraSn;
                                                }
                                                else
                                                {
                                                    impuWebUni = costoCompraSn;
                                                }
                                                a.ValorUnitMov = impuWebUni;
                                                a.ValorMovimiento = impuWebUni * ordenItem.Cantidad;
                                                a.MargenUtilidad = margen;
                                            }
                                        });
                                    }
                                });
                                // Saves this product's balance rows inside the transaction before
                                // the next product id is processed.
                                _applicationDbContext.SaveChanges();
                                break;
                            }
                        }


                    }

                    // Marks matching OrdenCompra rows with the "T" state and fills an empty number
                    // with "-", the same as in InsertarFactura.
                    _applicationDbContext.OrdenCompra
                                         .Where(a => a.OrdenCompraId == orden.OrdenCompraId)
                                         .ToList().ForEach(d =>
                                         {
                                             d.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
                                             d.NumeroOrdenCompra = !string.IsNullOrEmpty(d.NumeroOrdenCompra) ? d.NumeroOrdenCompra : "-";
                                         });

                    _applicationDbContext.SaveChanges();

                    _applicationDbContext.OrdenItem.AddRange(orden.OrdenItem);
                    orden.Cantidad = orden.OrdenItem.Sum(x => x.Cantidad);
                    orden.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.Orden.Add(orden);
                    // The save assigns orden.OrdenId, which the EnvioDocumento below copies.
                    await _applicationDbContext.SaveChangesAsync();

                    var envioDocumento = new EnvioDocumento
                    {
                        Codigo = orden.Codigo,
                        OrdenId = orden.OrdenId,
                        AlmacenId = orden.AlmacenId,
                        DocumentoComercialId = orden.DocumentoComercialId,
                        RequestId = string.Empty,
                        FechaEmision = orden.FechaEmision,
                        FechaEnvio = null,
                        EstadoEnvio = "P"
                    };
                    // Queued in state "P" on the same context, so it is part of this transaction.
                    await InsertarEnvioDocumento(envioDocumento);

                    // Commits the stock changes, the OrdenCompra state, the receipt and its
                    // EnvioDocumento as one unit.
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            return orden;
        }
        /// <summary>
        /// Returns the order with its operation and movement types, Impuesto, client addresses,
        /// DocumentoComercial and EnvioDocumento loaded, or null when the id does not exist.
        /// </summary>
        public async Task<Orden> BuscarFacturaId(int id)
        {
            return await _applicationDbContext.Orden
                .Include(item => item.TipoOperacion)
                .Include(item => item.TipoMovimiento)
                .Include(item=> item.Impuesto)
                .Include(item => item.Cliente.Direccion)
                .Include(item => item.DocumentoComercial)
                .Include(item=> item.EnvioDocumento)
                .Where(item => item.OrdenId == id)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Overwrites the stored header with the values from orden, then for each incoming line
        /// updates the stored line with the same OrdenItemId and OrdenId, or inserts the line when
        /// none exists. Stored lines that are missing from orden.OrdenItem are left as they are,
        /// and stock balances are not touched.
        /// </summary>
        public async Task<Orden> ActualizarFactura(Orden orden)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // The header is loaded and changed through the change tracker, so only the
                    // fields assigned here are written; fields such as Codigo, Cantidad and
                    // PeriodoEmpresaId keep their stored values.
                    _applicationDbContext.Orden
                                         .Where(x => x.OrdenId == orden.OrdenId)
                                         .ToList().ForEach(x =>
                                         {
                                             x.NumeroOrdenCompra = orden.NumeroOrdenCompra;
                                             x.NumeroCotizacion = orden.NumeroCotizacion;
                                             x.ClienteId = orden.ClienteId;
                                             x.AlmacenId = orden.AlmacenId;
                                             x.FechaEmision = orden.FechaEmision;
                                             x.FechaEntrega = orden.FechaEntrega;
                                             x.DocumentoComercialId = orden.DocumentoComercialId;
                                             x.TipoOperacionId = orden.TipoOperacionId;
                                             x.MonedaId = orden.MonedaId;
                                             x.TipoPrecioId = orden.TipoPrecioId;
                                             x.FormaPagoId = orden.FormaPagoId;
                                             x.ImpuestoId = orden.ImpuestoId;
                                             x.Direccion = orden.Direccion;
                                             x.Observacion = orden.Observacion;
                                             x.Descuento = orden.Descuento;
                                             x.SubTotal = orden.SubTotal;
                                             x.TotalExonerado = orden.TotalExonerado;
                                             x.TotalImpuesto = orden.TotalImpuesto;
                                             x.TotalInafecto = orden.TotalInafecto;
                                             x.TotalPedido = orden.TotalPedido;
                                         });
                    // The header is saved before the lines are processed, still inside the
                    // transaction, so a line failure rolls it back as well.
                    await _applicationDbContext.SaveChangesAsync();
                    orden.OrdenItem.ToList().ForEach(a => {

                        // A line counts as existing only when both its OrdenItemId and this
                        // order's id match; a line whose id belongs to another order is inserted
                        // as new under this order.
                        if(_applicationDbContext.OrdenItem.Where(x => x.OrdenItemId == a.OrdenItemId && x.OrdenId == orden.OrdenId).FirstOrDefault() != null)
                        {
                            // Only description, unit, quantity, price, discount and total fields
                            // are copied; product and movement cost fields keep their stored
                            // values.
                            _applicationDbContext.OrdenItem
                                                .Where(x => x.OrdenItemId == a.OrdenItemId &&
                                                            x.OrdenId == orden.OrdenId)
                                                .ToList().ForEach(x =>
                                                {
                                                    x.Descripcion = a.Descripcion;
                                                    x.UnidadMedidaId = a.UnidadMedidaId;
                                                    x.Cantidad = a.Cantidad;
                                                    x.ValorUnitario = a.ValorUnitario;
                                                    x.PorcentajeDescuento = a.PorcentajeDescuento;
                                                    x.ValorDescuento = a.ValorDescuento;
                                                    x.ImporteDescuento = a.ImporteDescuento;
                                                    x.ImporteTotal = a.ImporteTotal;
                                                });
                            // Saves after each line, so a validation error on a later line still
                            // rolls back the earlier ones through the shared transaction.
                            _applicationDbContext.SaveChanges();
                        }  else
                        {
                            // New lines are tied to this order before insertion, whatever OrdenId
                            // they arrived with.
                            a.OrdenId = orden.OrdenId;
                            _applicationDbContext.OrdenItem.Add(a);
                            _applicationDbContext.SaveChanges();
                        }
                        
                    });
                    // Header and every line change commit together.
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            return orden;
        }
        /// <summary>
        /// Only lines already stored under this order are changed, and new lines are ignored.
        /// </summary>
        public async Task<Orden> ActualizarBoleta(Orden orden)
        {
            // Same header update as ActualizarFactura inside a single transaction; lines are then
            // matched on both OrdenItemId and OrdenId, and the copied line fields are the same.
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Orden
                                         .Where(x => x.OrdenId == orden.OrdenId)
                                         .ToList().ForEach(x =>
                                         {
                                             x.NumeroOrdenCompra = orden.NumeroOrdenCompra;
                                             x.NumeroCotizacion = orden.NumeroCotizacion;
                                             x.ClienteId = orden.ClienteId;
                                             x.AlmacenId = orden.AlmacenId;
                                             x.FechaEmision = orden.FechaEmision;
                                             x.FechaEntrega = orden.FechaEntrega;
                                             x.DocumentoComercialId = orden.DocumentoComercialId;
                                             x.TipoOperacionId = orden.TipoOperacionId;
                                             x.MonedaId = orden.MonedaId;
                                             x.TipoPrecioId = orden.TipoPrecioId;
                                             x.FormaPagoId = orden.FormaPagoId;
                                             x.ImpuestoId = orden.ImpuestoId;
                                             x.Direccion = orden.Direccion;
                                             x.Observacion = orden.Observacion;
                                             x.Descuento = orden.Descuento;
                                             x.SubTotal = orden.SubTotal;
                                             x.TotalExonerado = orden.TotalExonerado;
                                             x.TotalImpuesto = orden.TotalImpuesto;
                                             x.TotalInafecto = orden.TotalInafecto;
                                             x.TotalPedido = orden.TotalPedido;
                                         });
                    await _applicationDbContext.SaveChangesAsync();
                    orden.OrdenItem.ToList().ForEach(a => {
                        // A line with no stored counterpart produces an empty list, so ForEach
                        // does nothing and the SaveChanges below has no line change to write.
                        _applicationDbContext.OrdenItem
                                             .Where(x => x.OrdenItemId == a.OrdenItemId && 
                                                         x.OrdenId == orden.OrdenId)
                                             .ToList().ForEach(x =>
                                             {
                                                 x.Descripcion = a.Descripcion;
                                                 x.UnidadMedidaId = a.UnidadMedidaId;
                                                 x.Cantidad = a.Cantidad;
                                                 x.ValorUnitario = a.ValorUnitario;
                                                 x.PorcentajeDescuento = a.PorcentajeDescuento;
                                                 x.ValorDescuento = a.ValorDescuento;
                                                 x.ImporteDescuento = a.ImporteDescuento;
                                                 x.ImporteTotal = a.ImporteTotal;
                                             });
                        // Runs once per incoming line inside the transaction; the commit below
                        // makes the header and line changes durable together.
                        _applicationDbContext.SaveChanges();
                    });

                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            return orden;
        }

        /// <summary>
        /// Sets the retry counter to 0 and the creation time, then inserts the row. Callers set
        /// EstadoEnvio to "P" and leave FechaEnvio null. Because it saves through the shared
        /// context, it joins any transaction the caller has open.
        /// </summary>
        public async Task<EnvioDocumento> InsertarEnvioDocumento(EnvioDocumento envioDocumento)
        {
            envioDocumento.Reintento = 0;
            envioDocumento.FechaCreacion = DateTime.Now;
            _applicationDbContext.EnvioDocumento.Add(envioDocumento);
            await _applicationDbContext.SaveChangesAsync();

            return envioDocumento;
        }
        /// <summary>
        /// Same stock booking as InsertarBoleta, but without a database transaction: each
        /// SaveChanges commits on its own, so balance updates already saved stay in place if a
        /// later step throws. Orders whose document is the one with code "900" are saved without an
        /// EnvioDocumento.
        /// </summary>
        public async Task<Orden> InsertarVentaExpress(Orden orden)
        {
            try
            {
                // Actualizar Saldo de Almacen
                var lstBienServicio = orden.OrdenItem.Select(x => x.BienServicioId).ToList();
                var aplicados = new HashSet<OrdenItem>();
                var mes = orden.FechaEmision.Month.ToString("00");
                var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                // First throws InvalidOperationException when no DocumentoComercial has code
                // "900"; the row is needed only for its id, which is compared further down.
                var tipoDocumento = _applicationDbContext.DocumentoComercial.First(x => x.Codigo == "900");
                var parametro = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0004");
                foreach (var item in lstBienServicio)
                {
                    var bienAlmacenRow = _applicationDbContext.BienAlmacen
                                                               .Include(x => x.BienServicio)
                                                               .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId)
                                                               .First();
                    var movimiento = _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId && x.PeriodoEmpresaId == orden.PeriodoEmpresaId).FirstOrDefault();
                    // With "0004" set to "S", a product without a balance row stops the sale;
                    // balance rows already saved for earlier products remain, since there is no
                    // transaction to undo them.
                    if (parametro.ValorCadena == "S" && movimiento == null)
                    {
                        throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + bienAlmacenRow.BienServicio.Descripcion);
                    }

                    foreach (var ordenItem in orden.OrdenItem)
                    {

                        if (_applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId && x.PeriodoEmpresaId == orden.PeriodoEmpresaId).FirstOrDefault() == null)
                        {
                            var mov = new MovimientoAlmacenSaldo
                            {
                                BienServicioId = item,
                                PeriodoEmpresaId = orden.PeriodoEmpresaId,
                                MesContableId = mesContable.MesContableId,
                                AlmacenId = orden.AlmacenId,
                                UsuarioCreacionId = orden.UsuarioCreacionId,
                                FechaCreacion = DateTime.Now
                            };
                            _applicationDbContext.MovimientoAlmacenSaldo.Add(mov);
                            _applicationDbContext.SaveChanges();
                        }
                        // Books one not-yet-booked line per product id pass; the branches that
                        // follow repeat those of InsertarBoleta, including the fallback to
                        // PrecioCompraSn.
                        if (ordenItem.BienServicioId.Equals(item) && aplicados.Add(ordenItem))
                        {
                            var bienAlmacenData = _applicationDbContext.BienAlmacen
                                                                           .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId)
                                                                           .First();
                            _applicationDbContext.MovimientoAlmacenSaldo
                                                  .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId && x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                                  .ToList().ForEach(x =>
                                                  {
                                                      decimal impuWeb = 0;
                                                      var margen = bienAlmacenData.MargenLista;
                                                      var costoCompraSn = bienAlmacenData.PrecioCompraSn;
                                                      var valorUnitMov = x.ValorUnitario;
                                                      if (!valorUnitMov.Equals(0) && !x.CantidadSaldo.Equals(0))
                                                      {
                                                          impuWeb = x.ValorUnitario * ordenItem.Cantidad;
                                                          x.CantidadAnterior = x.CantidadSaldo;
                                                          x.CantidadSalida -= ordenItem.Cantidad;
                                                          x.ValorUnitSalida -= decimal.Round(x.ValorUnitario, 2, MidpointRounding.AwayFromZero);
                                                          x.ValorSalida -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                                          x.CantidadSaldo -= ordenItem.Cantidad;
                                                          x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                                          orden.OrdenItem.ToList().ForEach(a =>
                                                          {
                                                              if (x.BienServicioId.Equals(a.BienServicioId))
                                                              {
                                                                  a.ValorUnitMov = x.ValorUnitario;
                                                                  a.ValorMovimiento = x.ValorUnitario * ordenItem.Cantidad;
                                                                  a.MargenUtilidad = margen;
                                                              }
                                                          });
                                                      }
                                                      else
                                                      {
                                                          var valorUnitario = ordenItem.ValorUnitario;
                                                          var precioUnitario = costoCompraSn;

                                                          impuWeb = precioUnitario * ordenItem.Cantidad;
                                                          x.CantidadAnterior = x.CantidadSaldo;
                                                          x.CantidadSalida += ordenItem.Cantidad;
                                                          x.ValorUnitSalida = decimal.Round(precioUnitario, 2, MidpointRounding.AwayFromZero);
                                                          x.ValorSalida += decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                                          x.CantidadSaldo -= ordenItem.Cantidad;
                                                          x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                                          orden.OrdenItem.ToList().ForEach(a =>
                                                          {
                                                              if (x.BienServicioId.Equals(a.BienServicioId))
                                                              {
                                                                  decimal impuWebUni = 0;
                                                                  if (!x.ValorUnitSaldo.Equals(0))
                                                                  {
                                                                      impuWebUni = costoCompraSn;
                                                                  }
                                                                  else
                                                                  {
                                                                      impuWebUni = costoCompraSn;
                                                                  }
                                                                  a.ValorUnitMov = impuWebUni;
                                                                  a.ValorMovimiento = impuWebUni * ordenItem.Cantidad;
                                                                  a.MargenUtilidad = margen;
                                                              }
                                                          });
                                                      }
                                                  });
                            // Without an enclosing transaction this save commits the product's
                            // balance change immediately.
                            _applicationDbContext.SaveChanges();
                            break;
                        }
                    }


                }
                _applicationDbContext.OrdenItem.AddRange(orden.OrdenItem);
                orden.Cantidad = orden.OrdenItem.Sum(x => x.Cantidad);
                orden.MesContableId = mesContable.MesContableId;
                _applicationDbContext.Orden.Add(orden);
                // Inserts the order and its lines and fills orden.OrdenId, which the
                // EnvioDocumento below needs.
                await _applicationDbContext.SaveChangesAsync();

                //EnvioDocumenta 
                if (orden.DocumentoComercialId != tipoDocumento.DocumentoComercialId)
                {
                    // Created only when the order's document differs from the "900" document
                    // looked up above.
                    var envioDocumento = new EnvioDocumento
                    {
                        Codigo = orden.Codigo,
                        OrdenId = orden.OrdenId,
                        AlmacenId = orden.AlmacenId,
                        DocumentoComercialId = orden.DocumentoComercialId,
                        RequestId = string.Empty,
                        FechaEmision = orden.FechaEmision,
                        FechaEnvio = null,
                        EstadoEnvio = "P"
                    };
                    await InsertarEnvioDocumento(envioDocumento);
                }

            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // No rollback is possible here because no transaction was opened; only the
                // validation message is rewritten before the exception is rethrown.
                throw new Exception(GetEntityValidationErrorMessage(ex));
            }
            return orden;
        }
        /// <summary>
        /// Inserts the order with its lines and queues an EnvioDocumento in one transaction,
        /// without reading or changing any warehouse balance; header Cantidad is the sum of line
        /// quantities.
        /// </summary>
        public async Task<Orden> InsertarNotaCredito(Orden orden)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var mes = orden.FechaEmision.Month.ToString("00");
                    // The month lookup is required here too: with no MesContable row for the
                    // month, reading MesContableId throws before anything is saved.
                    var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    _applicationDbContext.OrdenItem.AddRange(orden.OrdenItem);
                    orden.Cantidad = orden.OrdenItem.Sum(x => x.Cantidad);
                    orden.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.Orden.Add(orden);
                    await _applicationDbContext.SaveChangesAsync();

                    // Built after the save so that the key assigned to orden.OrdenId is copied
                    // into the new row.
                    var envioDocumento = new EnvioDocumento
                    {
                        Codigo = orden.Codigo,
                        OrdenId = orden.OrdenId,
                        AlmacenId = orden.AlmacenId,
                        DocumentoComercialId = orden.DocumentoComercialId,
                        RequestId = string.Empty,
                        FechaEmision = orden.FechaEmision,
                        FechaEnvio = null,
                        EstadoEnvio = "P"
                    };
                    await InsertarEnvioDocumento(envioDocumento);
                    // The order and its EnvioDocumento become visible together, or neither does.
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            return orden;
        }
        /// <summary>
        /// Same steps as InsertarNotaCredito: insert the order and lines, set Cantidad and the
        /// accounting month, queue an EnvioDocumento in state "P", with no stock changes.
        /// </summary>
        public async Task<Orden> InsertarNotaDebito(Orden orden)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var mes = orden.FechaEmision.Month.ToString("00");
                    var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    _applicationDbContext.OrdenItem.AddRange(orden.OrdenItem);
                    orden.Cantidad = orden.OrdenItem.Sum(x => x.Cantidad);
                    orden.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.Orden.Add(orden);
                    await _applicationDbContext.SaveChangesAsync();

                    var envioDocumento = new EnvioDocumento
                    {
                        Codigo = orden.Codigo,
                        OrdenId = orden.OrdenId,
                        AlmacenId = orden.AlmacenId,
                        DocumentoComercialId = orden.DocumentoComercialId,
                        RequestId = string.Empty,
                        FechaEmision = orden.FechaEmision,
                        FechaEnvio = null,
                        EstadoEnvio = "P"
                    };
                    // Saves through the shared context, so the EnvioDocumento is covered by this
                    // transaction as well.
                    await InsertarEnvioDocumento(envioDocumento);
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            return orden;
        }
        /// <summary>
        /// Loads the order with the full location chain of the client and of the issuing company
        /// (district, province, department, country), both identity-document types, currency,
        /// payment form, operation type and document. FirstAsync throws InvalidOperationException
        /// when the id does not exist.
        /// </summary>
        public async Task<Orden> GetOrden(int ordenId)
        {           
            var data = await _applicationDbContext.Orden
                                   .Include(item => item.Cliente.Distrito.Provincia.Departamento.Pais)
                                   .Include(item => item.FormaPago)
                                   .Include(item => item.Cliente.DocumentoIdentidad)
                                   .Include(item => item.Moneda)
                                   .Include(item => item.TipoOperacion)
                                   .Include(item => item.DocumentoComercial)
                                   .Include(item => item.PeriodoEmpresa.Sucursal.Empresa.Distrito.Provincia.Departamento.Pais)
                                   .Include(item => item.PeriodoEmpresa.Sucursal.Empresa.DocumentoIdentidad)
                                   .Include(item => item.Moneda)
                                   .Where(item => item.OrdenId == ordenId)
                                   .FirstAsync();
            return data;
        }
        /// <summary>
        /// Copies the header fields, including NumeroDocumento and TipoNotaId, onto the stored
        /// order and saves in a transaction; lines, stock and EnvioDocumento rows are not touched.
        /// </summary>
        public async Task ActualizarNotaCredito(Orden orden)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {                    
                    // An id with no stored order gives an empty list, so nothing changes and the
                    // save writes nothing.
                    _applicationDbContext.Orden
                                         .Where(x => x.OrdenId == orden.OrdenId)
                                         .ToList().ForEach(x =>
                                         {
                                             x.NumeroDocumento = orden.NumeroDocumento;
                                             x.ClienteId = orden.ClienteId;
                                             x.AlmacenId = orden.AlmacenId;
                                             x.FechaEmision = orden.FechaEmision;
                                             x.FechaEntrega = orden.FechaEntrega;
                                             x.DocumentoComercialId = orden.DocumentoComercialId;
                                             x.TipoNotaId = orden.TipoNotaId;
                                             x.MonedaId = orden.MonedaId;                                             
                                             x.ImpuestoId = orden.ImpuestoId;
                                             x.Direccion = orden.Direccion;
                                             x.Observacion = orden.Observacion;
                                             x.Descuento = orden.Descuento;
                                             x.SubTotal = orden.SubTotal;
                                             x.TotalExonerado = orden.TotalExonerado;
                                             x.TotalImpuesto = orden.TotalImpuesto;
                                             x.TotalInafecto = orden.TotalInafecto;
                                             x.TotalPedido = orden.TotalPedido;
                                         });
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            
        }

        /// <summary>
        /// Same stock booking and order insert as InsertarBoleta, in one transaction, but it
        /// neither updates an OrdenCompra nor queues an EnvioDocumento.
        /// </summary>
        public async Task<Orden> InsertarNotaVenta(Orden orden)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Actualizar Saldo de Almacen
                    var lstBienServicio = orden.OrdenItem.Select(x => x.BienServicioId).ToList();
                    var aplicados = new HashSet<OrdenItem>();
                    var mes = orden.FechaEmision.Month.ToString("00");
                    var mesContable = _applicationDbContext.MesContable.Where(x => x.Codigo == mes).FirstOrDefault();
                    var parametro = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0004");
                    foreach (var item in lstBienServicio)
                    {
                        var bienAlmacenRow = _applicationDbContext.BienAlmacen
                                                                  .Include(x => x.BienServicio)
                                                                  .Where(x => x.BienServicioId == item 
                                                                              && x.AlmacenId == orden.AlmacenId)
                                                                  .First();
                        var movimiento = _applicationDbContext.MovimientoAlmacenSaldo
                                                              .Where(x => x.BienServicioId == item &&
                                                                          x.AlmacenId == orden.AlmacenId &&
                                                                          x.PeriodoEmpresaId == orden.PeriodoEmpresaId).FirstOrDefault();
                        // With "0004" set to "S", a product lacking a balance row aborts the whole
                        // save; the transaction is rolled back when the using block disposes it.
                        if (parametro.ValorCadena == "S" && movimiento == null)
                        {
                            throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + bienAlmacenRow.BienServicio.Descripcion);
                        }

                        foreach (var ordenItem in orden.OrdenItem)
                        {
                            if (_applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId && x.PeriodoEmpresaId == orden.PeriodoEmpresaId)
                                .FirstOrDefault() == null)
                            {
                                var mov = new MovimientoAlmacenSaldo
                                {
                                    BienServicioId = item,
                                    PeriodoEmpresaId = orden.PeriodoEmpresaId,
                                    MesContableId = mesContable.MesContableId,
                                    AlmacenId = orden.AlmacenId,
                                    UsuarioCreacionId = orden.UsuarioCreacionId,
                                    FechaCreacion = DateTime.Now
                                };
                                _applicationDbContext.MovimientoAlmacenSaldo.Add(mov);
                                _applicationDbContext.SaveChanges();
                            }
                            if (ordenItem.BienServicioId.Equals(item) && aplicados.Add(ordenItem))
                            {
                                var bienAlmacenData = _applicationDbContext.BienAlmacen
                                                                           .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId)
                                                                           .First();

                                // Updates every balance row for the product, warehouse and period
                                // with the same two-branch rule as InsertarBoleta: the stored unit
                                // value when both it and the stock are non-zero, otherwise
                                // PrecioCompraSn.
                                _applicationDbContext.MovimientoAlmacenSaldo
                                    .Where(x => x.BienServicioId == item && x.AlmacenId == orden.AlmacenId && x.PeriodoEmpresaId == orden.PeriodoEmpresaId).ToList().ForEach(x =>
                                    {
                                        decimal impuWeb = 0;
                                        var margen = bienAlmacenData.MargenLista;
                                        var costoCompraSn = bienAlmacenData.PrecioCompraSn;
                                        var valorUnitMov = x.ValorUnitario;
                                        if (!valorUnitMov.Equals(0) && !x.CantidadSaldo.Equals(0))
                                        {
                                            impuWeb = x.ValorUnitario * ordenItem.Cantidad;
                                            x.CantidadAnterior = x.CantidadSaldo;
                                            x.CantidadSalida -= ordenItem.Cantidad;
                                            x.ValorUnitSalida -= decimal.Round(x.ValorUnitario, 2, MidpointRounding.AwayFromZero);
                                            x.ValorSalida -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                            x.CantidadSaldo -= ordenItem.Cantidad;
                                            x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                            orden.OrdenItem.ToList().ForEach(a =>
                                            {
                                                if (x.BienServicioId.Equals(a.BienServicioId))
                                                {
                                                    a.ValorUnitMov = x.ValorUnitario;
                                                    a.ValorMovimiento = x.ValorUnitario * ordenItem.Cantidad;
                                                    a.MargenUtilidad = margen;
                                                }
                                            });
                                        }
                                        else
                                        {
                                            var valorUnitario = ordenItem.ValorUnitario;
                                            var precioUnitario = costoCompraSn;

                                            impuWeb = precioUnitario * ordenItem.Cantidad;
                                            x.CantidadAnterior = x.CantidadSaldo;
                                            x.CantidadSalida += ordenItem.Cantidad;
                                            x.ValorUnitSalida = decimal.Round(precioUnitario, 2, MidpointRounding.AwayFromZero);
                                            x.ValorSalida += decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                            x.CantidadSaldo -= ordenItem.Cantidad;
                                            x.MontoSaldo -= decimal.Round(impuWeb, 2, MidpointRounding.AwayFromZero);
                                            orden.OrdenItem.ToList().ForEach(a =>
                                            {
                                                if (x.BienServicioId.Equals(a.BienServicioId))
                                                {
                                                    decimal impuWebUni = 0;
                                                    if (!x.ValorUnitSaldo.Equals(0))
                                                    {
                                                        impuWebUni = costoCompraSn;
                                                    }
                                                    else
                                                    {
                                                        impuWebUni = costoCompraSn;
                                                    }
                                                    a.ValorUnitMov = impuWebUni;
                                                    a.ValorMovimiento = impuWebUni * ordenItem.Cantidad;
                                                    a.MargenUtilidad = margen;
                                                }
                                            });
                                        }
                                    });
                                // Saves this product's balance change inside the transaction, and
                                // the loop then ends for this product id.
                                _applicationDbContext.SaveChanges();
                                break;
                            }
                        }
                    }
               
                    _applicationDbContext.OrdenItem.AddRange(orden.OrdenItem);
                    orden.Cantidad = orden.OrdenItem.Sum(x => x.Cantidad);
                    orden.MesContableId = mesContable.MesContableId;
                    _applicationDbContext.Orden.Add(orden);                   
                    // The order, its lines and the balance changes saved earlier are committed
                    // together right after this save.
                    await _applicationDbContext.SaveChangesAsync();

                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }

            }
            return orden;
        }
        /// <summary>
        /// Returns at most 15 clients whose RazonSocial, NombreComercial or NumeroDocumento
        /// contains the query text as a substring; rows come back in whatever order the database
        /// gives, since no sort is applied.
        /// </summary>
        public async Task<IEnumerable<Cliente>> ListarProveedor(string query)
        {
            Expression<Func<Cliente, bool>> where = PredicateBuilder.True<Cliente>();
             where = where.And(x => x.RazonSocial.Contains(query)|| x.NombreComercial.Contains(query) || x.NumeroDocumento.Contains(query));
            return await _applicationDbContext.Cliente
                .Where(where)
                .Take(15)
                .ToListAsync();
        }
        /// <summary>
        /// Returns order lines, each with its order's movement and operation types, client,
        /// document, warehouse and state, limited to the 200 lines with the latest
        /// FechaModificacion.
        /// </summary>
        public async Task<IEnumerable<OrdenItem>> ListarFactura(Dictionary<string, Object> parameters)
        {
            Expression<Func<OrdenItem, bool>> filtro = PredicateBuilder.True<OrdenItem>();
            var entitys =  await _applicationDbContext.OrdenItem
                                                      .Include(x => x.Orden.TipoMovimiento)
                                                      .Include(x => x.Orden.Cliente)
                                                      .Include(x => x.Orden.DocumentoComercial)
                                                      .Include(x => x.Orden.TipoOperacion)
                                                      .Include(x => x.Orden.Almacen)
                                                      .Include(x => x.Orden.EstadoOperacion)
                                                      .Where(filtro)
                                                      .OrderByDescending(x => x.FechaModificacion)
                                                      .Take(200)
                                                      .ToListAsync();
            return entitys;
        }
        /// <summary>
        /// Loads one order for printing, with company, client addresses, payment form, document,
        /// staff, currency and every line with its product's unit of measure; returns null when the
        /// id does not exist.
        /// </summary>
        public Orden ReporteFactura(int ordenId)
        {
            // The Select inside Include is the EF6 form for loading a path through a collection:
            // all OrdenItem rows, each line's BienServicio and that product's UnidadMedida.
            var data = _applicationDbContext.Orden
                                         .Include(item => item.PeriodoEmpresa.Sucursal.Empresa)
                                         .Include(item => item.Cliente.Direccion)
                                         .Include(item => item.FormaPago)
                                         .Include(item => item.DocumentoComercial)
                                         .Include(item=> item.Personal)
                                         .Include(c => c.Moneda)
                                         .Include(x => x.OrdenItem.Select(a => a.BienServicio.UnidadMedida))
                                         .Where(item => item.OrdenId == ordenId)
                                         .FirstOrDefault();
            return data;
        }
    }
}
