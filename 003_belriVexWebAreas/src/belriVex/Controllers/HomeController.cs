/*
 * Serves the home page and a set of endpoints that return JSON for the front end. Index and the
 * GET Create build views from the session's ids and from service lookups. The POST Create reads
 * posted header JSON into a CajaChicaDTO and then creates or updates the record through
 * ICajaChicaService. Each remaining POST action calls one service with a parameter dictionary,
 * maps the rows to anonymous objects or SelectListItem values, and returns them as JSON.
 * ListUnidadMedida returns a bare array; the other list actions wrap their rows in
 * JsonResultMessage.data. The services come in through the constructor and are held in readonly
 * fields, and each action builds only its own local state.
 */
namespace belriVex.Controllers
{
    using belriVex.Common;
    using belriVex.Helpers;
    using belriVex.Service;
    using belriVex.Services;
    using belriVex.Services.Contratos;
    using belriVex.Transport;
    using belriVex.Transport.StoreProcedure;
    using belriVex.Web;
    using belriVex.Web.Models;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Web.Mvc;

    /// <summary>
    /// CustomAuthorize covers every action in the controller; About also carries [Authorize], so
    /// both filters run for that action.
    /// </summary>
    [CustomAuthorize]
    public class HomeController : AppController
    {
        /// <summary>
        /// A single static logger is shared by all instances. Create (POST), ListUnidadMedida,
        /// ListWeekSale and ListMonthSale log errors before reporting or rethrowing them; the other
        /// list actions rethrow without logging.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IUnidadMedidaService unidadMedidaService;
        private readonly IMarcaService marcaService;
        private readonly alteVia.Service.Contratos.ITipoImpuestoService tipoImpuestoService;
        private readonly ISucursalService sucursalService;
        private readonly IPersonalService personalService;
        private readonly ICajaChicaService cajaChicaService;
        private readonly IFormaPagoService formaPagoService;
        private readonly IMonedaService monedaService;
        private readonly belriVex.Services.IParametroSistemaService parametroSistemaService;
        private readonly IDashboardService dashboardService;
        private readonly ITipoCambioService tipoCambioService;
        private readonly IReporteScoreService _reporteScoreService;

        /// <summary>
        /// usuarioService is only handed to the AppController constructor and is not kept in a
        /// field here. The other services are matched by type, so the parameter order does not need
        /// to follow the field order.
        /// </summary>
        public HomeController(IMarcaService marcaService,
            IUnidadMedidaService unidadMedidaService,
            alteVia.Service.Contratos.ITipoImpuestoService tipoImpuestoService,
            IPersonalService personalService,
            ISucursalService sucursalService,
            IUsuarioService usuarioService,
            ICajaChicaService cajaChicaService,
            IFormaPagoService formaPagoService,
            IMonedaService monedaService,
            belriVex.Services.IParametroSistemaService parametroSistemaService,
            IDashboardService dashboardService,
            ITipoCambioService tipoCambioService,
            IReporteScoreService reporteScoreService) : base(usuarioService)
        {
            this.marcaService = marcaService;
            this.unidadMedidaService = unidadMedidaService;
            this.tipoImpuestoService = tipoImpuestoService;
            this.personalService = personalService;
            this.sucursalService = sucursalService;
            this.cajaChicaService = cajaChicaService;
            this.formaPagoService = formaPagoService;
            this.monedaService = monedaService;
            this.parametroSistemaService = parametroSistemaService;
            this.dashboardService = dashboardService;
            this.tipoCambioService = tipoCambioService;
            _reporteScoreService = reporteScoreService;
        }

        [HttpGet]
        public ActionResult Index()
        {
            var model = new HomeViewModel();
            var cajaChica = this.GetCajaChica();
            // The view reads a string flag, not a bool. For example, if GetCajaChica returns true,
            // Aperturado is "1"; otherwise it is "0".
            model.Aperturado = cajaChica ? "1" : "0";
            return View(model);
        }

        [HttpGet]
        [Authorize]
        public ActionResult About()
        {
            ViewBag.Message = "Your app description page.";

            return View();
        }

        [HttpGet]
        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }

