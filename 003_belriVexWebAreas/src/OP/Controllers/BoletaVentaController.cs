/*
 * Serves the pages and AJAX calls for the sales documents that this controller lists and saves
 * with the document code "03". Read-only endpoints query the order, item, product, client and
 * catalog services and shape the results into grid payloads or select-widget lists. Create (GET)
 * builds the form model, either with defaults or from a stored order, and fills ViewBag dropdowns
 * through PopulateDropList and ListarCliente. Create (POST) unpacks the posted header, totals,
 * item rows and payment form into one OrdenDTO, then inserts or updates it. Reporte renders a
 * stored order as a PDF, and the two payment partials build instalment rows. Warehouse, period,
 * branch and user ids come from helpers on AppController, so every call depends on the current
 * user's context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Web.Mvc;
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services;
using belriVex.Service;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using belriVex.Services.ITextReport;
using belriVex.Services.Contratos;
using belriVex.Web.Models;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Has no state of its own beyond the injected services, so each action is independent apart
    /// from the ViewBag entries it fills for its own view.
    /// </summary>
    public class BoletaVentaController : AppController
    {
        /// <summary>
        /// Only Reporte writes to this logger: a trace on entry and the exception on failure.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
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
        private readonly IMarcaService marcaService;
        private readonly IServiceClient serviceClient;
        private readonly ICategoriaService categoriaService;
        private readonly IFormaVentaService _formaVentaService;
        private readonly IFormaCancelacionService _formaCancelacionService;
        private readonly IDireccionService direccionService;

        /// <summary>
        /// Read once when the type is initialised and shared by all requests. Create passes it as
        /// the currency code when it picks the default MonedaId, so if the setting is missing that
        /// lookup gets a null code.
        /// </summary>
        private static readonly string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        /// <summary>
        /// The IUsuarioService argument is not stored here and is only passed to the base class.
        /// All other services are kept in readonly fields for the actions below.
        /// </summary>
        public BoletaVentaController(
            IOrdenService pedidoService,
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
            IMarcaService marcaService,
            IFormaCancelacionService formaCancelacionService,
            IDireccionService direccionService)
            : base(usuarioService)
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
            _formaVentaService = formaVentaService;
            _formaCancelacionService = formaCancelacionService;
            this.tipoPrecioService = tipoPrecioService;
            this.bienAlmacenService = bienAlmacenService;
            this.parametroSistemaService = parametroSistemaService;
            this.serieService = serieService;
            this.unidadMedidaService = unidadMedidaService;
            this.bienPrecioService = bienPrecioService;
            this.marcaService = marcaService;
            this.categoriaService = categoriaService;
            this.serviceClient = serviceClient;
            this.direccionService = direccionService;
        }

        #region Metodos
        /// <summary>
        /// Returns the list page. It needs the same dropdowns as the edit form, so it reuses
        /// PopulateDropList.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            PopulateDropList();
            // This must run after PopulateDropList, which also sets ListFormato. Running second
            // replaces that list, so the list page offers Ticket first while the edit form offers
            // A4 first.
            ViewBag.ListFormato = new List<SelectListItem>() {
                new SelectListItem {  Value="TC" , Text = "Ticket"},
                new SelectListItem {  Value="A4" , Text = "A4"},
                new SelectListItem {  Value="A5" , Text = "A5"}
            };
            return PartialView();
        }

        /// <summary>
        /// Each filter is sent to ListarPedido only when it is non-empty, so an empty field means
        /// "no restriction" rather than "match empty".
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string docComercialId)
        {
            var lista = new Dictionary<string, Object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    lista.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    lista.Add("fechaPedido", fechaPedido);
                }

                if (!string.IsNullOrEmpty(razonSocial))
                {
                    lista.Add("razonSocial", razonSocial);
                }

                if (!string.IsNullOrEmpty(docComercialId))
                {
                    lista.Add("docComercialId", docComercialId);
                }

                // These three criteria are always added: the fixed document code plus the user's
                // warehouse and period. Orders from other warehouses or periods are therefore
                // never listed here, whatever filters the caller sends.
                lista.Add("documento", "03");
                lista.Add("almacenId", UsuarioAlmacenId());
                lista.Add("periodoEmpresaId", GetPeriodoEmpresaId());
                var pedidos = _pedidoService.ListarPedido(lista);

                #region Resultado
                int index = 1;
                // Grid payload: rowCount holds the real number of rows, while both iTotal fields
                // are the constant 1. Each row's fields are nested under "cell".
                var result = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    rowCount = pedidos.Count,
                    data = (from f in pedidos.AsEnumerable()
                            select new
                            {
                                // The counter is captured by the query and advances as ToArray
                                // enumerates it, so rows are numbered 1, 2, 3 in the order the
                                // service returned them.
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
                                    DocumentoVenta = f.DocumentoComercialDTO?.Nombre,
                                    TipoOperacionNombre = f.TipoOperacionDTO?.Nombre,
                                    CodigoFormaPago = f.FormaPagoDTO?.Codigo,
                                    TipoFormaPago = f.FormaPagoDTO?.Nombre,
                                    Fecha = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                                    FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                                    f.Cliente,
                                    Simbolo = f.MonedaDTO.Simbolo,
                                    f.TotalImpuesto,
                                    f.Cantidad,
                                    f.TotalPedido,
                                }
                            }).ToArray()
                };
                #endregion
                return Json(result);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// With no ordenId the criteria dictionary stays empty, and SearchFor receives no order
        /// filter at all.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenId)
        {
            var lista = new Dictionary<string, Object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenId))
                {
                    lista.Add("ordenId", ordenId);
                }

                // SearchFor returns an untyped sequence, so each element is cast to OrdenItemDTO.
                // An element of another type would make the cast throw.
                var pedidoItems = _pedidoItemService.SearchFor(lista).Cast<OrdenItemDTO>().ToList();

                #region Resultado
                int index = 1;
                // Item values take priority and product values fill gaps. For example, an item
                // with a null UnidadMedidaId and a product unit of 4 is sent with unit 4, and an
                // empty or null Descripcion falls back to the product description.
                var result = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    rowCount = pedidoItems.Count(),
                    data = (from f in pedidoItems.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    f.OrdenItemId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    TipoImpuestoId = f.TipoImpuestoId ?? f.BienServicioDTO.TipoImpuestoId,
                                    TipoImpuesto = f.BienServicioDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                                    Descripcion = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    UnidadMedidaId = f.UnidadMedidaId ?? f.BienServicioDTO.UnidadMedidaId,
                                    f.MarcaId,
                                    f.Cantidad,
                                    f.PorcentajeDescuento,
                                    f.ValorUnitario,
                                    f.ValorDescuento,
                                    f.ImporteDescuento,
                                    f.ImporteTotal,
                                }
                            }).ToArray()
                };
                #endregion
                return Json(result);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses ListarOrdenItem rather than SearchFor, and takes the tax id and trimmed tax code
        /// from the product, not from the item.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenId)
        {
            var lista = new Dictionary<string, Object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenId))
                {
                    lista.Add("ordenId", ordenId);
                }

                var pedidoItems = _pedidoItemService.ListarOrdenItem(lista);

                #region Resultado
                int index = 1;
                // Dereferences BienServicioDTO and its TipoImpuestoDTO for every row, so each
                // returned item must carry its product and that product its tax type.
                var result = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    rowCount = pedidoItems.Count(),
                    data = (from f in pedidoItems.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    f.OrdenItemId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    TipoImpuestoId = f.BienServicioDTO.TipoImpuestoId,
                                    TipoImpuesto = f.BienServicioDTO.TipoImpuestoDTO.Codigo?.Trim(),
                                    Descripcion = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    UnidadMedidaId = f.UnidadMedidaId ?? f.BienServicioDTO.UnidadMedidaId,
                                    f.MarcaId,
                                    f.Cantidad,
                                    f.PorcentajeDescuento,
                                    f.ValorUnitario,
                                    f.ValorDescuento,
                                    f.ImporteDescuento,
                                    f.ImporteTotal,
                                }
                            }).ToArray()
                };
                #endregion
                return Json(result);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Searches stocked products. Each optional filter is added only when non-empty, and the
        /// lookup is always scoped to the current warehouse.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarProducto(string codigo, string codigoComercial, string marcaId, string categoriaId, string numeroLote, string descripcion)
        {
            var lista = new Dictionary<string, Object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    lista.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    lista.Add("codigoComercial", codigoComercial);
                }

                if (!string.IsNullOrEmpty(marcaId))
                {
                    lista.Add("marcaId", marcaId);
                }

                if (!string.IsNullOrEmpty(categoriaId))
                {
                    lista.Add("categoriaId", categoriaId);
                }

                if (!string.IsNullOrEmpty(numeroLote))
                {
                    lista.Add("numeroLote", numeroLote);
                }

                if (!string.IsNullOrEmpty(descripcion))
                {
                    lista.Add("descripcion", descripcion);
                }

                // Uses GetAlmacenId, whereas ListarBandeja and Create scope with UsuarioAlmacenId.
                lista.Add("almacenId", GetAlmacenId());
                var productos = await bienAlmacenService.ListarProductos(lista);

                #region Resultado
                int index = 1;
                var result = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    rowCount = productos.Count(),
                    data = (from f in productos.AsEnumerable()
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
                                    f.StockMinimo
                                }
                            }).ToArray()
                };
                #endregion
                return Json(result);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// editAction "1" builds a new document with defaults and editAction "2" loads an existing
        /// one. Any other value renders an empty OrdenDTO with IsNew true. In every case
        /// PopulateDropList runs before the view is returned.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public async Task<ActionResult> Create(string editAction, string ordenId)
        {
            var ordenDTO = new OrdenDTO();
            var ListaParam = new Dictionary<string, object>();
            try
            {
                ViewBag.IsNew = true;

                switch (editAction)
                {
                    // Each default id below comes from a lookup by fixed code whose result is
                    // dereferenced immediately. A code missing from its catalog therefore fails
                    // the whole request through the catch block.
                    case "1":
                        ViewBag.Title = "Nuevo Registro de Boletas";
                        ordenDTO.FechaEmision = DateTime.Now;
                        ordenDTO.AlmacenId = UsuarioAlmacenId();
                        ordenDTO.DocumentoComercialId = UsuarioAlmacenId();
                        ordenDTO.EditAction = editAction;
                        //preselectedItem
                        ordenDTO.DocumentoComercialId = _docComercialService.GetDocumentoComercial("03").DocumentoComercialId;
                        ordenDTO.TipoMovimientoId = _tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                        ordenDTO.TipoOperacionId = _tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                        ordenDTO.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                        ordenDTO.FormaPagoId = _formaPagoService.GetFormaPago("111").FormaPagoId;
                        ordenDTO.FormaVentaId = _formaVentaService.GetFormaVenta("111").FormaVentaId;
                        // Each criteria dictionary is recreated before it is reused, so a lookup
                        // never receives a key meant for an earlier one.
                        ListaParam.Add("codigo", _tipoMoneda);
                        ordenDTO.MonedaId = _monedaService.GetMoneda(ListaParam).MonedaId;
                        ListaParam = new Dictionary<string, object>();
                        ListaParam.Add("codigo", "N");
                        ordenDTO.ImpuestoId = _impuestoService.GetImpuesto(ListaParam).ImpuestoId;
                        // MontoImpuesto comes from ImpuestoNacional on the base class,
                        // independently of the ImpuestoId chosen just above.
                        ordenDTO.MontoImpuesto = this.ImpuestoNacional();
                        ListaParam = new Dictionary<string, object>();
                        // Preselects the client whose document number is the fixed value. Its
                        // RazonSocial and ClienteId become the single option of ListarCliente, and
                        // its document number becomes the form's NumeroRuc.
                        ListaParam.Add("numeroDocumento", "11111111");
                        var proveedor = _proveedorService.GetCliente(ListaParam);

                        // When no such client exists, ListarCliente is not set here and NumeroRuc
                        // stays empty.
                        if (proveedor != null)
                        {
                            ViewBag.ListarCliente = new List<SelectListItem>() {
                                    new SelectListItem { Text = proveedor.RazonSocial, Value = proveedor.ClienteId.ToString() }
                            };
                            ordenDTO.NumeroRuc = proveedor.NumeroDocumento;
                        }

                        ListaParam = new Dictionary<string, object>();
                        ListaParam.Add("codigo", "0002");
                        // The default exchange rate is the numeric value of the system parameter
                        // with code "0002".
                        ordenDTO.TipoCambio = parametroSistemaService.GetParametroSistema(ListaParam).ValorNumerico;
                        // A new document starts with Envio "0" and FlagImpuesto "S". In edit mode
                        // FlagImpuesto is instead taken from the stored tax code.
                        ordenDTO.Envio = "0";
                        ordenDTO.FlagImpuesto = "S";
                        break;
                    case "2":
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Registro de Boletas";
                        // ordenId must parse as an integer, otherwise Convert.ToInt32 throws. The
                        // loaded order must have an ImpuestoDTO, because its code is read a few
                        // lines below.
                        ordenDTO = await _pedidoService.BuscarFacturaId(Convert.ToInt32(ordenId));
                        // NumeroRuc mirrors the stored client's document number, or is empty when
                        // the order has no client loaded.
                        ordenDTO.NumeroRuc = ordenDTO.ClienteDTO == null ? string.Empty : ordenDTO.ClienteDTO.NumeroDocumento;
                        ordenDTO.EditAction = editAction;
                        if (ordenDTO.ClienteDTO != null)
                        {
                            // Fills the client and address dropdowns for the stored client. Orders
                            // without a loaded client get neither list.
                            ListarCliente(ordenDTO.ClienteId);
                        }
                        ordenDTO.MontoImpuesto = this.ImpuestoNacional();
                        // TrimEnd removes trailing padding from the stored tax code before the
                        // view compares it as a flag.
                        ordenDTO.FlagImpuesto = ordenDTO.ImpuestoDTO.Codigo.TrimEnd();
                        // IsNew was set to false above and goes back to true unless EstadoLetra is
                        // "A". Only documents in state "A" reach the view with IsNew false.
                        if (ordenDTO.EstadoLetra != "A")
                        {
                            ViewBag.IsNew = true;
                        }
                        break;
                    default:
                        break;
                }

                PopulateDropList();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return PartialView(ordenDTO);
        }

        /// <summary>
        /// A null id does nothing. Otherwise it sets the client dropdown from BuscarPorCodigo and
        /// the address dropdown for that client, both built with the last flag of ToSelectListItem
        /// set to false.
        /// </summary>
        private void ListarCliente(int? id)
        {
            if (id != null)
            {
                var cliente = _proveedorService.BuscarPorCodigo(Convert.ToInt32(id));

                ViewBag.ListarCliente = WebHelper.ToSelectListItem(cliente, x => x.ClienteId.ToString(), x => x.Denominacion, SelectListFirstElementType.Selecionar, string.Empty, false);

                var ListaParam = new Dictionary<string, object>();
                ListaParam.Add("clienteId", id);
                var direcciones = direccionService.ListarDireccion(ListaParam);
                ViewBag.ListarDireccion = WebHelper.ToSelectListItem(direcciones, x => x.DireccionId.ToString(), x => x.NombreDireccion, SelectListFirstElementType.Selecionar, string.Empty, false);
            }
        }

        /// <summary>
        /// Both catalogs are queried with the same empty criteria dictionary, so every brand and
        /// category is listed.
        /// </summary>
        [HttpGet]
        public ActionResult ProductoEdit()
        {
            var listaParam = new Dictionary<string, object>();
            var marcas = this.marcaService.ListarMarca(listaParam);
            ViewBag.ListarMarca = WebHelper.ToSelectListItem(marcas, x => x.MarcaId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var categorias = this.categoriaService.ListarCategoria(listaParam);
            ViewBag.LstCategoria = WebHelper.ToSelectListItem(categorias, x => x.CategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            return PartialView();
        }

        /// <summary>
        /// Returns select-widget options {id, text} for clients matching the query text.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var criterios = new Dictionary<string, object>();
                criterios.Add("query", query);
                // The company filter is added only when SysMaster is false, so master users search
                // clients across all companies.
                if (!this.SysMaster()) { criterios.Add("empresaId", GetEmpresaId()); }
                var cliente = await _proveedorService.ListarCliente(criterios);
                var selectList = cliente.Select(f => new { id = f.ClienteId, text = f.Denominacion });
                jsonResultMessage.data = selectList;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up clients by document number and returns only the first match as {id, ruc,
        /// razonSocial, direccion}. When nothing matches, data is null.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var cliente = await _proveedorService.BuscarPorRuc(numeroRuc);
                var clienteResult = cliente.AsEnumerable().Select(f => new { 
                    id = f.ClienteId, 
                    ruc = f.NumeroDocumento, 
                    razonSocial = f.RazonSocial == string.Empty ? f.Nombres + " " + f.ApellidoPaterno + " " + f.ApellidoMaterno : f.RazonSocial,
                    direccion = f.NombreVia
                });
                jsonResultMessage.data = clienteResult.FirstOrDefault();
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Like BuscarPorRuc but looks up by id. It also returns each client's addresses as a
        /// ready-made dropdown with no preselected value, taking only the first client.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var clientes = await _proveedorService.ListarProveedor(id);
                var clientsList = clientes.Select(f => new {
                    id = f.ClienteId,
                    ruc = f.NumeroDocumento,
                    razonSocial = f.RazonSocial,
                    direccion = f.NombreVia,
                    direccionVariasList = WebHelper.ToSelectListItem(f.DireccionDTOList, x => x.DireccionId.ToString(), x => x.NombreDireccion, SelectListFirstElementType.Selecionar, string.Empty, false)
                });
                jsonResultMessage.data = clientsList.FirstOrDefault();
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Searches stock rows of the current warehouse by text. The id returned is BienAlmacenId,
        /// not BienServicioId, so callers must resolve it through GetProductoById.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetProductoAsync(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            var criterios = new Dictionary<string, Object>();
            try
            {
                var almacenId = GetAlmacenId();
                var productos = await bienAlmacenService.ListarBienAlmacen(query, almacenId);
                var selectList = productos.Select(f => new { id = f.BienAlmacenId, text = f.BienServicioDTO.Descripcion });
                jsonResultMessage.data = selectList;
                return Json(jsonResultMessage);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns every stock row matching the BienAlmacenId, as a list rather than a single
        /// object, with the product id, code, description, unit and brand the item form needs.
        /// </summary>
        [HttpPost]
        public JsonResult GetProductoById(int id)
        {
            var jsonResultMessage = new JsonResultMessage();
            var criterios = new Dictionary<string, Object>();
            try
            {
                criterios.Add("bienAlmacenId", id);
                var productos = bienAlmacenService.ListarBienAlmacen(criterios);
                var selectList = productos.Select(f => new {
                    id = f.BienAlmacenId,
                    bienServicioId = f.BienServicioId,
                    codigo = f.BienServicioDTO.Codigo,
                    text = f.BienServicioDTO.Descripcion,
                    unidadMedidaId = f.BienServicioDTO.UnidadMedidaId,
                    marcaId = f.BienServicioDTO.MarcaId
                });
                jsonResultMessage.data = selectList;
                return Json(jsonResultMessage);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills every ViewBag list the edit and list views need. Callers must run it before
        /// rendering, and any later assignment to the same key replaces its value.
        /// </summary>
        private void PopulateDropList()
        {
            var listParam = new Dictionary<string, Object>();
            // One dictionary holding only the active-state filter is shared by the eight catalog
            // queries that follow, so each catalog lists only active entries.
            listParam.Add("estado", EstadoConstante.ACTIVO);
            var formaPagoDTOs = _formaPagoService.ListarFormaPago(listParam);
            ViewBag.FormaPago = WebHelper.ToSelectListItem(formaPagoDTOs, x => x.FormaPagoId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var docComercialList = _docComercialService.SearchFor(listParam).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = WebHelper.ToSelectListItem(docComercialList, x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var almacenList = _almacenService.SearchFor(listParam).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem(almacenList, x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var tipoMovimimentoList = _tipoMovimientoService.SearchFor(listParam).Cast<TipoMovimientoDTO>().ToList();
            ViewBag.TipoMovimimentoList = WebHelper.ToSelectListItem(tipoMovimimentoList, x => x.TipoMovimientoId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var tipoOperacionList = _tipoOperacionService.SearchFor(listParam).Cast<TipoOperacionDTO>().ToList();
            ViewBag.TipoOperacionList = WebHelper.ToSelectListItem(tipoOperacionList, x => x.TipoOperacionId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var monedaList = _monedaService.SearchFor(listParam).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem(monedaList, x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var impuestoList = _impuestoService.SearchFor(listParam).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem(impuestoList, x => x.ImpuestoId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            var tipoPrecioList = tipoPrecioService.SearchFor(listParam).Cast<TipoPrecioDTO>().ToList();
            ViewBag.TipoPrecioList = WebHelper.ToSelectListItem(tipoPrecioList, x => x.TipoPrecioId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);

            // Series are the only list scoped to the current warehouse and to the document code
            // "03". Their first element is the ALL option rather than the usual select prompt.
            listParam = new Dictionary<string, object>();
            listParam.Add("almacenId", GetAlmacenId());
            listParam.Add("codigo", "03");
            var serieDTOs = this.serieService.ListarSerie(listParam);
            ViewBag.SerieList = WebHelper.ToSelectListItem(serieDTOs, x => x.SerieId.ToString(), x => x.NumeroSerie, SelectListFirstElementType.ALL, string.Empty, true);
            ViewBag.ListFormato = new List<SelectListItem>() {
                new SelectListItem {  Value="A4" , Text = "Tamaño A4"},
                new SelectListItem {  Value="A5" , Text = "Tamaño A5"},
                new SelectListItem {  Value="TC" , Text = "Tamaño Ticket"}
            };
            // Forms of sale are listed with an empty filter, so inactive ones are included too.
            listParam = new Dictionary<string, object>();
            var formaVentaDTOs = _formaVentaService.ListarFormaVenta(listParam);
            ViewBag.FormaVenta = WebHelper.ToSelectListItem(formaVentaDTOs, x => x.FormaVentaId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty, false);
            // The two guide dropdowns reuse the active document list already loaded and keep only
            // entries whose trimmed Codigo equals "09" or "72". A document with a null Codigo
            // would make this filter throw.
            ViewBag.ListGuiaRemiten = WebHelper.ToSelectListItem(docComercialList.Where(a => a.Codigo.TrimEnd().Equals("09")).ToList(), x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty, true);
            ViewBag.ListGuiaTransporte = WebHelper.ToSelectListItem(docComercialList.Where(a => a.Codigo.TrimEnd().Equals("72")).ToList(), x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty, true);
        }

        /// <summary>
        /// Unlike most lookups here, this returns the bare {id, text} array rather than a
        /// JsonResultMessage wrapper, and it lists every unit because the criteria are empty.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var criterios = new Dictionary<string, Object>();
                var unidadMedidas = unidadMedidaService.ListarUnidadMedida(criterios);
                var selectResult = unidadMedidas.AsEnumerable().Select(f => new { id = f.UnidadMedidaId, text = f.Nombre });
                return Json(selectResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo Listar Persona Juridica
        /// </summary>
        /// <param name="numeroRuc"></param>
        /// <param name="razonSocial"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarProveedor(string numeroRuc, string razonSocial)
        {
            var lista = new Dictionary<string, Object>();
            try
            {
                if (!string.IsNullOrEmpty(numeroRuc))
                {
                    lista.Add("numeroRuc", numeroRuc);
                }

                if (!string.IsNullOrEmpty(razonSocial))
                {
                    lista.Add("razonSocial", razonSocial);
                }

                var proveedor = _proveedorService.SearchFor(lista).Cast<ClienteDTO>().ToList();

                #region Resultado
                // Rows are numbered after sorting by FechaCreacion newest first, so id 1 is always
                // the most recently created match.
                int index = 1;
                var result = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    rowCount = proveedor.Count,
                    data = (from f in proveedor.AsEnumerable().OrderByDescending(f => f.FechaCreacion)
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    f.ClienteId,
                                    f.RazonSocial,
                                    f.Telefono,
                                    f.Celular,
                                }
                            }).ToArray()
                };
                #endregion
                return Json(result);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The form posts a JsonHeader whose Header, Detail, Row and Form parts are unpacked
        /// separately. EditAction "1" inserts and "2" updates, and any other value saves nothing
        /// yet still returns a result. Every failure, including parse errors in the helpers, is
        /// returned as success false with the exception message.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var jsonResult = new JsonResultMessage();
            var ordenDTO = new OrdenDTO();
            try
            {
                // The header is built first, then the item rows and instalments are attached. A
                // conversion error in any of the three stops the save before the service is
                // called.
                ordenDTO = this.CargarPedidoDTO(collection);
                ordenDTO.OrderItemList = this.ListPedidoItem(collection);
                ordenDTO.FormaCancelacionDTOs = this.FormaCancelacion(collection);
                switch (collection.EditAction)
                {
                    case "1":
                        await _pedidoService.InsertarBoleta(ordenDTO);
                        jsonResult.message = "Comprobante grabado exitosamente.";
                        break;
                    // The success message is set before the update runs. If the update throws, the
                    // catch block replaces it.
                    case "2":
                        jsonResult.message = "Comprobante actualizado exitosamente.";
                        await _pedidoService.ActualizarBoleta(ordenDTO);
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                jsonResult.success = false;
                jsonResult.message = ex.Message;
            }

            return Json(jsonResult);
        }

        /// <summary>
        /// An empty or null Form yields an empty list, so the document is saved without
        /// instalments. Otherwise fnJsonCuotas does the parsing.
        /// </summary>
        private List<FormaCancelacionDTO> FormaCancelacion(JsonHeader jsonHeader)
        {
            List<FormaCancelacionDTO> formaCancelacionDTOs = new List<FormaCancelacionDTO>();
            if (!string.IsNullOrEmpty(jsonHeader.Form))
            {
                var lis = this.fnJsonCuotas(jsonHeader.Form);
                return lis;
            }
            return formaCancelacionDTOs;
        }

        /// <summary>
        /// Turns a flat form object into instalment DTOs by grouping property names of the form
        /// prefix_field. For example, {"1_ValorTotal":"50","1_FormaPagoId":"3","2_ValorTotal":"50"}
        /// gives two DTOs: the first with ValorTotal 50 and FormaPagoId 3, the second with
        /// ValorTotal 50 only.
        /// </summary>
        public List<FormaCancelacionDTO> fnJsonCuotas(string json)
        {
            List<FormaCancelacionDTO> formaCancelacionDTOs = new List<FormaCancelacionDTO>();

            if (!string.IsNullOrEmpty(json))
            {
                var data = JObject.Parse(json);
                // Descendants includes properties at every nesting level, not only top-level ones.
                // The group key is the text before the first underscore.
                var groups = data.Descendants().OfType<JProperty>().GroupBy(a => a.Name.Split('_')[0], (key, g) => new { key, grp = g });

                try
                {
                    #region Producto
                    {
                        foreach (var item in groups)
                        {
                            if (item.grp != null && item.grp.Count() > 0)
                            {
                                // Each group is rebuilt as a small JSON object whose values are
                                // all strings, so Json.NET must convert them to the DTO's numeric
                                // and date types when deserialising.
                                var myJsonString = "{";
                                foreach (var grp in item.grp)
                                {
                                    // The field name is the text between the first and second
                                    // underscore. Double quotes in values become spaces and
                                    // backslashes are removed so the hand-built JSON stays
                                    // parseable. A property name with no underscore makes the [1]
                                    // index throw.
                                    myJsonString += $"\"{grp.Name.Split('_')[1]}\": \"{grp.Value?.ToString()?.Replace('"', ' ').Replace(@"\", string.Empty)}\",";
                                }
                                // Drops the trailing comma left by the loop before closing the
                                // object. Groups are never empty at this point, so there is always
                                // one comma to remove.
                                myJsonString = myJsonString.Substring(0, myJsonString.Length - 1);
                                myJsonString += @"}";
                                var detalleQuerySearch = JsonConvert.DeserializeObject<FormaCancelacionDTO>(myJsonString);
                                formaCancelacionDTOs.Add(detalleQuerySearch);
                            }
                        }
                    }
                    #endregion
                }
                catch (Exception)
                {
                    // Reached when a name has no underscore or a group fails to deserialise. The
                    // whole form is then read as one DTO dated now and appended after any DTOs
                    // already built.
                    var querySearch = JsonConvert.DeserializeObject<FormaCancelacionDTO>(json);
                    querySearch.FechaVencimiento = DateTime.Now;
                    formaCancelacionDTOs.Add(querySearch);
                }
            }


            return formaCancelacionDTOs;
        }

        /// <summary>
        /// BuscarPorCriterioMarca
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            // Returns every brand as SelectListItem objects inside a JsonResultMessage.
            var jsonResultMessage = new JsonResultMessage();
            try
            {

                var criterios = new Dictionary<string, Object>();
                var marcas = marcaService.ListarMarca(criterios);
                var selectResult = marcas.AsEnumerable().Select(x => new SelectListItem
                {
                    Value = x.MarcaId.ToString(),
                    Text = x.Nombre
                });
                jsonResultMessage.data = selectResult;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Each row must contain all the listed keys. With Convert, a null value becomes 0, while
        /// an empty string or non-numeric text throws FormatException. For example, a new row
        /// posted with OrdenItemId null is sent as item 0.
        /// </summary>
        private List<OrdenItemDTO> ListPedidoItem(JsonHeader collection)
        {
            List<OrdenItemDTO> detalleList = new List<OrdenItemDTO>();
            var jsonRowDictionaryArray = WebHelper.JsonToArrayDictionary(collection.Row);

            foreach (var row in jsonRowDictionaryArray)
            {
                var detalle = new OrdenItemDTO
                {
                    OrdenItemId = Convert.ToInt32(row["OrdenItemId"]),
                    OrdenId = Convert.ToInt32(row["OrdenId"]),
                    BienServicioId = Convert.ToInt32(row["BienServicioId"]),
                    Descripcion = Convert.ToString(row["Descripcion"]),
                    UnidadMedidaId = Convert.ToInt32(row["UnidadMedidaId"]),
                    Cantidad = Convert.ToDecimal(row["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(row["ValorUnitario"]),
                    PorcentajeDescuento = Convert.ToDecimal(row["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(row["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(row["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(row["ImporteTotal"]),
                    Estado = EstadoConstante.ACTIVO,
                };
                detalleList.Add(detalle);
            }
            return detalleList;
        }

        /// <summary>
        /// Keys read directly must be present in the posted header or detail. Optional ids are read
        /// only when present and non-empty. Context ids always come from the session helpers, never
        /// from the form.
        /// </summary>
        private OrdenDTO CargarPedidoDTO(JsonHeader collection)
        {
            var header = WebHelper.JsonToDictionary(collection.Header);
            var detail = WebHelper.JsonToDictionary(collection.Detail);
            var ordenDTO = new OrdenDTO();

            // OrdenId is read only when editing, so an insert always starts with the default id
            // whatever the header contains.
            if (collection.EditAction == "2")
            {
                ordenDTO.OrdenId = Convert.ToInt32(header["OrdenId"]);
            }

            ordenDTO.SerieId = Convert.ToInt32(header["SerieId"]);
            ordenDTO.Codigo = header["Codigo"].ToString();
            ordenDTO.NumeroOrdenCompra = header["NumeroOrdenCompra"].ToString();
            ordenDTO.NumeroCotizacion = header["NumeroCotizacion"].ToString();

            if (header.ContainsKey("ClienteId") && !string.IsNullOrEmpty(header["ClienteId"]))
            {
                ordenDTO.ClienteId = Convert.ToInt32(header["ClienteId"]);
            }

            if (header.ContainsKey("OrdenCompraId") && !string.IsNullOrEmpty(header["OrdenCompraId"]))
            {
                ordenDTO.OrdenCompraId = Convert.ToInt32(header["OrdenCompraId"]);
            }

            // Only the presence of the Pasarela key matters and its value is never read. For
            // example, "Pasarela":"false" still stores "1".
            if (header.ContainsKey("Pasarela"))
            {
                ordenDTO.Pasarela = "1";
            }
            else
            {
                ordenDTO.Pasarela = "0";
            }

            ordenDTO.FechaEmision = Convert.ToDateTime(header["FechaEmision"]);
            // An empty FechaEntrega defaults to the emission date, so every saved order has a
            // delivery date.
            ordenDTO.FechaEntrega = string.IsNullOrEmpty(header["FechaEntrega"]) ? ordenDTO.FechaEmision : Convert.ToDateTime(header["FechaEntrega"]);
            ordenDTO.DocumentoComercialId = Convert.ToInt32(header["DocumentoComercialId"]);
            ordenDTO.TipoMovimientoId = Convert.ToInt32(header["TipoMovimientoId"]);
            ordenDTO.TipoOperacionId = Convert.ToInt32(header["TipoOperacionId"]);
            ordenDTO.MonedaId = Convert.ToInt32(header["MonedaId"]);
            ordenDTO.TipoPrecioId = Convert.ToInt32(header["TipoPrecioId"]);
            ordenDTO.FormaPagoId = Convert.ToInt32(header["FormaPagoId"]);
            ordenDTO.ImpuestoId = Convert.ToInt32(header["ImpuestoId"]);
            ordenDTO.Observacion = header["Observacion"].ToString().Trim();
            if (header.ContainsKey("DireccionId") && !string.IsNullOrEmpty(header["DireccionId"]))
            {
                ordenDTO.DireccionId = Convert.ToInt32(header["DireccionId"]);
            }

            // Period, staff, branch and warehouse come from the user context, so a client cannot
            // post a document into another warehouse or period.
            ordenDTO.PeriodoEmpresaId = GetPeriodoEmpresaId();
            ordenDTO.PersonalId = GetPersonalUsuarioId();
            ordenDTO.SucursalId = GetSucursalId();
            ordenDTO.AlmacenId = GetAlmacenId();
            // The petty-cash box is chosen by the posted currency, so MonedaId must be set before
            // this call.
            ordenDTO.CajaChicaId = GetCajaChica(Convert.ToInt32(ordenDTO.MonedaId));

            // Every saved document is marked active with the sales operation and an empty concept,
            // whatever the form sends.
            ordenDTO.Anulado = EstadoConstante.ACTIVO;
            ordenDTO.Operacion = ConceptoConstant.VENTAS;
            ordenDTO.Concepto = string.Empty;
            ordenDTO.Formato = header["Formato"].ToString();

            // Totals are taken as posted in the Detail part and not recalculated from the item
            // rows here. TipoCambio, however, comes from the header.
            ordenDTO.SubTotal = Convert.ToDecimal(detail["SubTotal"]);
            ordenDTO.TotalExonerado = Convert.ToDecimal(detail["TotalExonerado"]);
            ordenDTO.TotalInafecto = Convert.ToDecimal(detail["TotalInafecto"]);
            ordenDTO.Descuento = Convert.ToDecimal(detail["Descuento"]);
            ordenDTO.TotalImpuesto = Convert.ToDecimal(detail["TotalImpuesto"]);
            ordenDTO.TotalPedido = Convert.ToDecimal(detail["TotalPedido"]);
            ordenDTO.TipoCambio = Convert.ToDecimal(header["TipoCambio"]);
            // Audit fields are stamped last, on the fully built DTO, before it is returned to
            // Create.
            this.AuditDTO(ordenDTO);
            return ordenDTO;
        }

        /// <summary>
        /// Errors are returned as JSON rather than rethrown. The success path allows GET but the
        /// error path does not.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            var jsonResultMessage = new JsonResultMessage();
            var lista = new Dictionary<string, Object>();
            try
            {
                // The client's warehouse value is overwritten with the session warehouse before
                // the model is passed to the service under the single key "bienPrecio".
                viewModel.almacenId = this.GetAlmacenId();
                lista.Add("bienPrecio", viewModel);
                var bienAlmacen = await bienPrecioService.ListarBienPrecios(lista);
                jsonResultMessage.data = bienAlmacen;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Maps an operation code to its id and expects the code to exist, because the lookup
        /// result is dereferenced directly.
        /// </summary>
        private int TipoOperacion(string codigo)
        {
            var buscarTipoOperacion = _tipoOperacionService.GetTipoOperacion(codigo);
            return buscarTipoOperacion.TipoOperacionId;
        }

        /// <summary>
        /// Returns an empty JSON string and calls no service.
        /// </summary>
        [HttpPost]
        public JsonResult Delete(int id)
        {
            return Json(string.Empty);
        }

        /// <summary>
        /// The posted value is sent as the tipoMovimientoId filter. The option values returned are
        /// operation codes, not ids.
        /// </summary>
        [HttpPost]
        public JsonResult GetTipoOperacion(string codigo)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var criterios = new Dictionary<string, Object>() { { "tipoMovimientoId", codigo } };
                var tipoOperacion = _tipoOperacionService.SearchFor(criterios).Cast<TipoOperacionDTO>().ToList();
                jsonResultMessage.data = WebHelper.ToSelectListItem(tipoOperacion, x => x.Codigo.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, string.Empty);
            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// requestId is used only in the trace message. ordenId must parse as an integer, and the
        /// format picks the layout. Failures are logged and then rethrown.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string requestId, string ordenId = "", string format = "")
        {
            Logger.Trace("Inicio:: Reporte" + requestId);
            try
            {
                byte[] buffer = null;
                Stream stream = null;

                // The report data is loaded before the format is checked, so a bad ordenId fails
                // even when the format is unknown.
                var entidadViewModel = _pedidoItemService.ReporteBoleta(Convert.ToInt32(ordenId));
                ReportSharp report = new ReportSharp();

                // Only "TC", "A4" and "A5" produce a PDF buffer, which is wrapped in a
                // MemoryStream and returned with the application/pdf content type.
                switch (format)
                {
                    case "TC":
                        buffer = report.ReportTicket(entidadViewModel);
                        stream = new MemoryStream(buffer);
                        break;
                    case "A4":
                        buffer = report.ReportBoletaA4(entidadViewModel);
                        stream = new MemoryStream(buffer);
                        break;
                    case "A5":
                        buffer = report.ReportBoletaA5(entidadViewModel);
                        stream = new MemoryStream(buffer);
                        break;
                    default:
                        break;
                }

                return File(stream, "application/pdf");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// id must parse as an integer. Any failure, including a parse error, is returned as
        /// success false with the exception message, not rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteItem(string id)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                _pedidoItemService.DeleteItem(Convert.ToInt32(id));
                jsonResultMessage.message = "Se elimino existosamente";
            }
            catch (Exception ex)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Loads the stored instalments of an order into the shared FormaPagosDetalle partial,
        /// giving each row a form-of-sale dropdown with its own FormaVentaId preselected.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult FormaCancelacion(string ordenId)
        {
            var criterios = new Dictionary<string, Object>();
            criterios.Add("estado", "A");
            var formaPagoDTOs = _formaPagoService.ListarFormaPago(criterios);
            // The same dictionary is reused, so the form-of-sale and instalment queries both
            // receive the "A" state filter and the ordenId.
            criterios.Add("ordenId", ordenId);
            var formaVentaDTOs = _formaVentaService.ListarFormaVenta(criterios);
            var formaCanelaDTOs = _formaCancelacionService.ListarFormaCancela(criterios);
            // Each instalment must have its FormaVentaDTO loaded, because its Codigo is copied
            // into FormaPago.
            formaCanelaDTOs.ToList().ForEach(c =>
            {
                c.FormaPago = c.FormaVentaDTO.Codigo;
                c.LstFormaVenta = WebHelper.ToSelectListItem(formaVentaDTOs, x => x.FormaVentaId.ToString(), x => x.Nombre, SelectListFirstElementType.Selecionar, c.FormaVentaId.ToString(), true);
            });

            return PartialView("FormaPagosDetalle", formaCanelaDTOs);
        }

        /// <summary>
        /// Splits an amount into equal instalments for one payment method. An empty formaPagoId
        /// renders the partial with no rows.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult FormaPagosDetalle(string formaPagoId, string monto, string cantidad)
        {
            List<FormaCancelacionDTO> formaCancelacionDTOs = new List<FormaCancelacionDTO>();
            if (!string.IsNullOrEmpty(formaPagoId))
            {
                Dictionary<string, Object> criterios = new Dictionary<string, object>();
                criterios.Add("estado", "A");
                var formaPagoDTO = _formaPagoService.GetById(Convert.ToInt32(formaPagoId));
                var formaVentaDTOs = _formaVentaService.ListarFormaVenta(criterios);
                // cantidad "0" gives one instalment, and any other value gives that number plus
                // one. For example, "2" gives 3 rows, and a null cantidad converts to 0 and gives
                // 1.
                var cantidadNum = cantidad == "0" ? Convert.ToInt32(1) : Convert.ToInt32(cantidad) + 1;
                // The division is not rounded. For example, monto "100" with 3 instalments gives
                // 33.333… on each row.
                var cuota = Convert.ToDecimal(monto) / cantidadNum;

                for (int i = 1; i <= cantidadNum; i++)
                {
                    FormaCancelacionDTO formaCancelacionDTO = new FormaCancelacionDTO();
                    formaCancelacionDTO.FormaPago = formaPagoDTO.Codigo;
                    formaCancelacionDTO.FormaPagoId = Convert.ToInt32(formaPagoId);
                    // The form of sale is matched by sharing the payment method's Codigo. With no
                    // match, FormaVentaId keeps its default and no matching option is preselected.
                    if (formaVentaDTOs.FirstOrDefault(c => c.Codigo == formaPagoDTO.Codigo) != null)
                    {
                        formaCancelacionDTO.FormaVentaId = formaVentaDTOs.FirstOrDefault(c => c.Codigo == formaPagoDTO.Codigo).FormaVentaId;
                    }
                    formaCancelacionDTO.FechaVencimiento = DateTime.Now;
                    formaCancelacionDTO.ValorTotal = cuota;
                    // Each row records the total number of instalments. For example, cantidad "2"
                    // stores 3 on each of the 3 rows, and cantidad "0" stores 1.
                    formaCancelacionDTO.Cantidad = Convert.ToInt32(cantidad == "0" ? "1" : cantidadNum.ToString());
                    formaCancelacionDTO.LstFormaVenta = WebHelper.ToSelectListItem(formaVentaDTOs, x => x.FormaVentaId.ToString(),
                        x => x.Nombre, SelectListFirstElementType.Selecionar, formaCancelacionDTO.FormaVentaId.ToString(), true);
                    formaCancelacionDTOs.Add(formaCancelacionDTO);
                }

                return PartialView(formaCancelacionDTOs);
            }

            return PartialView(formaCancelacionDTOs);
        }

        #endregion
    }
}
