/*
 * Persists VentaSaldo records through the ApplicationDbContext held by RepositoryBase and ties
 * each new record to the client's point balance and a pending send record. CreateVentaSaldo and
 * UpdateVentaSaldo each open a database transaction, save and commit; they roll back and rethrow
 * explicitly only when entity validation fails. EnvioDocumento and InsertarSaldoPuntaje save
 * immediately with no transaction of their own, so the call from CreateVentaSaldo joins the
 * transaction already open there. ListarVentaSaldo and GetVentaSaldo build an AND-combined
 * predicate from optional dictionary keys and eager-load DocumentoComercial, Moneda and Proveedor.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using Z.EntityFramework.Plus;

namespace belriVex.Repositories
{
    public class VentaSaldoRepository : RepositoryBase<VentaSaldo>, IVentaSaldoRepository
    {
        public VentaSaldoRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {
        }

        public VentaSaldo CreateVentaSaldo(VentaSaldo ventaSaldo)
        {
            // Every SaveChanges below runs inside this transaction, so the sale, the balance
            // change and the send record commit together. Exceptions other than
            // DbEntityValidationException leave the block without Commit, and disposing the
            // transaction then rolls it back.
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.VentaSaldo.Add(ventaSaldo);
                    // Saving first lets a store-generated VentaSaldoId be filled in before the
                    // send record copies it.
                    _applicationDbContext.SaveChanges();

                    _applicationDbContext.Cliente.Where(x => x.ClienteId == ventaSaldo.ClienteId)
                        .ToList()
                        .ForEach(b =>
                        {
                            // Adds the sale's SubTotal to the client's point balance; for example,
                            // a SaldoPuntos of 120 plus a SubTotal of 35.5 becomes 155.5. A
                            // ClienteId that matches no client changes nothing.
                            b.SaldoPuntos += ventaSaldo.SubTotal;
                            // A client with no password hash receives the 16 bytes of a fresh
                            // random Guid.
                            if (b.PasswordHash == null)
                            {
                                Guid miGuid = Guid.NewGuid();
                                b.PasswordHash = miGuid.ToByteArray();
                            }

                        });

                    _applicationDbContext.SaveChanges();

                    EnvioDocumento envioDocumento = new EnvioDocumento
                    {
                        Codigo = ventaSaldo.Codigo,
                        OrdenId = null,
                        VentaSaldoId = ventaSaldo.VentaSaldoId,
                        FechaEmision = ventaSaldo.FechaEmision,
                        FechaEnvio = null,
                        EstadoEnvio = "P"
                    };
                    EnvioDocumento(envioDocumento);
                    context.Commit();
                    return ventaSaldo;
                }
                catch (DbEntityValidationException e)
                {
                    context.Rollback();
                    // Rethrows as a plain Exception that carries the formatted validation messages
                    // instead of the original exception type.
                    throw new Exception(GetEntityValidationErrorMessage(e));
                }
            }
        }

        public void EnvioDocumento(EnvioDocumento envioDocumento)
        {
            // Stamps the local server time and overwrites any FechaCreacion the caller set.
            envioDocumento.FechaCreacion = DateTime.Now;
            _applicationDbContext.EnvioDocumento.Add(envioDocumento);
            _applicationDbContext.SaveChanges();
        }

        public void InsertarSaldoPuntaje(SaldoPuntaje saldoPuntaje)
        {
            // Saves immediately, and runs inside a transaction only when one is already open on
            // the shared context.
            _applicationDbContext.SaldoPuntaje.Add(saldoPuntaje);
            _applicationDbContext.SaveChanges();
        }

        public VentaSaldo UpdateVentaSaldo(VentaSaldo ventaSaldo)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Only the seven fields below are copied onto the tracked row, and every other
                    // column keeps its stored value. If no row has this VentaSaldoId, nothing
                    // changes and the argument is still returned as given.
                    _applicationDbContext.VentaSaldo.Where(x => x.VentaSaldoId == ventaSaldo.VentaSaldoId)
                        .ToList()
                        .ForEach(a =>
                        {
                            a.DocumentoComercialId = ventaSaldo.DocumentoComercialId;
                            a.DireccionId = ventaSaldo.DireccionId;
                            a.Descripcion = ventaSaldo.Descripcion;
                            a.Observacion = ventaSaldo.Observacion;
                            a.SubTotal = ventaSaldo.SubTotal;
                            a.TotalImpuesto = ventaSaldo.TotalImpuesto;
                            a.TotalPedido = ventaSaldo.TotalPedido;
                        });
                    _applicationDbContext.SaveChanges();
                    context.Commit();
                    return ventaSaldo;
                }
                catch (DbEntityValidationException e)
                {
                    context.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(e));
                }

            }
        }

        public IEnumerable<VentaSaldo> ListarVentaSaldo(Dictionary<string, object> parameters)
        {
            // Starting from an always-true predicate lets each key that is present narrow the
            // result with AND, so an empty dictionary returns every VentaSaldo.
            var predicate = PredicateBuilder.True<VentaSaldo>();
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.Codigo.Contains(codigo));
            }

            // With both dates, the range includes whole emission days because the column is
            // truncated to midnight before comparing. A fechaFinal given without fechaInicio is
            // ignored.
            if (parameters.ContainsKey("fechaInicio") && parameters.ContainsKey("fechaFinal"))
            {
                var fechaInicio = Convert.ToDateTime(parameters["fechaInicio"]);
                var fechFinal = Convert.ToDateTime(parameters["fechaFinal"]);
                predicate = predicate.And(x =>
                    DbFunctions.TruncateTime(x.FechaEmision) >= fechaInicio &&
                    DbFunctions.TruncateTime(x.FechaEmision) <= fechFinal);
            }
            else if (parameters.ContainsKey("fechaInicio"))
            {
                // When only fechaInicio is given, it matches a single emission day, which requires
                // the supplied value to have no time of day.
                var fechaEmision = Convert.ToDateTime(parameters["fechaInicio"]);
                predicate = predicate.And(x => DbFunctions.TruncateTime(x.FechaEmision) == fechaEmision);
            }

            // The key is spelled fechaVecimien and matches FechaVecimiento on that exact day.
            if (parameters.ContainsKey("fechaVecimien"))
            {
                var fechaVecimien = Convert.ToDateTime(parameters["fechaVecimien"]);
                predicate = predicate.And(x => DbFunctions.TruncateTime(x.FechaVecimiento) == fechaVecimien);
            }

            if (parameters.ContainsKey("razonSocial"))
            {
                var razonSocial = Convert.ToString(parameters["razonSocial"]);
                predicate = predicate.And(x => x.Proveedor.RazonSocial.Contains(razonSocial));
            }

            // Returns the newest FechaCreacion first, fully materialized.
            return _applicationDbContext.VentaSaldo
                .Include(x => x.DocumentoComercial)
                .Include(x => x.Moneda)
                .Include(x => x.Proveedor)
                .Where(predicate)
                .OrderByDescending(x => x.FechaCreacion)
                .ToList();
        }

        public VentaSaldo GetVentaSaldo(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<VentaSaldo>();
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                // codigo is a substring match here too, so several rows can qualify and
                // FirstOrDefault takes one of them.
                predicate = predicate.And(x => x.Codigo.Contains(codigo));
            }

            if (parameters.ContainsKey("ventaSaldoId"))
            {
                var ventaSaldoId = Convert.ToInt32(parameters["ventaSaldoId"]);
                predicate = predicate.And(x => x.VentaSaldoId == ventaSaldoId);
            }

            // Returns null when nothing matches. With no keys, it takes whichever row the database
            // returns first, since no ordering is applied.
            return _applicationDbContext.VentaSaldo
                .Include(x => x.DocumentoComercial)
                .Include(x => x.Moneda)
                .Include(x => x.Proveedor)
                .Where(predicate)
                .FirstOrDefault();
        }

    }
}