        [HttpGet]
        public ActionResult Create()
        {
            var model = new CajaChicaDTO();
           
            // One empty filter is reused for both searches below, so SearchFor is called with no
            // conditions for sucursales and for personal.
            var filter = new Dictionary<string, object>();
            
            // Preselects the current session's sucursal and personal. FechaInicio uses the
            // server's local clock.
            model.SucursalId = this.GetSucursalId();
            model.PersonalId = this.GetPersonalId();
            model.FechaInicio = DateTime.Now;

            var lstSucursal = sucursalService.SearchFor(filter).ToList();
            ViewBag.ListSucursal = WebHelper.ToSelectListItem(lstSucursal, x => x.SucursalId.ToString(), x => x.Nombre, SelectListFirstElementType.Todos);

            var lstPersonal = personalService.SearchFor(filter).ToList();
            ViewBag.ListPersonal = WebHelper.ToSelectListItem(lstPersonal, x => x.PersonalId.ToString(), x => x.Nombres, SelectListFirstElementType.Todos);

            // The numeric value of system parameter "0002" fills in the form's TipoCambio.
            var tipoCambio = parametroSistemaService.GetParametroSistema("0002");
            model.TipoCambio = tipoCambio.ValorNumerico;
            
            // Returns the view as a partial, without the layout.
            return PartialView(model);
        }

