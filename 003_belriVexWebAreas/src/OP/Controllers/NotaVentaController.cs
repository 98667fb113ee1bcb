/*
 * Serves the sales-note screens: a listing tray, item grids, customer and product lookups, the
 * create/edit form, saving, payment-installment rows and the PDF report. The GET Create prepares
 * an OrdenDTO, either with defaults looked up by fixed codes or loaded from an existing order. It
 * also fills the ViewBag drop-down lists through PopulateDropList. The form posts a JsonHeader
 * whose Header, Detail, Row and Form strings become an OrdenDTO through CargarPedidoDTO,
 * ListPedidoItem and FormaCancelacion; the order service then inserts or updates it depending on
 * EditAction. Grid endpoints all answer with the same total/page/records/rows shape, and
 * warehouse, company period and user come from the base controller on every request.
 */
using belriVex.Service;
using belriVex.Helpers;
using belriVex.Transport;
using belriVex.Web.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Threading.Tasks;
using belriVex.Common;
using belriVex.Services.Contratos;
using belriVex.Transport.ViewModel;
using belriVex.Services;
using belriVex.Services.ITextReport;

namespace belriVex.Web.Areas.OP.Controllers
{
    public class NotaVentaController : AppController
    {

        /// <summary>
        /// Service dependencies supplied by the constructor; each one backs a lookup, listing or
        /// save used by the actions below.
        /// </summary>
        private readonly IOrdenService _pedidoService;
        private readonly IOrdenItemService _pedidoItemService;
        private readonly IFormaPagoService _formaPagoService;
        private readonly IDocumentoComercialService _docComercialService;
        private readonly IBienServicioService _productoService;
        private readonly ITipoOperacionService _tipoOperacionService;
        private readonly ITipoMovimientoService _tipoMovimientoService;
        private readonly IMonedaService _monedaService;
        private readonly IClienteService _proveedorService;
        private readonly IAlmacenService _almacenService;
        private readonly IImpuestoService _impuestoService;
        private readonly ITipoPrecioService tipoPrecioService;
        private readonly IBienAlmacenService bienAlmacenService;
        private readonly IParametroSistemaService parametroSistemaService;
        private readonly ISerieService serieService;
        private readonly IUnidadMedidaService unidadMedidaService;
        private readonly IBienPrecioService bienPrecioService;
        private readonly IServiceClient serviceClient;
        private readonly IMarcaService marcaService;
        private readonly ICategoriaService categoriaService;
        private readonly IFormaVentaService _formaVentaService;
        private readonly IFormaCancelacionService _formaCancelacionService;
        private readonly IDireccionService direccionService;
        /// <summary>
        /// One logger shared by all instances; catch blocks that log write the exception here
        /// before replying or rethrowing.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read from the TipoMoneda application setting once, when the type is first used, not on
        /// every request; the new-note defaults use it as the currency code filter.
        /// </summary>
        private static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        #region Constructor

        /// <summary>
        /// Receives every service from the dependency container; usuarioService goes only to the
        /// AppController base, which the session helpers such as GetAlmacenId rely on.
        /// </summary>
        public NotaVentaController(IOrdenService pedidoService,
                                     IOrdenItemService pedidoItemService,
                                     IBienServicioService productoService,
                                     IFormaPagoService formaPagoService,
                                     IBienAlmacenService bienAlmacenService,
                                     IClienteService proveedorService,
                                     IDocumentoComercialService docComercialService,
                                     ITipoOperacionService tipoOperacionService,
                                     IUsuarioService usuarioService,
                                     IImpuestoService impuestoService,
                                     IMonedaService monedaService,
                                     ITipoMovimientoService tipoMovimientoService,
                                     ISerieService serieService,
                                     IAlmacenService almacenService,
                                     ITipoPrecioService tipoPrecioService,
                                     IServiceClient serviceClient,
                                     IUnidadMedidaService unidadMedidaService,
                                     IBienPrecioService bienPrecioService,
                                     IParametroSistemaService parametroSistemaService,
                                     ICategoriaService categoriaService,
                                     IFormaVentaService formaVentaService,
                                     IFormaCancelacionService formaCancelacionService,
                                     IMarcaService marcaService, IDireccionService direccionService
            ) : base(usuarioService)
        {
            _pedidoService = pedidoService;
            _pedidoItemService = pedidoItemService;
            _formaPagoService = formaPagoService;
            _docComercialService = docComercialService;
            _productoService = productoService;
            _tipoOperacionService = tipoOperacionService;
            _monedaService = monedaService;
            _proveedorService = proveedorService;
            _almacenService = almacenService;
            _impuestoService = impuestoService;
            _tipoMovimientoService = tipoMovimientoService;
            this.tipoPrecioService = tipoPrecioService;
            this.bienAlmacenService = bienAlmacenService;
            this.parametroSistemaService = parametroSistemaService;
            this.serieService = serieService;
            this.unidadMedidaService = unidadMedidaService;
            this.bienPrecioService = bienPrecioService;
            this.marcaService = marcaService;
            this.serviceClient = serviceClient;
            this.marcaService = marcaService;
            this.categoriaService = categoriaService;
            this._formaVentaService = formaVentaService;
            this._formaCancelacionService = formaCancelacionService;
            this.direccionService = direccionService;
        }
        #endregion Constructor

        #region Metodos Bandeja

        /// <summary>
        /// Entry point of the tray; AjaxRequest marks it for partial loading into the page.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            // PopulateDropList also sets ViewBag.ListFormato, so this must run first; the list
            // assigned next replaces it with Ticket first and shorter labels.
            PopulateDropList();
            // The values TC, A4 and A5 are the same format codes the Reporte switch accepts.
            ViewBag.ListFormato = new List<SelectListItem>
            {
                new SelectListItem(){Value = "TC", Text = "Ticket"},
                new SelectListItem(){Value = "A4", Text = "A4"},
                new SelectListItem(){Value = "A5", Text = "A5"},
            };
            return PartialView();
        }

