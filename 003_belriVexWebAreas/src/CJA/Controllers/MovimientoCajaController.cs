/*
 * Records and lists petty-cash movements for the signed-in user. It builds on AppController, which
 * receives IUsuarioService and supplies the user's personal, branch, company and warehouse ids and
 * role checks. Bandeja opens the tray with today's date, and ListarBandeja returns the user's
 * movements in a date range, splitting each amount into income or outflow by movement-type code.
 * Create prepares and saves a movement, and ExportMovcaja returns a range as an .xlsx file. Users
 * who are not both SysMaster and administrator are held to their own personal id.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using belriVex.Service;
using NLog;

namespace belriVex.Web.Areas.CJA.Controllers
{
    public class MovimientoCajaController : AppController
    {
        private readonly ICajaChicaMovimientoService cajaChicaMovimientoService;
        private readonly ICajaChicaService cajaChicaService;
        private readonly ITipoMovimientoService tipoMovimientoService;
        private readonly IMonedaService monedaService;
        private readonly IPersonalService personalService;

        /// <summary>
        /// usuarioService is not kept here; it goes only to the base constructor.
        /// </summary>
        public MovimientoCajaController(ICajaChicaMovimientoService cajaChicaMovimientoService,
                                         ICajaChicaService cajaChicaService,
                                         ITipoMovimientoService tipoMovimientoService,
                                         IMonedaService monedaService,
                                         IPersonalService personalService,
                                        IUsuarioService usuarioService) : base(usuarioService)
        {
            this.cajaChicaMovimientoService = cajaChicaMovimientoService;
            this.cajaChicaService = cajaChicaService;
            this.tipoMovimientoService = tipoMovimientoService;
            this.monedaService = monedaService;
            this.personalService = personalService;
        }

        [HttpGet]
        public ActionResult Bandeja()
        {
            CajaChicaMovimientoDTO cajaChica = new CajaChicaMovimientoDTO();
            // Pre-fills the tray's start date with the current server time.
            cajaChica.FechaInicio = DateTime.Now;

            return PartialView(cajaChica);
        }

        [HttpPost]
        public ActionResult ListarBandeja(string fechaInicio, string fechaFinal)
        {
            var dictParam = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(fechaInicio)) { dictParam.Add("fechaInicio", fechaInicio); }
                if (!string.IsNullOrEmpty(fechaFinal)) { dictParam.Add("fechaFinal", fechaFinal); }

                // The list is always scoped to the signed-in user's personal id and branch,
                // whatever dates are sent.
                dictParam.Add("personalId", GetPersonalId());
                dictParam.Add("sucursalId", GetSucursalId());
                var cajasChica = cajaChicaMovimientoService.ListarCajaChicaMovimiento(dictParam);

                // Rows are numbered from 1 in enumeration order. Monto goes to ingresos when the
                // type code is "IG" and to salidas when it is "SL". For example, 50 with "IG"
                // gives ingresos 50 and salidas 0, and any other code shows 0 in both.
                var index = 1;

                // clienteId carries the movement id. The client name comes through the order's
                // client and is null when the movement has no order or the order has no client.
                // Dates are formatted as dd/MM/yyyy.
                var resultado = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    aaData = cajasChica.Count(),
                    aaInformation = cajasChica.AsEnumerable()
                    .Select(f => new object[] { index++,
                            new
                            {
                                clienteId = f.CajaChicaMovimientoId,
                                cliente = f.OrdenDTO?.ClienteDTO?.NombreCompleto,
                                tipoMovimiento = f.TipoMovimientoDTO.Nombre,
                                fechaInicio = f.FechaInicio.ToString("dd/MM/yyyy"),
                                moneda = f.MonedaDTO.Simbolo,
                                concepto = f.Concepto,
                                ingresos = f.TipoMovimientoDTO.Codigo == "IG" ? f.Monto : 0,
                                salidas = f.TipoMovimientoDTO.Codigo == "SL" ? f.Monto: 0,


                            }
                    })
                };

                // Sent without AllowGet, which matches the POST-only attribute on this action.
                return Json(resultado);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        [HttpGet]
        public async Task<ActionResult> Create()
        {
            // One dictionary serves all three lookups. It is still empty for movement types and
            // currencies, and personalId is added only afterwards, so only the staff list is
            // filtered. Adding that key earlier would filter the other two lists as well.
            var dictParam = new Dictionary<string, object>();
            var movimientoCaja = new CajaChicaMovimientoDTO();
            movimientoCaja.FechaInicio = DateTime.Now;
            movimientoCaja.PersonalId = GetPersonalId();

            var lstTipoMovimiento = tipoMovimientoService.SearchFor(dictParam, String.Empty).ToList();
            ViewBag.LstTipoMovimiento = lstTipoMovimiento.ToSelectListItem(x => x.TipoMovimientoId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);

            var lstMoneda = monedaService.SearchFor(dictParam, String.Empty).ToList();
            ViewBag.LstMoneda = lstMoneda.ToSelectListItem(x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);

            // True unless the user is both SysMaster and administrator; only that combination sees
            // every staff member in the list.
            if (!SysMaster() || !EsAdministrador())
            {
                dictParam.Add("personalId", movimientoCaja.PersonalId);
            }

            var lstPersonal = await personalService.ListarPersonals(dictParam);
            ViewBag.LstPersonal = lstPersonal.ToSelectListItem(x => x.PersonalId.ToString(), x => x.Nombres + " " + x.Apellidos, SelectListFirstElementType.Select);

            return PartialView(movimientoCaja);
        }

        [HttpPost]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            // Fields are read with the dictionary indexer, so a missing key throws. That exception
            // lands in the catch below and comes back as a failed JSON message instead of an error
            // response.
            Dictionary<string, string> coleccion = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage oJson = new JsonResultMessage();
            CajaChicaMovimientoDTO oCajaChicaMovimientoDTO = new CajaChicaMovimientoDTO();

            try
            {
                if (collection.EditAction == "2")
                {
                    oCajaChicaMovimientoDTO.CajaChicaMovimientoId = Convert.ToInt32(coleccion["CajaChicaMovimientoId"]);
                }

                // The posted PersonalId is read first and must parse. It is then replaced by the
                // user's own id unless the user is both SysMaster and administrator.
                oCajaChicaMovimientoDTO.PersonalId = Convert.ToInt32(coleccion["PersonalId"]);
                if (!SysMaster() || !EsAdministrador())
                {
                    oCajaChicaMovimientoDTO.PersonalId = GetPersonalId();
                }
                // The date comes from server time, not the form, and the branch and active state
                // likewise come from the session and constants.
                oCajaChicaMovimientoDTO.FechaInicio = DateTime.Now;
                oCajaChicaMovimientoDTO.TipoMovimientoId = Convert.ToInt32(coleccion["TipoMovimientoId"]);
                oCajaChicaMovimientoDTO.MonedaId = Convert.ToInt32(coleccion["MonedaId"]);
                oCajaChicaMovimientoDTO.Monto = Convert.ToDecimal(coleccion["Monto"]);
                oCajaChicaMovimientoDTO.Concepto = Convert.ToString(coleccion["Concepto"]);
                oCajaChicaMovimientoDTO.SucursalId = GetSucursalId();
                oCajaChicaMovimientoDTO.Estado = EstadoConstante.ACTIVO;
    

                // The service is called only for EditAction "1".
                if (collection.EditAction == "1")
                {
                    await cajaChicaMovimientoService.CreateCajaChicaMovimiento(oCajaChicaMovimientoDTO);
                }

                oJson.message = "Movimiento de chica apertura satisfactoriamente.";
            }
            catch (Exception ex)
            {
                // Errors are reported in the body with success false and the exception text,
                // rather than rethrown as in the listing actions.
                oJson.success = false;
                oJson.message = ex.Message;
            }

            return Json(oJson);
        }


        [HttpPost]
        public async Task<ActionResult> ExportMovcaja(string fechaInicio, string fechaFinal)
        {
            try
            {
                var DictParam = new Dictionary<string, object>();

                if (!string.IsNullOrEmpty(fechaInicio)) { DictParam.Add("fechaInicio", fechaInicio); }
                if (!string.IsNullOrEmpty(fechaFinal)) { DictParam.Add("fechaFinal", fechaFinal); }
                // Besides the user and the optional dates, the export filters by company and by
                // UsuarioAlmacenId instead of by branch.
                DictParam.Add("personalId", GetPersonalId());
                DictParam.Add("empresaId", GetEmpresaId());
                DictParam.Add("almacenId", UsuarioAlmacenId());


                var bytes = await cajaChicaMovimientoService.ExportMovcaja(DictParam);

                // DateTime.Now.ToString() follows the server culture's date and time format, so
                // the file name's timestamp varies with that setting.
                var fileName = "caja_chica-" + DateTime.Now.ToString() + ".xlsx";

                // Sent as a generic binary download that the browser saves under fileName.
                return File(bytes, "application/octet-stream", fileName);
            }
            catch (Exception ex)
            {
                // The error is logged through the class logger before the exception propagates.
                logger.Error(ex);
                throw ex;
            }
        }
        /// <summary>
        /// One NLog logger is shared by all instances, named after this class by
        /// GetCurrentClassLogger.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
    }
}
