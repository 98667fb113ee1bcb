/*
 * Serves the purchase-order screens of the OP area: partial views for the tray and edit dialogs,
 * JSON endpoints that feed grids and lookups, an approval post and a PDF report. Grid endpoints
 * add only the non-empty filters to a parameter dictionary, pass it to a service, and return every
 * match in one response shaped as page, pageSize, recordsCount and data, with rows numbered from 1
 * and their fields under "cell". Views that show drop-downs need PopulateDropList to fill the
 * ViewBag first. Approval runs from the Create post through CargarPedidoDTO, which turns a status
 * code into an id, and on to AprobarOrdenCompra. Warehouse, period, user and branch come from the
 * base controller, not from the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using belriVex.Services;
using belriVex.Transport;
using belriVex.Helpers;
using belriVex.Common;
using belriVex.Web.Models;
using System.Net.Mail;
using System.Web.Configuration;
using System.Dynamic;
using belriVex.Services.Contratos;
using belriVex.Service;
using belriVex.Transport.ViewModel;
using NLog;
using System.IO;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Results depend on the session context that the base controller supplies, so the same request
    /// can return different orders for users working in different warehouses or periods.
    /// </summary>
    public class OrdenCompraController : AppController
    {
        /// <summary>
        /// Used here only by Reporte, to trace each report request and to log failures before
        /// rethrowing them.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IOrdenCompraService ordenCompraService;
        private readonly IOrdenCompraBienServicioService ordenCompraBienServicioService;
        private readonly IFormaPagoService _formaPagoService;
        private readonly IClienteService _clienteService;
        /// <summary>
        /// Despite its name, this holds the goods-and-services service, and ListarProducto uses it
        /// to search products.
        /// </summary>
        private readonly IBienServicioService bienAlmacenService;
        private readonly IMonedaService _monedaService;
        private readonly IAlmacenService _almacenService;
        private readonly IImpuestoService _impuestoService;
        private readonly IEstadoOperacionService _estadoOperacionService;
        private readonly IFormaVentaService _formaVentaService;
        private readonly IUnidadMedidaService unidadMedidaService;
        private readonly IDireccionService direccionService;
        private readonly IParametroSistemaService _parametroSistemaService;
        /// <summary>
        /// Static, so it is read from the app settings once, when the type is first used, and
        /// shared by all requests; the AppSettings indexer gives null when the key is absent.
        /// </summary>
        private static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        /// <summary>
        /// usuarioService is passed to the base controller; the other services are stored in the
        /// fields above for the actions to use.
        /// </summary>
        public OrdenCompraController(IOrdenCompraService ordenCompraService,
                                            IOrdenCompraBienServicioService ordenCompraBienServicioService,
                                            IFormaVentaService formaVentaService,
                                            IBienServicioService bienAlmacenService,
                                            IFormaPagoService formaPagoService,
                                            IClienteService clienteService,
                                            IUsuarioService usuarioService,
                                            ITipoMovimientoService tipoMovimientoService,
                                            IImpuestoService impuestoService,
                                            IMonedaService monedaService,
                                            IAlmacenService almacenService,
                                            IUnidadMedidaService unidadMedidaService,
                                            IDireccionService direccionService,
                                            IParametroSistemaService parametroSistemaService,
                                            IEstadoOperacionService estadoOperacionService) : base(usuarioService)
        {
            this.ordenCompraService = ordenCompraService;
            this.ordenCompraBienServicioService = ordenCompraBienServicioService;
            this._formaPagoService = formaPagoService;
            this._formaVentaService = formaVentaService;
            this._clienteService = clienteService;
            this.bienAlmacenService = bienAlmacenService;
            this.unidadMedidaService = unidadMedidaService;
            this.direccionService = direccionService;
            this._monedaService = monedaService;
            this._almacenService = almacenService;
            this._impuestoService = impuestoService;
            this._estadoOperacionService = estadoOperacionService;
            this._parametroSistemaService = parametroSistemaService;
        }

        /// <summary>
        /// Fills the shared drop-down lists before rendering, because the tray's filters read them
        /// from the ViewBag.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            PopulateDropList();
            return PartialView();
        }

        /// <summary>
        /// Each filter is added only when non-empty, so a blank box places no restriction.
        /// estadoOperacionId is stored under the key "estadoOperacion" and holds a trimmed status
        /// code, because PopulateDropList keys the status list by code rather than by id.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo,
                                          string fechaPedido,
                                          string razonSocial,
                                          string estadoOperacionId)
        {

            var parameters = new Dictionary<string, object>();
            try
            {
                if (!String.IsNullOrEmpty(codigo)) { parameters.Add("codigo", codigo); }
                if (!String.IsNullOrEmpty(fechaPedido)) { parameters.Add("fechaPedido", fechaPedido); }
                if (!String.IsNullOrEmpty(razonSocial)) { parameters.Add("razonSocial", razonSocial); }
                if (!String.IsNullOrEmpty(estadoOperacionId)) { parameters.Add("estadoOperacion", estadoOperacionId); }

                // These four entries are always sent: the current warehouse and period, operation
                // type "C" and record state "A". A blank search therefore still lists only the
                // matching active orders of the current context.
                parameters.Add("almacenId", GetAlmacenId());
                parameters.Add("tipoOperacion", "C");
                parameters.Add("periodoEmpresaId", GetPeriodoEmpresaId());
                parameters.Add("estado", "A");

                var List = ordenCompraService.ListarOrdenCompra(parameters);

                // The lambda captures index and increments it once per row while ToList runs
                // inside the result object, so three orders get ids 1, 2 and 3. Because page and
                // pageSize are fixed at 1, the client gets the whole list in one response.
                var index = 1;
                // FormaPagoDTO may be missing and then shows as an empty string. The status,
                // client and currency navigations are read directly, so an order lacking one
                // throws NullReferenceException, which the catch rethrows. "dd/M/yyyy" pads the
                // day but not the month, so the fifth day of the third month prints as 05/3 and
                // then the year. If FechaEntrega is null, Convert.ToDateTime gives
                // DateTime.MinValue and the cell shows 01/1/0001.
                var rs = new
                {
                    page = 1,
                    pageSize = 1,
                    recordsCount = List.Count(),
                    data = List.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.OrdenCompraId,
                            f.Codigo,
                            EstadoOperacionCodigo = f.EstadoOperacionDTO.Codigo.Trim(),
                            f.EstadoOperacionDTO.Nombre,
                            FormaPago = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                            FechaEmision = f.FechaEmision.ToString("dd/M/yyyy"),
                            FechaEntrega = Convert.ToDateTime(f.FechaEntrega).ToString("dd/M/yyyy"),
                            f.ClienteDTO.NumeroDocumento,
                            f.ClienteDTO.RazonSocial,
                            f.MonedaDTO.Simbolo,
                            f.Cantidad,
                            f.SubTotal,
                            f.TotalImpuesto,
                            f.MontoTotal
                        }
                    }).ToList()
                };

                return Json(rs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Lists the lines of one order for read-only display, including the tax-type and
        /// commercial codes that ListarItem leaves out. With an empty id the dictionary goes to the
        /// service empty, and the service alone decides the scope.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenCompraId)
        {
            var parameters = new Dictionary<string, object>();

            try
            {
                if (!String.IsNullOrEmpty(ordenCompraId))
                {
                    parameters.Add("ordenCompraId", ordenCompraId);
                }

                var List = ordenCompraBienServicioService.ListarOrdenCompra(parameters);

                var index = 1;
                var rs = new
                {
                    page = 1,
                    pageSize = 1,
                    recordsCount = List.Count(),
                    data = List.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.OrdenCompraBienId,
                            f.BienServicioDTO.Codigo,
                            f.BienServicioDTO.CodigoComercial,
                            TipoImpuesto = f.BienServicioDTO.TipoImpuestoDTO.Codigo,
                            f.BienServicioDTO.Descripcion,
                            f.MarcaId,
                            f.UnidadMedidaId,
                            f.Cantidad,
                            f.PesoNeto,
                            f.PesoBruto,
                            f.ValorUnitario,
                            f.ImporteTotal
                        }
                    }).ToList()
                };

                return Json(rs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists a client's addresses with their location names for the address picker.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDireccion(string ClienteId)
        {
            var parameters = new Dictionary<string, object>();
            try
            {
                // With no client id, 0 is sent instead of leaving the key out, so the service
                // always receives a ClienteId filter.
                if (!String.IsNullOrEmpty(ClienteId))
                {
                    parameters.Add("ClienteId", ClienteId);
                }
                else
                {
                    parameters.Add("ClienteId", 0);
                }

                // The search returns a base type, and each element is cast to DireccionClienteDTO;
                // an element of another type throws InvalidCastException.
                var List = direccionService.SearchFor(parameters, String.Empty).Cast<DireccionClienteDTO>().ToList();

                var index = 1;
                // Only DistritoDTO is null-checked. An address with no district gets null for all
                // four place names, but a district whose province or department chain is missing
                // throws.
                var rs = new
                {
                    page = 1,
                    pageSize = 1,
                    recordsCount = List.Count,
                    data = List.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.DireccionId,
                            f.NombreDireccion,
                            f.Referencia,
                            f.DistritoId,
                            Pais = f.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.PaisDTO.Nombre,
                            Departamento = f.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.Nombre,
                            Provincia = f.DistritoDTO?.ProvinciaDTO.Nombre,
                            Distrito = f.DistritoDTO?.Nombre
                        }
                    }).ToList()
                };

                return Json(rs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns a flat id/text array with no grid envelope; the empty dictionary asks for every
        /// unit of measure.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            var rs = new JsonResultMessage();

            try
            {
                var parameters = new Dictionary<string, object>();
                var items = this.unidadMedidaService.ListarUnidadMedida(parameters);

                var model = items.AsEnumerable().Select(f => new
                {
                    id = f.UnidadMedidaId,
                    text = f.Nombre
                });
                return Json(model);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Like ListarDetalle, but it also returns OrdenCompraId and BienServicioId, which the edit
        /// grid needs to send lines back, and it leaves out the tax and commercial codes.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenCompraId)
        {
            var parameters = new Dictionary<string, object>();

            try
            {
                if (!String.IsNullOrEmpty(ordenCompraId))
                {
                    parameters.Add("ordenCompraId", ordenCompraId);
                }

                var List = ordenCompraBienServicioService.ListarOrdenCompra(parameters);

                var index = 1;
                var rs = new
                {
                    page = 1,
                    pageSize = 1,
                    recordsCount = List.Count(),
                    data = List.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.OrdenCompraBienId,
                            f.OrdenCompraId,
                            f.BienServicioId,
                            f.BienServicioDTO.Codigo,
                            f.BienServicioDTO.Descripcion,
                            f.MarcaId,
                            f.UnidadMedidaId,
                            f.Cantidad,
                            f.PesoNeto,
                            f.PesoBruto,
                            f.ValorUnitario,
                            f.ImporteTotal
                        }
                    }).ToList()
                };

                return Json(rs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only codigo and descripcion become filters. The unit shown is read through the property
        /// spelled Abreaviatura, and a product without a unit throws.
        /// </summary>
        [HttpPost]
        public ActionResult ListarProducto(string codigo, string marca, string descripcion)
        {
            var parameters = new Dictionary<string, object>();

            try
            {
                if (!String.IsNullOrEmpty(codigo)) { parameters.Add("codigo", codigo); }
                if (!String.IsNullOrEmpty(descripcion)) { parameters.Add("descripcion", descripcion); }

                var listItems = bienAlmacenService.ListarBienAlmacen(parameters);


                int index = 1;
                var rs = new
                {
                    page = 1,
                    pageSize = 1,
                    recordsCount = listItems.Count(),
                    data = listItems.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.BienServicioId,
                            f.Codigo,
                            f.Descripcion,
                            UnidadMedida = f.UnidadMedidaDTO.Abreaviatura
                        }
                    }).ToList()
                };
                return Json(rs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// editAction "1" prepares a blank order, "2" loads an existing one, and any other value
        /// renders an empty model with IsNew left true.
        /// </summary>
        [HttpGet]
        public ActionResult Create(string editAction, string ordenCompraId)
        {
            OrdenCompraDTO model = new OrdenCompraDTO();
            try
            {
                PopulateDropList();

                ViewBag.IsNew = true;
                ViewBag.Estado = false;

                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nueva Orden Compra";
                        // A new order starts with the server's current time as its emission date
                        // and the exchange rate taken from the system parameter with code "0002".
                        // If no parameter comes back, reading ValorNumerico throws.
                        model.FechaEmision = DateTime.Now;
                        model.EditAction = editAction;

                        var parameters = new Dictionary<string, object>();
                        parameters.Add("codigo", "0002");
                        model.TipoCambio = this._parametroSistemaService.GetParametroSistema(parameters).ValorNumerico;

                        break;
                    case "2":

                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Orden Compra";

                        // Convert.ToInt32 turns a null id into 0, so an edit request without
                        // ordenCompraId asks the service for order 0.
                        model = ordenCompraService.OrdenCompraGetById(Convert.ToInt32(ordenCompraId));
                        // The client's document number and NombreVia are copied into the flat
                        // fields the form binds. AfectoAlmacen is set to "1" only when the order
                        // affects stock; otherwise it keeps its default.
                        model.NumeroRuc = model.ClienteDTO.NumeroDocumento;
                        model.Direccion = model.ClienteDTO.NombreVia;
                        if (model.AfectaStock)
                        {
                            model.AfectoAlmacen = "1";
                        }

                        model.EditAction = editAction;

                        // The trimmed status code is compared because stored codes may carry
                        // padding. ViewBag.Estado is true only for status "A".
                        if (model.EstadoOperacionDTO.Codigo.Trim() == "A")
                        {
                            ViewBag.Estado = true;
                        }
                        //Listando Cliente
                        ListarCliente(Convert.ToInt32(model.ClienteId));

                        break;
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            return PartialView(model);
        }

        [HttpGet]
        public ActionResult DireccionEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Fills ViewBag.ListarCliente with the results of a lookup by client code, using ClienteId
        /// as the value and RazonSocial as the text.
        /// </summary>
        private void ListarCliente(int id)
        {
            var listClientes = _clienteService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = WebHelper.ToSelectListItem<ClienteDTO>
                            (listClientes,
                            x => x.ClienteId.ToString(),
                            x => x.RazonSocial,
                             SelectListFirstElementType.Any,
                             string.Empty);
        }

        [HttpGet]
        public ActionResult ProductoEdit()
        {
            return PartialView();
        }


        /// <summary>
        /// Finds providers matching the typed text for autocomplete and returns id and Denominacion
        /// pairs inside the JsonResultMessage data.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            var rs = new JsonResultMessage();
            try
            {

                var list = await _clienteService.ListarProveedor(query);

                var result = list.Select(f => new { id = f.ClienteId, name = f.Denominacion });
                rs.data = result;
                return Json(rs, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only the first matching provider is returned; when the RUC matches nothing,
        /// FirstOrDefault leaves data null and the client must handle that.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            var rs = new JsonResultMessage();
            try
            {

                var item = await _clienteService.BuscarPorRuc(numeroRuc);

                var list = item.Select(f => new { id = f.ClienteId, name = f.NumeroDocumento, RazonSocial = f.RazonSocial, Direccion = f.NombreVia });
                rs.data = list.FirstOrDefault();
                return Json(rs, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same response shape as BuscarPorRuc, but the lookup goes through the id overload of
        /// ListarProveedor, and an unknown id also gives null data.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {

            var rs = new JsonResultMessage();
            try
            {

                var item = await _clienteService.ListarProveedor(id);

                var list = item.Select(f => new { id = f.ClienteId, name = f.NumeroDocumento, RazonSocial = f.RazonSocial, Direccion = f.NombreVia });
                rs.data = list.FirstOrDefault();
                return Json(rs, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// One dictionary holding estado = ACTIVO is reused for every lookup, so each service
        /// receives the same active-only filter.
        /// </summary>
        private void PopulateDropList()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("estado", EstadoConstante.ACTIVO);

            var formaPago = _formaPagoService.ListarFormaPago(parameters);
            ViewBag.FormaPago = WebHelper.ToSelectListItem<FormaPagoDTO>
                          (formaPago,
                          x => x.FormaPagoId.ToString(),
                          x => x.Nombre,
                           SelectListFirstElementType.Any,
                           string.Empty);

            var almacen = _almacenService.SearchFor(parameters, string.Empty).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem<AlmacenDTO>
                           (almacen,
                           x => x.AlmacenId.ToString(),
                           x => x.Nombre,
                            SelectListFirstElementType.Any,
                            string.Empty);

            // The warehouse list is bound twice with the same AlmacenId values, once showing names
            // and once showing addresses, so one selected id can be matched to its address.
            ViewBag.almacenDirecList = WebHelper.ToSelectListItem<AlmacenDTO>
                           (almacen,
                           x => x.AlmacenId.ToString(),
                           x => x.Direccion,
                            SelectListFirstElementType.Any,
                            string.Empty);

            var monedas = _monedaService.SearchFor(parameters, string.Empty).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem<MonedaDTO>
                           (monedas,
                           x => x.MonedaId.ToString(),
                           x => x.Nombre,
                            SelectListFirstElementType.Any,
                            string.Empty);

            var impuestos = _impuestoService.SearchFor(parameters, string.Empty).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem<ImpuestoDTO>
                           (impuestos,
                           x => x.ImpuestoId.ToString(),
                           x => x.Nombre,
                            SelectListFirstElementType.Any,
                            string.Empty);

            // The status list uses trimmed codes as values rather than ids, and ListarBandeja
            // relies on this when it passes the chosen value on as a filter.
            var estados = _estadoOperacionService.SearchFor(parameters, string.Empty).Cast<EstadoOperacionDTO>().ToList();
            ViewBag.EstadoOperacionList = WebHelper.ToSelectListItem<EstadoOperacionDTO>
                            (estados,
                            x => x.Codigo.Trim(),
                            x => x.Nombre,
                            SelectListFirstElementType.Any,
                             string.Empty);
        }

        /// <summary>
        /// Needs a valid anti-forgery token. ValidateInput(false) turns off request validation so
        /// that header JSON containing markup-like characters still binds. Errors are not rethrown:
        /// they come back as success = false with the full exception text in message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            var rs = new JsonResultMessage();
            var model = new OrdenCompraDTO();

            try
            {
                // The header is parsed before the switch, so conversion errors in the posted
                // values also end up in the catch and reach the client as a failed result.
                model = CargarPedidoDTO(collection);

                // Only "2" calls a service, to approve the order, and sets a confirmation message;
                // "1" returns the message object unchanged.
                switch (collection.EditAction)
                {
                    case "1":
                        break;
                    case "2":
                        await ordenCompraService.AprobarOrdenCompra(model);
                        rs.message = "Orden de compra aprobado satisfactoriamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.ToString();
            }
            return Json(rs);

        }

        /// <summary>
        /// Builds a payment record from the single object in collection.Detail. Each key must be
        /// present, and an empty string in a numeric or date field makes Convert throw
        /// FormatException.
        /// </summary>
        private FormaCancelacionDTO FormaPagoDTO(JsonHeader collection)
        {
            var rows = WebHelper.JsonToDictionary(collection.Detail);

            var item = new FormaCancelacionDTO
            {
                FormaVentaId = Convert.ToInt32(rows["FormaVentaId"]),
                FechaVencimiento = Convert.ToDateTime(rows["FechaVencimiento"]),
                NumeroDias = Convert.ToDecimal(rows["NumeroDias"]),
                ValorTotal = Convert.ToDecimal(rows["ValorTotal"]),
                MontoPago = Convert.ToDecimal(rows["MontoPago"]),
                MontoVuelto = Convert.ToDecimal(rows["MontoVuelto"])
            };

            return item;
        }

        /// <summary>
        /// Maps the posted header into an order. Only the fields that approval needs are filled.
        /// </summary>
        private OrdenCompraDTO CargarPedidoDTO(JsonHeader collection)
        {
            var model = new OrdenCompraDTO();

            var rows = WebHelper.JsonToDictionary(collection.Header);
            // The order id is read only when editing; for a new order it stays 0.
            if (collection.EditAction == "2")
            {
                model.OrdenCompraId = Convert.ToInt32(rows["OrdenCompraId"]);
            }

            model.Codigo = rows["Codigo"].ToString();
            model.EstadoOperacionId = EstadoOperacion(rows["EstadoAprobacion"].ToString());

            // LugarEntregaId is optional and is checked first, because Convert.ToInt32 on an empty
            // string throws FormatException; when absent it keeps its default.
            if (!string.IsNullOrEmpty(rows["LugarEntregaId"]))
            {
                model.LugarEntregaId = Convert.ToInt32(rows["LugarEntregaId"]);
            }
            model.Observacion = rows["Observacion"].ToString().Trim();
            // Period, personal and branch come from the base controller rather than from the
            // posted header.
            model.PeriodoEmpresaId = GetPeriodoEmpresaId();
            model.PersonalId = GetPersonalUsuarioId();
            model.SucursalId = GetSucursalId();
            return model;
        }

        /// <summary>
        /// Looks up the status by its code and returns its id. If the service returns null, the
        /// property access throws NullReferenceException.
        /// </summary>
        private int EstadoOperacion(string codigo)
        {
            var estado = _estadoOperacionService.EstadoOperacion(codigo);
            return estado.EstadoOperacionId;
        }

        /// <summary>
        /// Makes one line per object in collection.Row, with the ids and quantity converted and
        /// every line marked active; prices and weights are not set.
        /// </summary>
        private List<OrdenCompraBienServicioDTO> ListPedidoItem(JsonHeader collection)
        {
            var listasItemPedido = new List<OrdenCompraBienServicioDTO>();

            var rows = WebHelper.JsonToArrayDictionary(collection.Row);

            foreach (var row in rows)
            {
                var item = new OrdenCompraBienServicioDTO
                {
                    OrdenCompraBienId = Convert.ToInt32(row["OrdenCompraBienId"]),
                    OrdenCompraId = Convert.ToInt32(row["OrdenCompraId"]),
                    BienServicioId = Convert.ToInt32(row["BienServicioId"]),
                    Cantidad = Convert.ToDecimal(row["Cantidad"]),
                    Estado = EstadoConstante.ACTIVO
                };
                listasItemPedido.Add(item);
            }
            return listasItemPedido;
        }

        /// <summary>
        /// Returns the payment dialog with its due date set to now. The sale-form list goes into
        /// ViewBag.FormaPagoList, a key separate from ViewBag.FormaPago, which PopulateDropList
        /// fills with payment forms.
        /// </summary>
        [HttpGet]
        public ActionResult FormaPagoEdit()
        {
            var parameters = new Dictionary<string, object>();

            var model = new FormaCancelacionDTO
            {
                FechaVencimiento = DateTime.Now
            };

            // The empty dictionary sends no filter, so the list is not limited to active sale
            // forms.
            var listasFormaVenta = _formaVentaService.SearchFor(parameters, string.Empty).ToList();

            ViewBag.FormaPagoList = WebHelper.ToSelectListItem<FormaVentaDTO>
                           (listasFormaVenta,
                           x => x.FormaVentaId.ToString(),
                           x => x.Nombre,
                            SelectListFirstElementType.Any,
                            string.Empty);


            return PartialView(model);
        }

        [HttpPost]
        public JsonResult Delete(int id)
        {
            string respuesta = "";

            return Json(respuesta);
        }

        /// <summary>
        /// With the default empty id, Convert.ToInt32 throws FormatException, which is logged and
        /// rethrown. A null id would turn into 0 instead.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string ordenCompraId = "")
        {
            Logger.Trace("Inicio:: Reporte" + ordenCompraId);
            try
            {
                byte[] bytes = null;
                Stream stream = null;
                EntidadViewModel viewModel = ordenCompraService.ReporteOrdenCompra(Convert.ToInt32(ordenCompraId));
                var report = new belriVex.Services.ITextReport.ReportSharp();
                var strFormato = "A4";
                // The whole PDF is built in memory as a byte array and wrapped in a MemoryStream,
                // which FileStreamResult disposes after writing it.
                bytes = report.ReportOrdenCompraA4(viewModel);
                stream = new MemoryStream(bytes);
                // No download file name is set, so no attachment header is sent and the browser
                // may show the PDF inline.
                return new FileStreamResult(stream, "application/pdf");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }
    }
}
