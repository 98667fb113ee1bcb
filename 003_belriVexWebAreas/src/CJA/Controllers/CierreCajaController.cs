/*
 * Runs the cash-closing screen for the signed-in user's branch, reading only today's data. Bandeja
 * renders the view. Listar returns today's petty-cash records as a flat JSON array, and
 * ListarMovimiento returns today's movements in a grid envelope with per-currency income and
 * outflow totals. CerrarCaja then asks the service to mark the user's record closed. Both list
 * actions pass the date as a dd/MM/yyyy string built from server local time, the same text format
 * ListarBandeja receives, and they log failures through the shared static logger before
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Helpers;
using belriVex.Services;
using NLog;
using belriVex.Common;
using belriVex.Web.Models;

namespace belriVex.Web.Areas.CJA.Controllers
{
    public class CierreCajaController : AppController
    {
        /// <summary>
        /// A single static logger is shared by all instances. Only the list actions write to it,
        /// while CerrarCaja reports errors in JSON instead.
        /// </summary>
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        private readonly ICajaChicaService cajaChicaService;
        private readonly ICajaChicaMovimientoService cajaChicaMovimientoService;

        public CierreCajaController(ICajaChicaService cajaChicaService, Service.IUsuarioService usuarioService, ICajaChicaMovimientoService cajaChicaMovimientoService) : base(usuarioService)
        {
            this.cajaChicaService = cajaChicaService;
            this.cajaChicaMovimientoService = cajaChicaMovimientoService;
        }

        [AjaxRequest]
        public ActionResult Bandeja()
        {
            var model = new CajaChicaMovimientoDTO();

            return PartialView(model);
        }
        [HttpPost]
        public ActionResult Listar()
        {
            try
            {
                var parametros = new Dictionary<string, object>();
                // The filter is fixed to the server's current date. A record opened on an earlier
                // day does not appear here even if it was never closed.
                parametros.Add("fechaInicio", DateTime.Now.ToString("dd/MM/yyyy"));
                parametros.Add("personalId", GetPersonalId());
                parametros.Add("sucursalId", GetSucursalId());
                var listData = cajaChicaService.ListarCajaChica(parametros);

                // This returns a plain array of named properties, not the page/rows envelope, so
                // the client reads fields by these camelCase names. EstadoCaja is included so it
                // can show whether the record is open ("A") or closed ("C").
                var data = listData.AsEnumerable().Select(f => new
                {
                    cajaChicaId = f.CajaChicaId,
                    sucursalId = f.SucursalId,
                    estadoCaja = f.EstadoCaja,
                    sucursalDTONombre = f.SucursalDTO.Nombre,
                    fechaInicio = f.FechaInicio.ToString("dd/MM/yyyy"),
                    personalId = f.PersonalId,
                    personalDTONombre = f.PersonalDTO.Nombres + " " + f.PersonalDTO.Apellidos,
                    monedaDTONombre = f.MonedaDTO.Nombre,
                    montoSoles = f.MontoSoles,
                    montoDolares = f.MontoDolares
                });

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarMovimiento()
        {
            var parametros = new Dictionary<string, object>();
            try
            {
                parametros.Add("fechaInicio", DateTime.Now.ToString("dd/MM/yyyy"));
                parametros.Add("personalId", GetPersonalId());
                parametros.Add("sucursalId", GetSucursalId());
                var listData = cajaChicaMovimientoService.ListarCajaChicaMovimiento(parametros);

                // Row ids are the movement ids. For a movement without an order, the
                // null-conditional chain gives null document and client name, subtotal and tax
                // become 0, and the total column falls back to Monto. With an order, the total
                // column shows TotalPedido instead.
                var data = new
                {
                    page = 1,
                    total = 1,
                    records = listData.Count(),
                    rows = listData.AsEnumerable().Select(f => new
                    {
                        id = f.CajaChicaMovimientoId,
                        cell = new object[]
                        {
                            f.OrdenDTO?.ClienteDTO?.NumeroDocumento,
                            f.OrdenDTO?.ClienteDTO?.Denominacion,
                            f.TipoMovimientoDTO.Nombre,
                            f.FechaInicio.ToString("dd/MM/yyyy"),
                            f.MonedaDTO.Nombre,
                            f.Concepto,
                            f.OrdenDTO != null ? f.OrdenDTO?.SubTotal : 0,
                            f.OrdenDTO != null ? f.OrdenDTO?.TotalImpuesto : 0,
                            f.OrdenDTO == null ? f.Monto : f.OrdenDTO?.TotalPedido,
                        }
                    }),
                    userdata = listData.GroupBy(p => p.TipoMovimientoDTO.Codigo).Select(g => new
                    {
                        montoIngreso = g.Sum(x => (x.TipoMovimientoDTO.Codigo == "IG" && x.MonedaDTO.Codigo == "PEN")? x.Monto:0),
                        montoSalida = g.Sum(x => (x.TipoMovimientoDTO.Codigo == "SL" && x.MonedaDTO.Codigo == "PEN") ? x.Monto : 0),
                        montoIngresoDolar = g.Sum(x => (x.TipoMovimientoDTO.Codigo == "IG" && x.MonedaDTO.Codigo == "USD") ? x.Monto : 0),
                        montoSalidaDolar = g.Sum(x => (x.TipoMovimientoDTO.Codigo == "SL" && x.MonedaDTO.Codigo == "USD") ? x.Monto : 0),
                        montoNeto = g.Sum(x => (x.TipoMovimientoDTO.Codigo == "IG" && x.MonedaDTO.Codigo == "PEN") ? x.Monto : 0) - g.Sum(x => (x.TipoMovimientoDTO.Codigo == "SL" && x.MonedaDTO.Codigo == "PEN") ? x.Monto : 0),
                        montoNetoDolar = g.Sum(x => (x.TipoMovimientoDTO.Codigo == "IG" && x.MonedaDTO.Codigo == "USD") ? x.Monto : 0) - g.Sum(x => (x.TipoMovimientoDTO.Codigo == "SL" && x.MonedaDTO.Codigo == "USD") ? x.Monto : 0)
                    })
                };

                // During serialization userdata yields one summary object per movement type code,
                // and each sum counts only rows matching its own code and currency. For example,
                // with IG PEN 100 and SL PEN 30, the IG object has montoIngreso 100, montoSalida 0
                // and montoNeto 100, while the SL object has 0, 30 and -30. The client must
                // combine the objects to get the overall net.
                return Json(data);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult CerrarCaja(JsonHeader collection)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            
            try
            {
                // The model carries no CajaChicaId, only person, branch and target state "C", so
                // the service decides which record to close from those values.
                CajaChicaDTO model = new CajaChicaDTO();
                model.PersonalId = GetPersonalId();
                model.SucursalId = this.GetSucursalId();
                model.EstadoCaja = "C";
                cajaChicaService.CerrarCajaChica(model);

                jsonResult.message = "Caja cerrado existosamente";
            }
            catch (Exception exception)
            {
                // The exception text reaches the client in the JSON reply with success false, and
                // nothing is logged here.
                jsonResult.success = false;
                jsonResult.message = "Ha ocurrido un error";
                jsonResult.message = exception.Message;
            }

            return Json(jsonResult);
        }
    }
}