        [HttpPost]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            // Header holds the form fields as JSON. Later lines read them from this dictionary
            // with its indexer, so a missing key throws KeyNotFoundException, which the catch
            // below turns into an error message.
            var result = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage info = new JsonResultMessage();
            CajaChicaDTO model = new CajaChicaDTO();
            try
            {
                // On edit ("2"), the record id comes from the "BancoId" key of the header.
                if (collection.EditAction == "2")
                {
                    model.CajaChicaId = Convert.ToInt32(result["BancoId"]);
                }

                // These fields are always taken from the server clock and the session, never from
                // the posted data, so an update also resets FechaInicio, SucursalId and
                // PersonalId.
                model.FechaInicio = DateTime.Now;
                model.SucursalId = this.GetSucursalId();
                model.PersonalId = this.GetPersonalId();
                // Convert.ToDecimal parses strings with the current culture. For example, "150.50"
                // becomes 150.50 where the decimal separator is '.'. A value that cannot be
                // converted throws, and the catch returns that error.
                model.MontoSoles = Convert.ToDecimal(result["MontoSoles"]);
                model.MontoDolares = Convert.ToDecimal(result["MontoDolares"]);
                model.TipoCambio = Convert.ToDecimal(result["TipoCambio"]);
                // Every saved record is forced to EstadoCaja "A" and Estado ACTIVO, whether it is
                // created or updated.
                model.EstadoCaja = "A";
                model.Estado = EstadoConstante.ACTIVO;

                // Only "1" creates, and that call is awaited. Any other EditAction, including "2",
                // goes to the synchronous Update. A value other than "1" or "2" calls Update
                // without setting CajaChicaId.
                if (collection.EditAction == "1")
                {
                    await this.cajaChicaService.CrearCajaChica(model);
                }
                else
                {
                    this.cajaChicaService.Update(model);
                }

                // On success the client gets this message plus a URL to redirect to Index. Errors
                // are reported inside the same JSON body rather than as an HTTP error status.
                info.message = "Caja chica aperturad satisfactoriamente.";
                info.url = Url.Action("Index", "Home");

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                info.success = false;
                info.message = ex.Message;
            }
            return Json(info);
        }

        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var lstUnidadMedida = this.unidadMedidaService.ListarUnidadMedida(parameters);
                // Each unit becomes {Id, Text}, and the array is returned directly with no data
                // wrapper, unlike the other list actions.
                var data = lstUnidadMedida.AsEnumerable().Select(f => new
                {
                    Id = f.UnidadMedidaId,
                    Text = f.Nombre
                });
                // Json is called here without JsonRequestBehavior.AllowGet, unlike the other list
                // actions.
                return Json(data);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public async Task<JsonResult> ListWeekSale()
        {
            JsonResultMessage info = new JsonResultMessage();
            try
            {
                // Sales are requested for the warehouse from the current session, passed under the
                // key "almacenId".
                var parameters = new Dictionary<string, object>() {
                    { "almacenId", this.GetAlmacenId() }
                };

                var result = await this.dashboardService.ListarVentas(parameters);
                // Rows are renamed to lowercase usuario, day and cantidad for the client's chart
                // code.
                var data = result.AsEnumerable().Select(f => new
                {
                    usuario = f.Usuario,
                    day = f.Dia,
                    cantidad = f.Cantidad
                });
                info.data = data;

                return Json(info, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public async Task<JsonResult> ListMonthSale()
        {
            JsonResultMessage info = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>() {
                    { "almacenId", this.GetAlmacenId() }
                };

                // Monthly rows carry a RUC number, business name, average and month, sent as
                // numeroRuc, razonSocial, promedio and mes.
                var result = await this.dashboardService.ListarVentaMensual(parameters);
                var data = result.AsEnumerable().Select(f => new
                {
                    numeroRuc = f.NumeroRuc,
                    razonSocial = f.RazonSocial,
                    promedio = f.Promedio,
                    mes = f.Mes
                });
                info.data = data;

                return Json(info, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarMarca()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var result = this.marcaService.ListarMarca(parameters);
                // Brands are sent as SelectListItem objects. They serialize with Value and Text
                // along with the type's other public properties, such as Selected.
                var data = result.AsEnumerable().Select(x => new SelectListItem()
                {
                    Value = x.MarcaId.ToString(),
                    Text = x.Nombre
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                // Errors propagate to the MVC pipeline without being logged here.
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarTipoAfecta()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                // Uses the same tax-type list as LitaTipoAfectacion, shaped as Value/Text pairs
                // for a dropdown.
                var result = this.tipoImpuestoService.ListarTipoImpuesto(parameters);
                var data = result.AsEnumerable().Select(x => new SelectListItem()
                {
                    Value = x.TipoImpuestoId.ToString(),
                    Text = x.Nombre
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarFomaPago()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                // This is the only list action that filters: it passes estado = ACTIVO to
                // ListarFormaPago.
                parameters.Add("estado", belriVex.Common.EstadoConstante.ACTIVO);
                var result = this.formaPagoService.ListarFormaPago(parameters);
                var data = result.AsEnumerable().Select(x => new SelectListItem()
                {
                    Value = x.FormaPagoId.ToString(),
                    Text = x.Nombre
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarMoneda()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var result = this.monedaService.ListarMoneda(parameters);
                // Currencies are sent as Value/Text pairs, with MonedaId as the value.
                var data = result.AsEnumerable().Select(x => new SelectListItem()
                {
                    Value = x.MonedaId.ToString(),
                    Text = x.Nombre
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult LitaTipoAfectacion()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var result = this.tipoImpuestoService.ListarTipoImpuesto(parameters);
                // Unlike ListarTipoAfecta, this keeps the code and uses lowercase names
                // tipoImpuestoId, codigo and nombre.
                var data = result.AsEnumerable().Select(f => new
                {
                    tipoImpuestoId = f.TipoImpuestoId,
                    codigo = f.Codigo,
                    nombre = f.Nombre
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult LitaTopProducto()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var result = this._reporteScoreService.ListarTopProducto(parameters);
                // Rows are ordered by Cantidad, highest first. The sort is stable, so cantidades
                // 3, 9, 9 come out as 9, 9, 3, with the two 9s in the order the service gave. No
                // Take is applied, so every row is sent. Sorting and projection are deferred and
                // only run when the JsonResult is serialized, after this method has returned.
                var data = result.AsEnumerable().OrderByDescending(a => a.Cantidad).Select(f => new
                {
                    bienServicioId = f.BienServicioId,
                    codigo = f.Codigo,
                    descripcion = f.Descripcion,
                    cantidad = f.Cantidad
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult LitaTopCliente()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var result = this._reporteScoreService.ListarTopCustomer(parameters);
                // Customers are ordered by Cantidad, highest first, and sent with their id,
                // document number and denominacion.
                var data = result.AsEnumerable().OrderByDescending(a => a.Cantidad).Select(f => new
                {
                    clienteId = f.ClienteId,
                    numeroDocumento = f.NumeroDocumento,
                    denominacion = f.Denominacion,
                    cantidad = f.Cantidad
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult LitaTopStock()
        {
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var result = this._reporteScoreService.ListarStockProduct(parameters);
                // Stock rows are ordered by Cantidad, highest first, so products with the most
                // units lead the list.
                var data = result.AsEnumerable().OrderByDescending(a => a.Cantidad).Select(f => new
                {
                    bienServicioId = f.BienServicioId,
                    codigo = f.Codigo,
                    descripcion = f.Descripcion,
                    cantidad = f.Cantidad
                });

                json.data = data;
                return Json(json, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                // As in the other list actions, the exception is rethrown without logging.
                throw ex;
            }
        }
    }
}
