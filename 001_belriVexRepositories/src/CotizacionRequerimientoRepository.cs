/*
 * Reads and writes quotes (CotizacionRequerimiento) and their lines (CotizacionRequerimientoBien)
 * through the _applicationDbContext shared from RepositoryBase. Searches build an expression
 * predicate by AND-ing one condition for each recognized key in a parameter dictionary, so a key
 * that is absent adds no filter. They then eager-load the related entities each caller needs.
 * Insert and update each run inside one database transaction; on an entity validation failure they
 * roll back and rethrow a plain Exception carrying the text from GetEntityValidationErrorMessage.
 * Both set the header Cantidad to the sum of the line quantities.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class CotizacionRequerimientoRepository : RepositoryBase<CotizacionRequerimiento>, ICotizacionRequerimientoRepository
    {

        #region Constructor
        public CotizacionRequerimientoRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {
        }
        #endregion

        #region Include

        /// <summary>
        /// Returns an empty array, so ExecuteSearch in SearchFor eager-loads no related entity.
        /// </summary>
        public override string[] IncludeEntity()
        {
            string[] incluyeEntidad =
            {

            };
            return incluyeEntidad;
        }

        #endregion
        #region Otros Métodos
        /// <summary>
        /// Only the "cotizacionRequerimientoId" key is read and any other key is ignored. Its value
        /// goes through Convert.ToInt32, so a non-numeric string throws FormatException and a null
        /// value becomes 0.
        /// </summary>
        public override System.Linq.Expressions.Expression<Func<CotizacionRequerimiento, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<CotizacionRequerimiento>();
            if (parameterList.ContainsKey("cotizacionRequerimientoId"))
            {
                var cotizacionRequerimientoId = Convert.ToInt32(parameterList["cotizacionRequerimientoId"]);
                predicate = PredicateBuilder.And<CotizacionRequerimiento>(predicate, x => x.CotizacionRequerimientoId == cotizacionRequerimientoId);
            }
            return predicate;
        }
        public override List<CotizacionRequerimiento> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            var predicate = BuildWhere(parameterList);
            return ExecuteSearch(this.IncludeEntity(), predicate, orderBy);
        }
        #endregion

        /// <summary>
        /// "codigo" and "razonSocial" match by substring, on Codigo and on the client's
        /// RazonSocial. "cotizacionRequerimientoId", "almacenId" and "periodoEmpresaId" match
        /// exactly after Convert.ToInt32. For example, {"codigo": "A1", "almacenId": 3} selects
        /// quotes whose Codigo contains "A1" and whose AlmacenId is 3.
        /// </summary>
        public IEnumerable<CotizacionRequerimiento> ListarCotizacion(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<CotizacionRequerimiento>();
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                predicate = PredicateBuilder.And<CotizacionRequerimiento>(predicate, x => x.Codigo.Contains(codigo));
            }
            if (parameters.ContainsKey("razonSocial"))
            {
                var razonSocial = Convert.ToString(parameters["razonSocial"]);
                predicate = PredicateBuilder.And<CotizacionRequerimiento>(predicate, x => x.Cliente.RazonSocial.Contains(razonSocial));
            }
            if (parameters.ContainsKey("cotizacionRequerimientoId"))
            {
                var cotizacionRequerimientoId = Convert.ToInt32(parameters["cotizacionRequerimientoId"]);
                predicate = PredicateBuilder.And<CotizacionRequerimiento>(predicate, x => x.CotizacionRequerimientoId == cotizacionRequerimientoId);
            }
            if (parameters.ContainsKey("almacenId"))
            {
                var Id = Convert.ToInt32(parameters["almacenId"]);
                predicate = PredicateBuilder.And<CotizacionRequerimiento>(predicate, x => x.AlmacenId == Id);
            }
            if (parameters.ContainsKey("periodoEmpresaId"))
            {
                var Id = Convert.ToInt32(parameters["periodoEmpresaId"]);
                predicate = PredicateBuilder.And<CotizacionRequerimiento>(predicate, x => x.PeriodoEmpresaId == Id);
            }
            // Client, payment form and currency are loaded eagerly, and results come newest first
            // by FechaCreacion. ToList makes the query run here rather than when the caller
            // enumerates.
            var cotizacion = _applicationDbContext.CotizacionRequerimiento.Include(x => x.Cliente).Include(x => x.FormaPago).Include(x => x.Moneda)
                    .Where(predicate).OrderByDescending(x => x.FechaCreacion).ToList();
            return cotizacion;

        }

        /// <summary>
        /// Loads the client, payment form and tax with the quote. First throws
        /// InvalidOperationException when no quote has this id.
        /// </summary>
        public CotizacionRequerimiento CotizacionGetById(int id)
        {
            return _applicationDbContext.CotizacionRequerimiento
                            .Include(x => x.Cliente)
                            .Include(x => x.FormaPago)
                            .Include(x => x.Impuesto)
                            .Where(x => x.CotizacionRequerimientoId == id).First();
        }

        /// <summary>
        /// Before saving, the header Cantidad is set to the sum of the line quantities: lines with
        /// 2 and 3 units give 5, and no lines give 0. Lines and header are added to the context and
        /// written by one SaveChangesAsync inside the transaction; then it commits and returns the
        /// same instance. Only DbEntityValidationException is caught and converted, and other
        /// exceptions propagate as they are.
        /// </summary>
        public async Task<CotizacionRequerimiento> InsertarCotizacion(CotizacionRequerimiento cotizacionRequerimiento)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    cotizacionRequerimiento.Cantidad = cotizacionRequerimiento.CotizacionRequerimientoBien.Sum(x => x.Cantidad);
                    _applicationDbContext.CotizacionRequerimientoBien.AddRange(cotizacionRequerimiento.CotizacionRequerimientoBien);
                    _applicationDbContext.CotizacionRequerimiento.Add(cotizacionRequerimiento);
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                    return cotizacionRequerimiento;
                }
                catch (DbEntityValidationException exp)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(exp));
                }
            }
        }

        /// <summary>
        /// Updates a quote and its lines in one transaction, saving after each stage. The stored
        /// header is overwritten field by field; FechaCreacion and PeriodoEmpresaId are not copied
        /// from the input, and Cantidad is set at the end. Each incoming line is matched by
        /// CotizacionRequerimientoBienId: a stored match is overwritten, otherwise the line is
        /// linked to this quote and inserted. Stored lines that are missing from the input are left
        /// as they are.
        /// </summary>
        public async Task<CotizacionRequerimiento> ActualizarCotizacion(CotizacionRequerimiento cotizacionRequerimiento)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Changing the loaded row's tracked properties lets the following
                    // SaveChangesAsync issue the update. If no row has this id, nothing changes
                    // and the method still goes on to the lines.
                    _applicationDbContext.CotizacionRequerimiento.Where(x => x.CotizacionRequerimientoId == cotizacionRequerimiento.CotizacionRequerimientoId).ToList().ForEach(x =>
                    {
                        x.Codigo = cotizacionRequerimiento.Codigo;
                        x.AlmacenId = cotizacionRequerimiento.AlmacenId;
                        x.TipoPrecioId = cotizacionRequerimiento.TipoPrecioId;
                        x.FechaEmision = cotizacionRequerimiento.FechaEmision;
                        x.FechaEntrega = cotizacionRequerimiento.FechaEntrega;
                        x.FormaPagoId = cotizacionRequerimiento.FormaPagoId;
                        x.ClienteId = cotizacionRequerimiento.ClienteId;
                        x.MonedaId = cotizacionRequerimiento.MonedaId;
                        x.ImpuestoId = cotizacionRequerimiento.ImpuestoId;
                        x.Contacto = cotizacionRequerimiento.Contacto;
                        x.Correo = cotizacionRequerimiento.Correo;
                        x.Telefono = cotizacionRequerimiento.Telefono;
                        x.Observacion = cotizacionRequerimiento.Observacion;
                        x.Descuento = cotizacionRequerimiento.Descuento;
                        x.SubTotal = cotizacionRequerimiento.SubTotal;
                        x.TotalExonerado = cotizacionRequerimiento.TotalExonerado;
                        x.TotalImpuesto = cotizacionRequerimiento.TotalImpuesto;
                        x.TotalInafecto = cotizacionRequerimiento.TotalInafecto;
                        x.MontoTotal = cotizacionRequerimiento.MontoTotal;
                    });
                    await _applicationDbContext.SaveChangesAsync();
                    foreach (CotizacionRequerimientoBien item in cotizacionRequerimiento.CotizacionRequerimientoBien)
                    {
                        // A line whose id matches no stored row, such as one not yet saved, goes
                        // to the insert branch.
                        var modelo = _applicationDbContext.CotizacionRequerimientoBien.Where(a => a.CotizacionRequerimientoBienId == item.CotizacionRequerimientoBienId).FirstOrDefault();
                        if (modelo != null)
                        {
                            _applicationDbContext.CotizacionRequerimientoBien.Where(x => x.CotizacionRequerimientoBienId == modelo.CotizacionRequerimientoBienId).ToList().ForEach(c =>
                            {
                                c.CotizacionRequerimientoBienId = item.CotizacionRequerimientoBienId;
                                c.CotizacionRequerimientoId = item.CotizacionRequerimientoId;
                                c.Descripcion = item.Descripcion;
                                c.BienServicioId = item.BienServicioId;
                                c.UnidadMedidaId = item.UnidadMedidaId;
                                c.TipoImpuestoId = item.TipoImpuestoId;
                                c.MarcaId = item.MarcaId;
                                c.Cantidad = item.Cantidad;
                                c.ValorUnitario = item.ValorUnitario;
                                c.PorcentajeDescuento = item.PorcentajeDescuento;
                                c.ValorDescuento = item.ValorDescuento;
                                c.ImporteDescuento = item.ImporteDescuento;
                                c.ImporteTotal = item.ImporteTotal;
                            });

                            _applicationDbContext.SaveChanges();
                        }
                        else
                        {
                            // New lines are tied to the quote being updated, whatever quote id
                            // they arrived with.
                            item.CotizacionRequerimientoId = cotizacionRequerimiento.CotizacionRequerimientoId;
                            _applicationDbContext.CotizacionRequerimientoBien.Add(item);
                            _applicationDbContext.SaveChanges();
                        }
                    }
                    // The header quantity is the sum of the quantities of all stored lines of this quote.
                    _applicationDbContext.CotizacionRequerimiento.Where(x => x.CotizacionRequerimientoId == cotizacionRequerimiento.CotizacionRequerimientoId).ToList().ForEach(x =>
                    {
                        // The sum runs over the rows in the database, so stored lines absent from
                        // the input still count: stored quantities 4 and 6 give 10. The total is
                        // copied onto the returned object so the caller sees the recalculated
                        // value.
                        x.Cantidad = _applicationDbContext.CotizacionRequerimientoBien.Where(b => b.CotizacionRequerimientoId == x.CotizacionRequerimientoId).ToList().Sum(b => b.Cantidad);
                        cotizacionRequerimiento.Cantidad = x.Cantidad;
                    });
                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();
                    return cotizacionRequerimiento;
                }
                catch (DbEntityValidationException exp)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(exp));
                }
            }
        }

        /// <summary>
        /// Looks a quote up by exact Codigo rather than by id, loading the client and payment form.
        /// First throws InvalidOperationException when no quote has that code.
        /// </summary>
        public CotizacionRequerimiento CotizacionRequerimiento(string codigo)
        {
            return _applicationDbContext.CotizacionRequerimiento
                            .Include(x => x.Cliente)
                            .Include(x => x.FormaPago)
                            .Where(x => x.Codigo == codigo).First();
        }

        /// <summary>
        /// Returns the lines of one quote for a report. Each line comes with its good or service,
        /// including unit, brand, images and warehouse entries. It also comes with its quote,
        /// including client, payment form, currency, and the period's branch and company. An
        /// unknown id gives an empty list, not an exception.
        /// </summary>
        public IEnumerable<CotizacionRequerimientoBien> ReporteCotizacion(int cotizacionId)
        {
            var requerimiento = _applicationDbContext.CotizacionRequerimientoBien
                                            .Include(x => x.BienServicio.UnidadMedida)
                                            .Include(x => x.BienServicio.Marca)
                                            .Include(x => x.BienServicio.BienImagen)
                                            .Include(x => x.BienServicio.BienAlmacen)
                                            .Include(x => x.CotizacionRequerimiento.Cliente)
                                            .Include(x => x.CotizacionRequerimiento.FormaPago)
                                            .Include(x => x.CotizacionRequerimiento.Moneda)
                                            .Include(x => x.CotizacionRequerimiento.PeriodoEmpresa.Sucursal.Empresa)
                                            .Where(x => x.CotizacionRequerimientoId == cotizacionId).ToList();
            return requerimiento;
        }

    }
}