        /// <summary>
        /// Returns the tray grid for sales notes; every text filter is optional and is added only
        /// when non-empty, so blank search boxes do not narrow the query.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string docComercialId)
        {

            var filters = new Dictionary<string, object>();
            try
            {
                if (!String.IsNullOrEmpty(codigo))
                {
                    filters.Add("codigo", codigo);
                }
                if (!String.IsNullOrEmpty(fechaPedido))
                {
                    filters.Add("fechaPedido", fechaPedido);
                }
                if (!String.IsNullOrEmpty(razonSocial))
                {
                    filters.Add("razonSocial", razonSocial);
                }
                if (!String.IsNullOrEmpty(docComercialId))
                {
                    filters.Add("docComercialId", docComercialId);
                }
                // These three filters are always sent: the fixed document code "900" (the same one
                // PopulateDropList uses for series), plus the user's warehouse and company period,
                // so the tray shows only that scope.
                filters.Add("documento", "900");
                filters.Add("almacenId", GetAlmacenId());
                filters.Add("periodoEmpresaId", GetPeriodoEmpresaId());
                // Materialized once so records and rows are computed from the same list without
                // re-querying.
                var pedido = _pedidoService.ListarPedido(filters).ToList();

                // Captured by the projection and incremented per row, giving grid ids 1, 2, 3… in
                // list order; the query is enumerated once during serialization, so ids do not
                // repeat.
                var index = 1;
                // total and page are fixed at 1, so the grid treats the response as a single page
                // holding every record.
                var jsonResult = Json(new
                {
                    total = 1,
                    page = 1,
                    records = pedido.Count,
                    rows = (from f in pedido.AsEnumerable()
                            select new
                            {
                                // The grid expects each row as an id plus a cell object; the cell
                                // field names are what the client columns bind to.
                                id = index++,
                                cell = new
                                {
                                    f.OrdenId,
                                    f.RequestId,
                                    f.Codigo,
                                    f.EstadoTexto,
                                    f.EstadoLetra,
                                    f.NumeroCotizacion,
                                    f.NumeroOrdenCompra,
                                    DocumentoComercial = f.DocumentoComercialDTO?.Nombre,
                                    TipoOperacion = f.TipoOperacionDTO?.Nombre,
                                    FormaPagoCodigo = f.FormaPagoDTO?.Codigo,
                                    FormaPago = f.FormaPagoDTO?.Nombre,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                                    FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                                    f.Cliente,
                                    Moneda = f.MonedaDTO.Simbolo,
                                    f.TotalImpuesto,
                                    f.Cantidad,
                                    f.TotalPedido,
                                }
                            })
                });

                return jsonResult;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Returns the items of one order for the detail grid; with an empty ordenId no filter is
        /// added and the service decides what an unfiltered search returns.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenId)
        {
            var filters = new Dictionary<string, object>();
            try
            {

                if (!String.IsNullOrEmpty(ordenId))
                {
                    filters.Add("ordenId", ordenId);
                }
                // SearchFor returns a base type, so the items are cast to OrdenItemDTO and
                // materialized before counting.
                var pedidoItem = _pedidoItemService.SearchFor(filters).Cast<OrdenItemDTO>().ToList();
                var index = 1;
                var jsonResult = Json(new
                {
                    total = 1,
                    page = 1,
                    records = pedidoItem.Count,
                    rows = (from f in pedidoItem.AsEnumerable()
                            select new
                            {
                                // Several cell values fall back to the product: TipoImpuestoId and
                                // UnidadMedidaId when the item's own is null, and Descripcion when
                                // the item's is null or empty. For example, an item with
                                // Descripcion "" shows the product's description. BienServicioDTO
                                // must be present, because Codigo and CodigoComercial are read
                                // from it directly.
                                id = index++,
                                cell = new
                                {
                                    f.OrdenItemId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    TipoImpuestoId = f.TipoImpuestoId == null ? f.BienServicioDTO.TipoImpuestoId : f.TipoImpuestoId,
                                    TipoImpuesto = f.BienServicioDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                                    Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion),
                                    UnidadMedidaId = f.UnidadMedidaId == null ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    f.MarcaId,
                                    f.Cantidad,
                                    f.PorcentajeDescuento,
                                    f.ValorUnitario,
                                    f.ValorDescuento,
                                    f.ImporteDescuento,
                                    f.ImporteTotal,
                                }
                            })
                });

                return jsonResult;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Same grid shape and fallbacks as ListarDetalle, but the rows come from ListarOrdenItem.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenId)
        {
            var filters = new Dictionary<string, object>();
            try
            {

                if (!String.IsNullOrEmpty(ordenId))
                {
                    filters.Add("ordenId", ordenId);
                }
                // Not materialized with ToList, so Count() and the row projection each enumerate
                // this result.
                var pedidoItem = _pedidoItemService.ListarOrdenItem(filters);
                var index = 1;
                var jsonResult = Json(new
                {
                    total = 1,
                    page = 1,
                    records = pedidoItem.Count(),
                    rows = (from f in pedidoItem.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    f.OrdenItemId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    TipoImpuestoId = f.TipoImpuestoId == null ? f.BienServicioDTO.TipoImpuestoId : f.TipoImpuestoId,
                                    TipoImpuesto = f.BienServicioDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                                    Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion),
                                    UnidadMedidaId = f.UnidadMedidaId == null ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    f.MarcaId,
                                    f.Cantidad,
                                    f.PorcentajeDescuento,
                                    f.ValorUnitario,
                                    f.ValorDescuento,
                                    f.ImporteDescuento,
                                    f.ImporteTotal,
                                }
                            })
                });

                return jsonResult;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Product search for the item picker: each non-empty filter is added, and the current
        /// warehouse is always added, so only stock rows of that warehouse come back.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarProducto(string codigo, string codigoComercial, string marca, string numeroLote, string descripcion)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                if (!String.IsNullOrEmpty(codigo))
                {
                    filters.Add("codigo", codigo);
                }
                if (!String.IsNullOrEmpty(codigoComercial))
                {
                    filters.Add("codigoComercial", codigoComercial);
                }
                if (!String.IsNullOrEmpty(marca))
                {
                    filters.Add("marca", marca);
                }
                if (!String.IsNullOrEmpty(numeroLote))
                {
                    filters.Add("numeroLote", numeroLote);
                }
                if (!String.IsNullOrEmpty(descripcion))
                {
                    filters.Add("descripcion", descripcion);
                }
                filters.Add("almacenId", GetAlmacenId());
                // Awaited so the request thread is released while the warehouse service runs the
                // search.
                var producto = await bienAlmacenService.ListarProductos(filters);

                var productos = producto;
                var index = 1;
                var jsonResult = Json(new
                {
                    total = 1,
                    page = 1,
                    records = productos.Count(),
                    rows = (from f in productos.AsEnumerable()
                            select new
                           {
                               id = index++,
                               cell = new
                               {
                                   f.BienAlmacenId,
                                   f.BienServicioId,
                                   f.Codigo,
                                   f.CodigoComercial,
                                   f.Descripcion,
                                   f.Marca,
                                   f.MarcaId,
                                   f.UnidadMedidaId,
                                   f.UnidadMedida,
                                   f.Abreaviatura,
                                   f.StockMinimo,
                               }
                           })
                });

                return jsonResult;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion Metodos Bandeja

        #region Metodos Mantenimiento

        /// <summary>
        /// Builds the create/edit form. editAction "1" prepares a new note, "2" loads an existing
        /// one, and any other value renders an empty OrdenDTO with IsNew true.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public async Task<ActionResult> Create(string editAction, string ordenId)
        {
            var pedidoDTO = new OrdenDTO();
            var filters = new Dictionary<string, object>();

            try
            {
                ViewBag.IsNew = true;
                string action = editAction;
                switch (action)
                {
                    // New note: every default is looked up by a fixed code, and each lookup's
                    // result is dereferenced directly, so a code missing from the catalog makes
                    // the action throw.
                    case "1":
                        ViewBag.Title = "Nuevo Nota de venta";
                        // Emission date is the server's local time when the form opens, not when
                        // it is saved.
                        pedidoDTO.FechaEmision = DateTime.Now;
                        pedidoDTO.AlmacenId = UsuarioAlmacenId();
                        pedidoDTO.DocumentoComercialId = UsuarioAlmacenId();
                        pedidoDTO.EditAction = editAction;
                        pedidoDTO.DocumentoComercialId = _docComercialService.GetDocumentoComercial("900").DocumentoComercialId;
                        pedidoDTO.TipoMovimientoId = _tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                        pedidoDTO.TipoOperacionId = _tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                        pedidoDTO.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                        pedidoDTO.FormaPagoId = _formaPagoService.GetFormaPago("111").FormaPagoId;
                        pedidoDTO.FormaVentaId = _formaVentaService.GetFormaVenta("111").FormaVentaId;
                        // The currency lookup uses the code from the TipoMoneda setting.
                        filters.Add("codigo", _tipoMoneda);
                        pedidoDTO.MonedaId = _monedaService.GetMoneda(filters).MonedaId;
                        // A fresh dictionary for each lookup keeps every query to a single key;
                        // reusing the previous one would send the earlier key as well.
                        filters = new Dictionary<string, object>();
                        filters.Add("codigo", "N");
                        pedidoDTO.ImpuestoId = _impuestoService.GetImpuesto(filters).ImpuestoId;
                        pedidoDTO.MontoImpuesto = ImpuestoNacional();
                        filters = new Dictionary<string, object>();
                        filters.Add("numeroDocumento", "11111111");
                        var proveedor = _proveedorService.GetCliente(filters);
                        // Default header flags for a new note: Envio "0" and FlagImpuesto "S".
                        pedidoDTO.Envio = "0";
                        pedidoDTO.FlagImpuesto = "S";
                        break;
                    case "2":
                        // Edit: IsNew starts false and the order is loaded through NotaVentaId;
                        // ordenId must be numeric, or Convert.ToInt32 throws.
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Nota de venta";
                        pedidoDTO = await _pedidoService.NotaVentaId(Convert.ToInt32(ordenId));
                        // Falls back to an empty string when the note has no client, so the view
                        // never receives a null document number.
                        pedidoDTO.NumeroRuc = pedidoDTO.ClienteDTO == null ? string.Empty : pedidoDTO.ClienteDTO.NumeroDocumento;
                        pedidoDTO.EditAction = editAction;

                        // The client and address lists are filled only when a client is attached;
                        // ListarCliente then reads ClienteId.Value, which must be set.
                        if (pedidoDTO.ClienteDTO != null)
                        {
                            ListarCliente(pedidoDTO.ClienteId.Value);
                        }
                        pedidoDTO.MontoImpuesto = ImpuestoNacional();
                        // Trailing spaces are trimmed from the tax code before it is used as the
                        // flag; ImpuestoDTO must be loaded.
                        pedidoDTO.FlagImpuesto = pedidoDTO.ImpuestoDTO.Codigo.TrimEnd();
                        // IsNew is switched back to true for every state letter other than "A", so
                        // only notes in state "A" render with IsNew false.
                        if (pedidoDTO.EstadoLetra != "A")
                        {
                            ViewBag.IsNew = true;
                        }

                        break;
                    default:
                        break;
                }

                // Runs for every editAction, after the switch, so the drop-downs exist for both
                // new and edit forms.
                PopulateDropList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return PartialView(pedidoDTO);
        }


        /// <summary>
        /// Fills ViewBag.ListarCliente with the client found by BuscarPorCodigo and
        /// ViewBag.ListarDireccion with that client's addresses; the edit form reads both.
        /// </summary>
        private void ListarCliente(int id)
        {
            var cliente = _proveedorService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = WebHelper.ToSelectListItem(cliente, x => x.ClienteId.ToString(), x => x.RazonSocial);


            var filters = new Dictionary<string, object>();
            filters.Add("clienteId", id);
            var direccionDto = direccionService.ListarDireccion(filters);
            // The address list is built with SelectListFirstElementType.Select and an empty
            // selected value.
            ViewBag.ListarDireccion = WebHelper.ToSelectListItem(direccionDto, x => x.DireccionId.ToString(), x => x.NombreDireccion, SelectListFirstElementType.Select, string.Empty, false);

        }

        /// <summary>
        /// Typeahead for clients matching the query text; results are id/name pairs taken from
        /// ClienteId and Denominacion.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage message = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object>();
                filters.Add("query", query);

                // Users for whom SysMaster is false see only clients of their own company; master
                // users search across all of them.
                if (!SysMaster())
                {
                    filters.Add("empresaId", GetEmpresaId());
                }
                var cliente = await _proveedorService.ListarCliente(filters);
                var data = cliente.Select(f => new { id = f.ClienteId, name = f.Denominacion });
                message.data = data;
                return Json(message, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up a client by document number and returns only the first match, or null data when
        /// there is none.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage message = new JsonResultMessage();
            try
            {
                var cliente = await _proveedorService.BuscarPorRuc(numeroRuc);
                // When RazonSocial is an empty string, the name is assembled from first name and
                // both surnames with single spaces. For example, Nombres "Ana", ApellidoPaterno
                // "Ruiz", ApellidoMaterno "Paz" gives "Ana Ruiz Paz". direccionFiscal is taken
                // from NombreVia.
                var data = cliente.AsEnumerable().Select(f => new { ClienteId = f.ClienteId, numeroDocumento = f.NumeroDocumento, razonSocial = f.RazonSocial == string.Empty ? f.Nombres + " " + f.ApellidoPaterno + " " + f.ApellidoMaterno : f.RazonSocial, direccionFiscal = f.NombreVia });
                message.data = data.FirstOrDefault();

                return Json(message, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Busca Cliente 
        /// </summary>
        /// <param name="id">ClienteId</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage message = new JsonResultMessage();
            try
            {
                // Each returned client carries its address list, which is converted here into
                // select items so the form can fill the address drop-down from this one response.
                var cliente = await _proveedorService.ListarProveedor(id);
                var data = cliente.AsEnumerable().Select(f => new { ClienteId = f.ClienteId, numeroDocumento = f.NumeroDocumento, razonSocial = f.RazonSocial, direccionFiscal = f.NombreVia, direccion = WebHelper.ToSelectListItem(f.DireccionDTOList, x => x.DireccionId.ToString(), x => x.NombreDireccion, SelectListFirstElementType.Select, string.Empty, false) });
                message.data = data.FirstOrDefault();
                return Json(message, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Typeahead for products stocked in the current warehouse; id is the BienAlmacenId, so
        /// later calls such as GetProductoById work with the warehouse stock row, not the product
        /// id.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetProductoAsync(string query)
        {
            JsonResultMessage message = new JsonResultMessage();
            var filters = new Dictionary<string, object>();
            try
            {
                int almacenId = GetAlmacenId();
                var producto = await bienAlmacenService.ListarBienAlmacen(query, almacenId);
                var data = producto.Select(f => new { id = f.BienAlmacenId, name = f.BienServicioDTO.Descripcion });
                message.data = data;
                return Json(message);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Synchronous lookup of one warehouse stock row by BienAlmacenId. It returns the whole
        /// matching sequence, not a single object, so the client reads the first element.
        /// </summary>
        [HttpPost]
        public JsonResult GetProductoById(int id)
        {
            JsonResultMessage message = new JsonResultMessage();
            var filters = new Dictionary<string, object>();

            try
            {
                filters.Add("bienAlmacenId", id);
                var producto = bienAlmacenService.ListarBienAlmacen(filters);

                // Code, description, unit and brand come from the attached BienServicioDTO, which
                // must be loaded for every row.
                var data = producto.Select(f => new { BienAlmacenId = f.BienAlmacenId, BienServicioId = f.BienServicioId, Codigo = f.BienServicioDTO.Codigo, Descripcion = f.BienServicioDTO.Descripcion, UnidadMedidaId = f.BienServicioDTO.UnidadMedidaId, MarcaId = f.BienServicioDTO.MarcaId });

                message.data = data;
                return Json(message);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills every drop-down the form and tray need; called by both Bandeja and the GET Create.
        /// </summary>
        private void PopulateDropList()
        {
            var filters = new Dictionary<string, object>();
            // This one filter, active state only, is reused for the next seven catalog lookups.
            filters.Add("estado", EstadoConstante.ACTIVO);
            var listFormaPago = _formaPagoService.ListarFormaPago(filters);
            ViewBag.FormaPago = WebHelper.ToSelectListItem(listFormaPago, x => x.FormaPagoId.ToString(), x => x.Nombre);
            var docComerciaList = _docComercialService.SearchFor(filters).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = WebHelper.ToSelectListItem(docComerciaList, x => x.DocumentoComercialId.ToString(), x => x.Nombre);

            var almacenList = _almacenService.SearchFor(filters).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem(almacenList, x => x.AlmacenId.ToString(), x => x.Nombre);

            var TipoMovimimentoList = _tipoMovimientoService.SearchFor(filters).Cast<TipoMovimientoDTO>().ToList();
            ViewBag.TipoMovimimentoList = WebHelper.ToSelectListItem(TipoMovimimentoList, x => x.TipoMovimientoId.ToString(), x => x.Nombre);

            var tipoOperacionList = _tipoOperacionService.SearchFor(filters).Cast<TipoOperacionDTO>().ToList();
            ViewBag.TipoOperacionList = WebHelper.ToSelectListItem(tipoOperacionList, x => x.TipoOperacionId.ToString(), x => x.Nombre);

            var MonedaList = _monedaService.SearchFor(filters).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem(MonedaList, x => x.MonedaId.ToString(), x => x.Nombre);

            var ImpuestoList = _impuestoService.SearchFor(filters).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem(ImpuestoList, x => x.ImpuestoId.ToString(), x => x.Nombre);

            var TipoPrecioList = tipoPrecioService.SearchFor(filters).Cast<TipoPrecioDTO>().ToList();
            ViewBag.TipoPrecioList = WebHelper.ToSelectListItem(TipoPrecioList, x => x.TipoPrecioId.ToString(), x => x.Nombre);

            // The series list gets its own filter: current warehouse plus document code "900", so
            // only series for this document type in this warehouse are offered.
            filters = new Dictionary<string, object>();
            filters.Add("almacenId", GetAlmacenId());
            
            filters.Add("codigo", "900");
            var SerieList = serieService.ListarSerie(filters);
            ViewBag.SerieList = WebHelper.ToSelectListItem(SerieList, x => x.SerieId.ToString(), x => x.NumeroSerie,SelectListFirstElementType.None,string.Empty,true);

            // Sets the format list with A4 first; Bandeja overwrites this value after calling this
            // method.
            ViewBag.ListFormato = new List<SelectListItem>
            {
                new SelectListItem(){Value = "A4", Text = "Tamaño A4"},
                new SelectListItem(){Value = "A5", Text = "Tamaño A5"},
                new SelectListItem(){Value = "TC", Text = "Tamaño Ticket"}
            };

            // Empty filter, so every sale form is listed regardless of state.
            filters = new Dictionary<string, object>();
            var FormaVenta = _formaVentaService.ListarFormaVenta(filters);
            ViewBag.FormaVenta = WebHelper.ToSelectListItem(FormaVenta, x => x.FormaVentaId.ToString(), x => x.Nombre,SelectListFirstElementType.Select,string.Empty,false);

            // Both guide lists are derived in memory from the already loaded document list by
            // trimmed code, "09" and "72", so no extra query runs; trimming lets padded codes
            // match.
            ViewBag.ListGuiaRemiten = WebHelper.ToSelectListItem(docComerciaList.Where(a => a.Codigo.TrimEnd().Equals("09")).ToList(), x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Select, string.Empty, true);
            ViewBag.ListGuiaTransporte = WebHelper.ToSelectListItem(docComerciaList.Where(a => a.Codigo.TrimEnd().Equals("72")).ToList(), x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Select, string.Empty, true);
        }

        /// <summary>
        /// Returns all units of measure as a bare id/name array, not wrapped in JsonResultMessage
        /// like the neighbouring actions, so callers read the array directly.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage message = new JsonResultMessage();
            var filters = new Dictionary<string, object>();
            try
            {
                var listarUnidadMedida = unidadMedidaService.ListarUnidadMedida(filters);
                var data = listarUnidadMedida.AsEnumerable().Select(f => new { id = f.UnidadMedidaId, name = f.Nombre });
                return Json(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves a note. ValidateInput(false) lets posted JSON strings contain markup-like
        /// characters, and ValidateAntiForgeryToken rejects posts without the form's token.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            var jsonResult = new JsonResultMessage();
            var pedidoDTO = new OrdenDTO();
            try
            {

                // Header and totals are parsed first, then items and installments; a missing key
                // or bad number in any part throws and ends in the catch below before anything is
                // saved.
                pedidoDTO = CargarPedidoDTO(collection);

                pedidoDTO.OrderItemList = ListPedidoItem(collection);
                pedidoDTO.FormaCancelacionDTOs = FormaCancelacion(collection);

                // EditAction "1" inserts through InsertarNotaVenta and "2" updates through
                // ActualizarBoleta. Any other value calls no service and returns the response with
                // no message set.
                switch (collection.EditAction)
                {
                    case "1":
                        await _pedidoService.InsertarNotaVenta(pedidoDTO);
                        jsonResult.message = "Nota de venta grabado exitosamente.";
                        break;
                    case "2":
                        await _pedidoService.ActualizarBoleta(pedidoDTO);
                        jsonResult.message = "Nota de venta actualizado exitosamente.";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and returned as success false with the exception text, so
                // the client always gets JSON instead of an error page.
                Logger.Error(ex);
                jsonResult.success = false;
                jsonResult.message = ex.Message;
            }

            return Json(jsonResult);
        }
        #endregion Metodo Mantenimiento

        #region Forma Cancelacion 

        /// <summary>
        /// Turns the posted Form string into installment rows; a null or empty Form yields an empty
        /// list, so a note can be saved without installments.
        /// </summary>
        private List<FormaCancelacionDTO> FormaCancelacion(JsonHeader jsonHeader)
        {
            var formaCancelacionDTOs = new List<FormaCancelacionDTO>();
            if (!string.IsNullOrEmpty(jsonHeader.Form))
            {
                var formaCancelacionDTO = fnJsonCuotas(jsonHeader.Form);
                return formaCancelacionDTO;
            }
            return formaCancelacionDTOs;
        }

        /// <summary>
        /// Parses an installment form whose property names are prefixed with a row key and an
        /// underscore, and builds one FormaCancelacionDTO per prefix.
        /// </summary>
        public List<FormaCancelacionDTO> fnJsonCuotas(string json)
        {
            var parameter = new List<FormaCancelacionDTO>();
            if (!string.IsNullOrEmpty(json))
            {
                var jsonObject = JObject.Parse(json);
                // Every property at any depth is grouped by the text before the first underscore.
                // For example, {"0_FormaPagoId":"3","0_ValorTotal":"50","1_FormaPagoId":"4"}
                // yields groups "0" and "1".
                var t = jsonObject.Descendants().OfType<JProperty>().GroupBy(a => a.Name.Split('_')[0], (key, g) => new { key = key, grp = g });
                try
                {
                    foreach (var items in t)
                    {
                        if (items.grp != null && items.grp.Count() > 0)
                        {
                            string path = "{";
                            foreach (var j in items.grp)
                            {
                                // The part after the underscore becomes the key. Double quotes in
                                // values are turned into spaces and backslashes are removed so the
                                // hand-built string stays parseable. Group "0" above becomes
                                // {"FormaPagoId": "3","ValorTotal": "50"}.
                                path = path + @"""" + j.Name.Split('_')[1] + @""": """ + j.Value?.ToString()?.Replace('"', ' ').Replace("\\", String.Empty) + @""",";
                            }
                            // Drops the trailing comma left by the last property before closing
                            // the object.
                            path = path.Substring(0, path.Length - 1);
                            path = path + "}";
                            var res = JsonConvert.DeserializeObject<FormaCancelacionDTO>(path);
                            parameter.Add(res);
                        }
                    }
                }
                catch (Exception)
                {
                    // Reached when any step fails, for example a property name without an
                    // underscore, which makes Split('_')[1] throw. The whole input is then read as
                    // a single DTO with FechaVencimiento set to now. Rows added before the failure
                    // stay in the list.
                    var res = JsonConvert.DeserializeObject<FormaCancelacionDTO>(json);
                    res.FechaVencimiento = DateTime.Now;
                    parameter.Add(res);
                }
            }

            return parameter;
        }

        #endregion Forma Cancelacion 

        #region Metodos auxiliares privados

        /// <summary>
        /// Lists every brand as select items for the client's brand picker; errors are logged and
        /// then propagate.
        /// </summary>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            JsonResultMessage message = new JsonResultMessage();
            
            try
            {
                var filters = new Dictionary<string, object>();
                var marca = marcaService.ListarMarca(filters);
                var data = marca.AsEnumerable().Select(x => new SelectListItem { Value = x.MarcaId.ToString(), Text = x.Nombre });
                message.data = data;
                return Json(message, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Converts the posted Row array into order items. Every row must carry all the keys read
        /// below, and Estado is always set to active regardless of the input.
        /// </summary>
        private List<OrdenItemDTO> ListPedidoItem(JsonHeader collection)
        {
            var list = new List<OrdenItemDTO>();
            var jsonDetalle = WebHelper.JsonToArrayDictionary(collection.Row);
            foreach (var row in jsonDetalle)
            {
                // Convert.ToInt32 and Convert.ToDecimal turn a null value into 0, so a new line
                // posted with OrdenItemId null is sent with id 0.
                var pedidoDetalle = new OrdenItemDTO()
                {
                    OrdenItemId = Convert.ToInt32(row["OrdenItemId"]),
                    OrdenId = Convert.ToInt32(row["OrdenId"]),
                    BienServicioId = Convert.ToInt32(row["BienServicioId"]),
                    Descripcion = Convert.ToString(row["Descripcion"]),
                    TipoImpuestoId = Convert.ToInt32(row["TipoImpuestoId"]),
                    UnidadMedidaId = Convert.ToInt32(row["UnidadMedidaId"]),
                    MarcaId = Convert.ToInt32(row["MarcaId"]),
                    Cantidad = Convert.ToDecimal(row["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(row["ValorUnitario"]),
                    PorcentajeDescuento = Convert.ToDecimal(row["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(row["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(row["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(row["ImporteTotal"]),
                    Estado = EstadoConstante.ACTIVO
                };
                list.Add(pedidoDetalle);
            }
            return list;
        }

        /// <summary>
        /// Builds the order header: Header supplies the fields the user edits, Detail supplies the
        /// totals, and the base controller supplies the session context.
        /// </summary>
        private OrdenDTO CargarPedidoDTO(JsonHeader collection)
        {
            var cabecera = WebHelper.JsonToDictionary(collection.Header);
            var total = WebHelper.JsonToDictionary(collection.Detail);

            var pedidoCompraDTO = new OrdenDTO();

            // OrdenId is read only when editing; for a new note it keeps its default, so the
            // header need not contain a valid id.
            if (collection.EditAction == "2")
            {
                pedidoCompraDTO.OrdenId = Convert.ToInt32(cabecera["OrdenId"]);
            }
            pedidoCompraDTO.SerieId = Convert.ToInt32(cabecera["SerieId"]);
            pedidoCompraDTO.Codigo = cabecera["Codigo"].ToString();
            pedidoCompraDTO.NumeroOrdenCompra = cabecera["NumeroOrdenCompra"].ToString();
            pedidoCompraDTO.NumeroCotizacion = cabecera["NumeroCotizacion"].ToString();

            // Client and address are optional: they are set only when the key exists and is
            // non-empty, otherwise they stay unset.
            if (cabecera.ContainsKey("ClienteId") && !string.IsNullOrEmpty(cabecera["ClienteId"]))
            {
                pedidoCompraDTO.ClienteId = Convert.ToInt32(cabecera["ClienteId"]);
            }
            pedidoCompraDTO.Pasarela = "0";
            pedidoCompraDTO.FechaEmision = Convert.ToDateTime(cabecera["FechaEmision"]);
            // Delivery date falls back to the emission date when left blank. Both dates are parsed
            // with the server's current culture.
            pedidoCompraDTO.FechaEntrega = string.IsNullOrEmpty(cabecera["FechaEntrega"]) ? pedidoCompraDTO.FechaEmision : Convert.ToDateTime(cabecera["FechaEntrega"]);
            pedidoCompraDTO.DocumentoComercialId = Convert.ToInt32(cabecera["DocumentoComercialId"]);
            pedidoCompraDTO.TipoMovimientoId = Convert.ToInt32(cabecera["TipoMovimientoId"]);
            pedidoCompraDTO.TipoOperacionId = Convert.ToInt32(cabecera["TipoOperacionId"]);
            pedidoCompraDTO.MonedaId = Convert.ToInt32(cabecera["MonedaId"]);
            pedidoCompraDTO.TipoPrecioId = Convert.ToInt32(cabecera["TipoPrecioId"]);
            pedidoCompraDTO.FormaPagoId = Convert.ToInt32(cabecera["FormaPagoId"]);
            pedidoCompraDTO.ImpuestoId = Convert.ToInt32(cabecera["ImpuestoId"]);
            pedidoCompraDTO.Observacion = cabecera["Observacion"].ToString().Trim();

            if (cabecera.ContainsKey("DireccionId") && !string.IsNullOrEmpty(cabecera["DireccionId"]))
            {
                pedidoCompraDTO.DireccionId = Convert.ToInt32(cabecera["DireccionId"]);
            }

            // Period, user, branch and warehouse always come from the session, not from the posted
            // header.
            pedidoCompraDTO.PeriodoEmpresaId = GetPeriodoEmpresaId();
            pedidoCompraDTO.PersonalId = GetPersonalUsuarioId();
            pedidoCompraDTO.SucursalId = GetSucursalId();
            pedidoCompraDTO.AlmacenId = GetAlmacenId();
            // The cash box is chosen for the posted currency, so MonedaId must be set before this
            // call.
            pedidoCompraDTO.CajaChicaId = GetCajaChica(Convert.ToInt32(pedidoCompraDTO.MonedaId));
            pedidoCompraDTO.Anulado = EstadoConstante.ACTIVO;
            pedidoCompraDTO.Operacion = ConceptoConstant.VENTAS;
            pedidoCompraDTO.Concepto = string.Empty;
            pedidoCompraDTO.Formato = cabecera["Formato"].ToString();
            // Totals are taken as posted in Detail and are not recomputed from the items in this
            // method.
            pedidoCompraDTO.SubTotal = Convert.ToDecimal(total["SubTotal"]);
            pedidoCompraDTO.TotalExonerado = Convert.ToDecimal(total["TotalExonerado"]);
            pedidoCompraDTO.TotalInafecto = Convert.ToDecimal(total["TotalInafecto"]);
            pedidoCompraDTO.Descuento = Convert.ToDecimal(total["Descuento"]);
            pedidoCompraDTO.TotalImpuesto = Convert.ToDecimal(total["TotalImpuesto"]);
            pedidoCompraDTO.TotalPedido = Convert.ToDecimal(total["TotalPedido"]);
            pedidoCompraDTO.TipoCambio = Convert.ToDecimal(cabecera["TipoCambio"]);

            // Called last, once every other field of the DTO is filled.
            AuditDTO(pedidoCompraDTO);
            return pedidoCompraDTO;
        }

        /// <summary>
        /// Price list for the products in the view model. The warehouse and pasarela are set on the
        /// server, overriding whatever the client posted, and the model is passed to the service
        /// under the key "bienPrecio".
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage message = new JsonResultMessage();
            var dict = new Dictionary<string, object>();

            try
            {
                viewModel.almacenId = GetAlmacenId();
                viewModel.pasarela = "0";
                dict.Add("bienPrecio", viewModel);
                var listaPrecio = await bienPrecioService.ListarBienPrecios(dict);
                message.data = listaPrecio;
                return Json(message, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                message.message = ex.Message;
                message.success = false;
            }
            return Json(message);
        }



        #endregion

        #region CRUD

        /// <summary>
        /// Resolves an operation-type code to its id; the result is dereferenced directly, so an
        /// unknown code throws.
        /// </summary>
        private int TipoOperacion(string codigo)
        {
            var objTipoOperacion = _tipoOperacionService.GetTipoOperacion(codigo);
            return objTipoOperacion.TipoOperacionId;
        }

        [HttpPost]
        public JsonResult Delete(int id)
        {
            return Json(string.Empty);
        }

        /// <summary>
        /// Despite the parameter name, the value is sent as the tipoMovimientoId filter. The
        /// resulting operation types are returned as select items whose value is the Codigo, not
        /// the id.
        /// </summary>
        [HttpPost]
        public JsonResult GetTipoOperacion(string codigo)
        {
            JsonResultMessage message = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object>
                {
                    {"tipoMovimientoId", codigo}
                };
                var ListTipoOperacion = _tipoOperacionService.SearchFor(filters).Cast<TipoOperacionDTO>().ToList();
                message.data = WebHelper.ToSelectListItem(ListTipoOperacion, x => x.Codigo.ToString(), x => x.Nombre);
            }
            catch (Exception ex)
            {
                message.message = ex.Message;
                message.success = false;
            }

            return Json(message, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Streams a PDF of one note. ordenId must be numeric, because the empty default makes
        /// Convert.ToInt32 throw; requestId appears only in the trace log.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string requestId, string ordenId = "", string format = "")
        {
            Logger.Trace("Inicio:: Reporte" + requestId);
            try
            {
                byte[] byteArray = null;
                Stream stream = null;
                var report = _pedidoItemService.ReporteNotaVenta(Convert.ToInt32(ordenId));

                ReportSharp reportSharp = new ReportSharp();

                // TC renders the ticket layout and A4 the page layout. Any unrecognized format
                // leaves stream null, which FileStreamResult rejects, and that exception is logged
                // and rethrown.
                switch (format)
                {
                    case "TC":
                        byteArray = reportSharp.ReportTicket(report);
                        stream = new MemoryStream(byteArray);
                        break;
                    case "A4":
                        byteArray = reportSharp.ReportNotaVentaA4(report);
                        stream = new MemoryStream(byteArray);
                        break;
                    case "A5":
                        byteArray = reportSharp.ReportNotaVentaA4(report);
                        stream = new MemoryStream(byteArray);
                        break;
                }
                return new FileStreamResult(stream, "application/pdf");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Prepares the brand and category drop-downs for the product edit partial; both lookups
        /// use an empty filter, so every entry is listed.
        /// </summary>
        [HttpGet]
        public ActionResult ProductoEdit()
        {
            var filters = new Dictionary<string, object>();
            var marca = marcaService.ListarMarca(filters);
            ViewBag.ListarMarca = WebHelper.ToSelectListItem(marca, x => x.MarcaId.ToString(), x => x.Nombre);
            var categoria = categoriaService.ListarCategoria(filters);
            ViewBag.LstCategoria = WebHelper.ToSelectListItem(categoria, x => x.CategoriaId.ToString(), x => x.Nombre);
            return PartialView();
        }
        #endregion

        /// <summary>
        /// Deletes one stored item at once, separately from saving the note, so the removal is kept
        /// even if the note is never saved afterwards.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteItem(string id)
        {
            var jsonResponse = new JsonResultMessage();
            try
            {
                _pedidoItemService.DeleteItem(Convert.ToInt32(id));
                jsonResponse.message = "Se elimino existosamente";
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                jsonResponse.success = false;
                jsonResponse.message = ex.Message;
            }

            return Json(jsonResponse);
        }

        /// <summary>
        /// Renders the saved installments of an order in the FormaPagosDetalle view.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult FormaCancelacion(string ordenId)
        {
            var filters = new Dictionary<string, object>();
            filters.Add("estado", "A");
            var formaPago = _formaPagoService.ListarFormaPago(filters);
            // ordenId is added to the same dictionary that already holds estado "A", so the
            // sale-form and installment lookups receive both keys.
            filters.Add("ordenId", ordenId);
            var formaVenta = _formaVentaService.ListarFormaVenta(filters);
            var formaCancelacionDTOs = _formaCancelacionService.ListarFormaCancela(filters);
            // Each installment gets FormaPago copied from its sale form's code and its own select
            // list with its current FormaVentaId preselected; FormaVentaDTO must be loaded.
            formaCancelacionDTOs.ToList().ForEach(c =>
            {
                c.FormaPago = c.FormaVentaDTO.Codigo;
                c.LstFormaVenta = WebHelper.ToSelectListItem(formaVenta, x => x.FormaVentaId.ToString(), x => x.Nombre,
                    SelectListFirstElementType.Select, c.FormaVentaId.ToString(), true);
            });

            return PartialView("FormaPagosDetalle", formaCancelacionDTOs);
        }

        /// <summary>
        /// Builds equal installment rows for a payment form. An empty formaPagoId returns an empty
        /// list to the same view.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult FormaPagosDetalle(string formaPagoId, string monto, string cantidad)
        {
            var filters = new Dictionary<string, object>();
            var formaCancelacionDTOs = new List<FormaCancelacionDTO>();
            if (!String.IsNullOrEmpty(formaPagoId))
            {
                filters.Add("estado", "A");
                var formaPagoDTO = _formaPagoService.GetById(Convert.ToInt32(formaPagoId));
                var listFormaVenta = _formaVentaService.ListarFormaVenta(filters);
                // Row count is 1 when cantidad is "0", otherwise cantidad plus one. For example,
                // monto "300" with cantidad "2" gives 3 rows of 100 each. cantidad must be
                // numeric.
                int totalRows = cantidad == "0" ? Convert.ToInt32(1) : Convert.ToInt32(cantidad) + 1;
                // No rounding is applied, so 100 over 3 rows gives a repeating decimal in every
                // row.
                var montoCalculo = Convert.ToDecimal(monto) / totalRows;

                for (int i = 1; i <= totalRows; i++)
                {
                    var formaCancelacionDTO = new FormaCancelacionDTO();
                    formaCancelacionDTO.FormaPago = formaPagoDTO.Codigo;
                    formaCancelacionDTO.FormaPagoId = Convert.ToInt32(formaPagoId);
                    // The sale form is matched by having the same code as the payment form; when
                    // none matches, FormaVentaId keeps its default and nothing is preselected.
                    if (listFormaVenta.FirstOrDefault(c=>c.Codigo== formaPagoDTO.Codigo)!=null)
                    {
                        formaCancelacionDTO.FormaVentaId = listFormaVenta.FirstOrDefault(c => c.Codigo == formaPagoDTO.Codigo)
                        .FormaVentaId;
                    }
                    formaCancelacionDTO.FechaVencimiento = DateTime.Now;
                    formaCancelacionDTO.ValorTotal = montoCalculo;
                    // Each row stores the row count: 1 when cantidad is "0", otherwise totalRows,
                    // which is 3 in the example above.
                    formaCancelacionDTO.Cantidad = Convert.ToInt32(cantidad == "0" ? "1" : totalRows.ToString());
                    formaCancelacionDTO.LstFormaVenta = WebHelper.ToSelectListItem(listFormaVenta, x => x.FormaVentaId.ToString(), x => x.Nombre, SelectListFirstElementType.Select, formaCancelacionDTO.FormaVentaId.ToString(), true);
                    formaCancelacionDTOs.Add(formaCancelacionDTO);
                }
                return PartialView(formaCancelacionDTOs);
            }

            return PartialView(formaCancelacionDTOs);
        }
    }
}
