/*
 * Stores remission guides (GuiaRemision) and their item lines through the EF context inherited
 * from RepositoryBase. Creating a guide can first deduct each line from the warehouse balance
 * rows, then sets the movement type, saves the header with its lines and queues an EnvioDocumento
 * record, all inside one database transaction. Updating copies selected header fields onto the
 * tracked row, then updates or inserts lines one at a time, committing only after every
 * SaveChanges has succeeded. Reads eager-load the related catalogs needed to show a guide or list
 * guides.
 */
using Z.EntityFramework.Plus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Data.Entity;
using belriVex.Common;
using belriVex.Repositories;
using System.Net.Mail;
using System.Data.Entity.Validation;

namespace belriVex.Repositories
{
    public class GuiaRemisionRepository : RepositoryBase<GuiaRemision>, IGuiaRemisionRepository
    {
        public GuiaRemisionRepository(ApplicationDbContext applicationContext)
           : base(applicationContext)
        {

        }

        /// <summary>
        /// Copies the editable header fields and line values from a detached guide onto the stored
        /// rows. Fields not assigned below, such as VehiculoId, AlmacenId or TipoMovimientoId, keep
        /// their stored values. Stored lines that are missing from guiaRemision.GuiaRemisionBien
        /// are neither changed nor deleted.
        /// </summary>
        public void ActualizarGuiaRemision(GuiaRemision guiaRemision)
        {
            // Every SaveChanges below runs inside this transaction, so the header and line writes
            // become visible together only at Commit.
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    // Loads the tracked header by id. If no row matches, the ForEach runs zero
                    // times and the method goes on to the lines without raising an error.
                    _applicationDbContext.GuiaRemision.Where(x => x.GuiaRemisionId == guiaRemision.GuiaRemisionId).ToList().ForEach(a =>
                    {
                        a.ConceptoTrasladoId = guiaRemision.ConceptoTrasladoId;
                        a.ModalidadTrasladoId = guiaRemision.ModalidadTrasladoId;
                        a.Correo = guiaRemision.Correo;
                        a.ClienteId = guiaRemision.ClienteId;
                        a.DistritoId = guiaRemision.DistritoId;
                        a.DistritoDestId = guiaRemision.DistritoDestId;
                        a.EmpresaId = guiaRemision.EmpresaId;
                        a.ConductorId = guiaRemision.ConductorId;
                        a.OrdenCompra = guiaRemision.OrdenCompra;
                        a.NroDocumento = guiaRemision.NroDocumento;
                        a.FechaEmision = guiaRemision.FechaEmision;
                        a.FechaPartida = guiaRemision.FechaPartida;
                        a.FechaEntrega = guiaRemision.FechaEntrega;
                        a.LugarPartida = guiaRemision.LugarPartida;
                        a.LugarLlegada = guiaRemision.LugarLlegada;
                        a.Observacion = guiaRemision.Observacion;
                    });

                    _applicationDbContext.SaveChanges();

                    guiaRemision.GuiaRemisionBien.ToList().ForEach(a =>
                    {
                        // A line counts as existing only when both its own id and the guide id
                        // match. Any other line falls through to the insert branch.
                        if (_applicationDbContext.GuiaRemisionBien.Where(x => x.GuiaRemisionBienId == a.GuiaRemisionBienId && x.GuiaRemisionId == guiaRemision.GuiaRemisionId).FirstOrDefault() != null)
                        {
                            // Runs the same filter again to get tracked entities. Only the unit,
                            // quantity, price, discount and total fields are copied.
                            _applicationDbContext.GuiaRemisionBien.Where(x => x.GuiaRemisionBienId == a.GuiaRemisionBienId && x.GuiaRemisionId == guiaRemision.GuiaRemisionId).ToList().ForEach(x =>
                            {
                                x.UnidadMedidaId = a.UnidadMedidaId;
                                x.Cantidad = a.Cantidad;
                                x.ValorUnitario = a.ValorUnitario;
                                x.PorcentajeDescuento = a.PorcentajeDescuento;
                                x.ValorDescuento = a.ValorDescuento;
                                x.ImporteDescuento = a.ImporteDescuento;
                                x.ImporteTotal = a.ImporteTotal; ;
                            });
                            _applicationDbContext.SaveChanges();
                        }
                        else
                        {
                            // A new line gets the parent id before Add so that the insert belongs
                            // to this guide. Each insert is saved at once, so there is one round
                            // trip per line.
                            a.GuiaRemisionId = guiaRemision.GuiaRemisionId;
                            _applicationDbContext.GuiaRemisionBien.Add(a);
                            _applicationDbContext.SaveChanges();
                        }
                    });


                    dbTransaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    // Only validation failures are rolled back here and rewrapped with the text
                    // from GetEntityValidationErrorMessage. Any other exception leaves the using
                    // block without reaching Commit.
                    dbTransaction.Rollback();
                    throw new Exception(base.GetEntityValidationErrorMessage(ex));
                }
            }
        }

        /// <summary>
        /// Returns one guide with its display graph loaded: the issuing company through period and
        /// branch, both districts up to country, the customer with identity document and address,
        /// and the order with its tax. First throws when no guide has the id, so this never returns
        /// null.
        /// </summary>
        public GuiaRemision GetGuiaRemision(int guiaRemisionId)
        {
            var res = _applicationDbContext.GuiaRemision
                .Include(x => x.ConceptoTraslado)
                .Include(x => x.PeriodoEmpresa.Sucursal.Empresa.DocumentoIdentidad)
            .Include(x => x.PeriodoEmpresa.Sucursal.Empresa.Distrito.Provincia.Departamento.Pais)
            .Include(x => x.Empresa)
            .Include(x => x.Vehiculo)
            .Include(x => x.Conductor)
            .Include(x => x.ModalidadTraslado)
            .Include(x => x.Distrito.Provincia.Departamento.Pais)
            .Include(x => x.DistritoDest.Provincia.Departamento.Pais)
            .Include(x => x.Cliente.DocumentoIdentidad)
            .Include(x => x.Cliente.Distrito.Provincia.Departamento.Pais)
            .Include(x => x.Orden.Impuesto).Where(x => x.GuiaRemisionId == guiaRemisionId).First();

            return res;
        }

        /// <summary>
        /// Creates a guide with its lines. When AfectoStock is set, each line is first subtracted
        /// from the MovimientoAlmacenSaldo rows for the same product, warehouse and company period.
        /// If system parameter 0004 is S, a missing balance row or a balance below the line
        /// quantity aborts the insert. Otherwise, products without a balance row are skipped and
        /// the deduction is applied without a check.
        /// </summary>
        public async Task<GuiaRemision> IsertarGuiaRemision(GuiaRemision guiaRemision)
        {

            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Holds one entry per line with duplicates kept, so a product that appears on
                    // two lines is processed twice.
                    var lista = guiaRemision.GuiaRemisionBien.Select(x => x.BienServicioId).ToList();
                    // Holds the lines already deducted. Add returns false for a line already in
                    // the set, which stops that line from being applied twice.
                    var aplicados = new HashSet<GuiaRemisionBien>();

                    
 // Single throws if no row or more than one row has this code. A ValorCadena of S turns on the
 // stock checks below.
 var param = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0004");
                    if (guiaRemision.AfectoStock)
                    {
                        foreach (var item in lista)
                        {



                            var saldo = _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item
&& x.AlmacenId == guiaRemision.AlmacenId
&& x.PeriodoEmpresaId == guiaRemision.PeriodoEmpresaId).FirstOrDefault();
                            // In strict mode, a product with no balance row for this warehouse and
                            // period throws ExceptionHandlers. The catch below does not handle
                            // that type, so the exception leaves the transaction uncommitted.
                            if (param.ValorCadena == "S" && saldo == null)
                            {
                                throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + saldo?.BienServicio?.Descripcion);
                            }

                            if (saldo != null)
                            {
                                // Only the first line for this product not yet applied is used,
                                // because of the break. If the list repeats a product, each outer
                                // iteration takes the next line with that product, so every line
                                // is deducted exactly once.
                                foreach (var z in guiaRemision.GuiaRemisionBien)
                                {

                                    if (z.BienServicioId.Equals(saldo.BienServicioId) && aplicados.Add(z))
                                    {
                                        if (param.ValorCadena == "S")
                                        {
                                            // Reads the current balance from the context, so the
                                            // check sees any deduction already made for an earlier
                                            // line of the same product.
                                            if (_applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item
                            && x.AlmacenId == guiaRemision.AlmacenId
                            && x.PeriodoEmpresaId == guiaRemision.PeriodoEmpresaId).FirstOrDefault().CantidadSaldo < z.Cantidad)
                                            {
                                                throw new ExceptionHandlers("El producto ingresado no tiene stock suficiente " + z.BienServicio.Descripcion);
                                            }
                                        }

                                        // Example: a balance of 10 units worth 25.00 and a line of
                                        // 4 at 2.50 give CantidadSalida +4, CantidadSaldo 6,
                                        // ValorSalida +10.00 and MontoSaldo 15.00. Every matching
                                        // balance row gets the same change.
                                        _applicationDbContext.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == item
                                   && x.AlmacenId == guiaRemision.AlmacenId
                                   && x.PeriodoEmpresaId == guiaRemision.PeriodoEmpresaId).ToList().ForEach(x =>
                                   {
                                       x.CantidadSalida += z.Cantidad;
                                       x.CantidadSaldo = x.CantidadSaldo - z.Cantidad;
                                       x.ValorSalida += z.Cantidad * z.ValorUnitario;
                                       x.MontoSaldo = x.MontoSaldo - z.Cantidad * z.ValorUnitario;
                                   });
                                        _applicationDbContext.SaveChanges();
                                        break;
                                    }
                                }

                            }

                        }

                    }



                    // First throws if no movement type has code SL. The guide is stored with that
                    // movement type.
                    var tipoMovimiento = _applicationDbContext.TipoMovimiento.First(x => x.Codigo == "SL");

                    // Setear el tipo movimiento
                    guiaRemision.TipoMovimientoId = tipoMovimiento.TipoMovimientoId;
                    guiaRemision.GuiaRemisionBien = guiaRemision.GuiaRemisionBien;

                    // Adding the header also inserts the lines held in its GuiaRemisionBien
                    // collection. After the save, GuiaRemisionId holds the stored key that the
                    // send record below uses.
                    _applicationDbContext.GuiaRemision.Add(guiaRemision);
                    await _applicationDbContext.SaveChangesAsync();



                    // Queues the guide for sending with state P, an empty request id and no send
                    // date. InsertarEnvioDocumento saves this record through the same context, so
                    // it is committed together with the guide or not at all.
                    var envioDocumento = new EnvioDocumento
                    {
                        Codigo = guiaRemision.Codigo,
                        GuiaRemisionId = guiaRemision.GuiaRemisionId,
                        AlmacenId = guiaRemision.AlmacenId,
                        DocumentoComercialId = guiaRemision.DocumentoComercialId,
                        RequestId = string.Empty,
                        FechaEmision = guiaRemision.FechaEmision,
                        FechaEnvio = null,
                        EstadoEnvio = "P"
                    };


                    await InsertarEnvioDocumento(envioDocumento);




                    dbTransaction.Commit();
                    return guiaRemision;
                }
                catch (DbEntityValidationException ex)
                {
                    // As in ActualizarGuiaRemision, only validation errors are caught and rolled
                    // back here. The stock exceptions above propagate unchanged.
                    dbTransaction.Rollback();
                    throw new Exception(base.GetEntityValidationErrorMessage(ex));
                }
            }
        }

        /// <summary>
        /// Stamps FechaCreacion with local server time, saves at once and returns the same
        /// instance. When called on its own, outside IsertarGuiaRemision, it runs without an
        /// explicit transaction.
        /// </summary>
        public async Task<EnvioDocumento> InsertarEnvioDocumento(EnvioDocumento envioDocumento)
        {
            envioDocumento.FechaCreacion = DateTime.Now;
            _applicationDbContext.EnvioDocumento.Add(envioDocumento);
            await _applicationDbContext.SaveChangesAsync();
            return envioDocumento;
        }

        /// <summary>
        /// Both filters are optional and are combined with AND. codigo matches any guide whose code
        /// contains the text. almacenId must match exactly, and Convert.ToInt32 throws if the value
        /// is not numeric. With an empty dictionary every guide is returned, newest FechaCreacion
        /// first.
        /// </summary>
        public IEnumerable<GuiaRemision> ListarGuiaRemision(Dictionary<string, object> parameters)
        {
            Expression<Func<GuiaRemision, bool>> criteria = PredicateBuilder.True<GuiaRemision>();

            if (parameters.ContainsKey("codigo"))
            {
                var Codigo = parameters["codigo"].ToString();
                criteria = PredicateBuilder.And(criteria, x => x.Codigo.Contains(Codigo));
            }
            if (parameters.ContainsKey("almacenId"))
            {
                var almacenId = Convert.ToInt32(parameters["almacenId"]);
                criteria = PredicateBuilder.And(criteria, x => x.AlmacenId == almacenId);
            }

            return _applicationDbContext.GuiaRemision.Include(x => x.ConceptoTraslado)
                .Include(x => x.ModalidadTraslado)
            .Include(x => x.Empresa).Include(x => x.Cliente).Include(x=> x.EnvioDocumento).Where(criteria).OrderByDescending(x => x.FechaCreacion).ToList();

        }
        /// <summary>
        /// Sets only OrdenId and NroDocumento on the stored guide and leaves every other field as
        /// stored. Any exception rolls the transaction back and is thrown again.
        /// </summary>
        public void ActualizarFacturaGuia(GuiaRemision guiaRemision)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    _applicationDbContext.GuiaRemision.Where(x => x.GuiaRemisionId == guiaRemision.GuiaRemisionId).ToList().ForEach(a =>
                    {
                        a.OrdenId = guiaRemision.OrdenId;
                        a.NroDocumento = guiaRemision.NroDocumento;
                        
                    });

                    _applicationDbContext.SaveChanges();                    

                    dbTransaction.Commit();
                }
                catch (Exception ex)
                {
                    dbTransaction.Rollback();
                    throw ex;
                }
            }
        }
    }
}
