/*
 * Serves the sales-order screens: a tray of orders, the create and edit form, pickers for
 * products, quotations and clients, the invoice and receipt forms built from an existing order,
 * and a PDF print of one order. Read actions turn service lists into JSON grids whose rows are
 * numbered 1..n and sent as one page. Writes come in as a JsonHeader: CargarPedidoDTO reads the
 * header and totals, ListPedidoItem reads the item rows, and Create(JsonHeader) inserts or updates
 * based on EditAction. Views read their dropdowns from ViewBag, so PopulateDropList must run
 * before an action replaces any of those lists.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using belriVex.Service;
using belriVex.Transport;
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Web.Models;
using belriVex.Transport.ViewModel;
using System.Threading.Tasks;
using belriVex.Services.Contratos;
using belriVex.Services;
using belriVex.Services.ITextReport;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Gets the user, almacén, period, sucursal and audit helpers (GetAlmacenId,
    /// GetPeriodoEmpresaId, AuditDTO, ImpuestoNacional) from AppController. Every action fills data
    /// from those helpers together with the injected services.
    /// </summary>
    public class OrdenPedidoController : AppController
    {
        private readonly IOrdenCompraService ordenCompraService;
        private readonly IOrdenCompraBienServicioService ordenCompraBienServicioService;
        private readonly ICotizacionRequerimientoService cotizacionRequerimientoService;
        private readonly ICotizacionRequerimientoBienService cotizacionRequerimientoBienService;
        private readonly IUnidadMedidaService unidadMedidaService;
        private readonly IMarcaService marcaService;
        private readonly ISerieService serieService;
        private readonly IDocumentoComercialService documentoComercialService;
        private readonly IBienPrecioService bienPrecioService;
        private readonly ITipoOperacionService tipoOperacionService;
        private readonly ITipoMovimientoService tipoMovimientoService;
        private readonly ITipoPrecioService tipoPrecioService;
        private readonly IFormaPagoService _formaPagoService;
        private readonly IClienteService _clienteService;
        private readonly IMonedaService _monedaService;
        private readonly IAlmacenService _almacenService;
        private readonly IImpuestoService _impuestoService;
        private readonly IEstadoOperacionService _estadoOperacionService;
        private readonly IFormaVentaService _formaVentaService;
        private readonly IParametroSistemaService _parametroSistemaService;
        private readonly IBienAlmacenService bienAlmacenService;
        private readonly ICategoriaService categoriaService;
        /// <summary>
        /// Shared by all instances. Facturar, Boleta and Reporte log their exceptions here before
        /// rethrowing them.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read once, when the type is first used, from the TipoMoneda appSetting. A new order uses
        /// it as the moneda code for its default MonedaId, so a change to the setting needs an
        /// application restart.
        /// </summary>
        private static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        /// <summary>
        /// usuarioService goes only to AppController and is not stored here. Every other dependency
        /// goes into a field, and the read and write actions below use those fields.
        /// </summary>
        public OrdenPedidoController(IOrdenCompraService ordenCompraService, ICotizacionRequerimientoService cotizacionRequerimientoService, IOrdenCompraBienServicioService ordenCompraBienServicioService,
            IFormaVentaService formaVentaService, ICotizacionRequerimientoBienService cotizacionRequerimientoBienService, IFormaPagoService formaPagoService, IClienteService clienteService,
            IUsuarioService usuarioService, IImpuestoService impuestoService, IMonedaService monedaService, IBienAlmacenService bienAlmacenService,
            IUnidadMedidaService unidadMedidaService, IAlmacenService almacenService,
            ITipoOperacionService tipoOperacionService, IMarcaService marcaService, ISerieService serieService, IDocumentoComercialService documentoComercialService,
            ITipoMovimientoService tipoMovimientoService, ITipoPrecioService tipoPrecioService, IEstadoOperacionService estadoOperacionService,
            IBienPrecioService bienPrecioService, IParametroSistemaService parametroSistemaService, ICategoriaService categoriaService) : base(usuarioService)
        {
            this.ordenCompraService = ordenCompraService;
            this.ordenCompraBienServicioService = ordenCompraBienServicioService;
            this.bienAlmacenService = bienAlmacenService;
            this.cotizacionRequerimientoService = cotizacionRequerimientoService;
            this.cotizacionRequerimientoBienService = cotizacionRequerimientoBienService;
            this.unidadMedidaService = unidadMedidaService;
            this.marcaService = marcaService;
            this.serieService = serieService;
            this.documentoComercialService = documentoComercialService;
            this.bienPrecioService = bienPrecioService;
            this.tipoOperacionService = tipoOperacionService;
            this.tipoMovimientoService = tipoMovimientoService;
            this.tipoPrecioService = tipoPrecioService;
            this._formaPagoService = formaPagoService;
            this._formaVentaService = formaVentaService;
            this._clienteService = clienteService;
            this._monedaService = monedaService;
            this._almacenService = almacenService;
            this._impuestoService = impuestoService;
            this._estadoOperacionService = estadoOperacionService;
            this._parametroSistemaService = parametroSistemaService;
            this.categoriaService = categoriaService;
        }

        /// <summary>
        /// Loads every dropdown list into ViewBag before the tray partial renders. Without that
        /// call the tray's filters, such as the estado operación list, would have no items.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            PopulateDropList();
            return PartialView();
        }

        /// <summary>
        /// Empty filters are left out of the dictionary, so the service does not filter on them.
        /// The filters are sent under the keys codigo, fechaPedido, razonSocial and
        /// estadoOperacion.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string estadoOperacionId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    parameters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    parameters.Add("fechaPedido", fechaPedido);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    parameters.Add("razonSocial", razonSocial);
                }
                if (!string.IsNullOrEmpty(estadoOperacionId))
                {
                    parameters.Add("estadoOperacion", estadoOperacionId);
                }
                // These two filters are always added. "V" matches the TipoOperacion that
                // CargarPedidoDTO stamps on every order saved here, so the tray lists only orders
                // created through this controller, and only those in the user's current period.
                parameters.Add("tipoOperacion", "V");
                parameters.Add("periodoEmpresaId", GetPeriodoEmpresaId());

                var collection = ordenCompraService.ListarOrdenCompra(parameters);
                // The counter is captured by the query and increases while ToArray enumerates.
                // Three orders come back as row ids 1, 2 and 3, in the order the service returned
                // them.
                int ind = 1;
                // All rows go out in a single page. page and records are fixed at 1, and total
                // holds the real number of rows.
                var data = new
                {
                    page = 1,
                    records = 1,
                    total = collection.Count(),
                    rows = (from f in collection.AsEnumerable()
                            select new
                            {
                                // Orders whose Estado is not "A" get the code "E" and the label
                                // "No Completado" instead of their EstadoOperacion values. The
                                // codes are trimmed so they match the trimmed values in the
                                // EstadoOperacionList dropdown.
                                id = ind++,
                                cell = new
                                {
                                    ordenCompraId = f.OrdenCompraId,
                                    codigo = f.Codigo,
                                    numeroCotizacion = f.NumeroCotizacion,
                                    estadoOperacionId = f.Estado=="A"?f.EstadoOperacionDTO.Codigo.Trim():"E",
                                    estadoOperacion = f.Estado == "A" ? f.EstadoOperacionDTO.Nombre : "No Completado",
                                    formaPagoStr = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                                    fechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                    fechaEntrega = f.FechaEntrega?.ToString("dd/MM/yyyy"),
                                    ruc = f.ClienteDTO.NumeroDocumento,
                                    tipoDocumentoDesc = f.ClienteDTO.DocumentoIdentidadDTO.NombreCorto,
                                    razonSocial = f.Cliente,
                                    moneda = f.MonedaDTO.Simbolo,
                                    cantidad = f.Cantidad,
                                    subTotal = f.SubTotal,
                                    igv = f.TotalImpuesto,
                                    monto = f.MontoTotal
                                }
                            }).ToArray()
                };
                return Json(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Read-only item grid for one order, with descriptions and the unit name. A null or empty
        /// ordenCompraId adds no filter, so the service gets an empty parameter set.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenCompraId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenCompraId))
                {
                    parameters.Add("ordenCompraId", ordenCompraId);
                }

                var collection = ordenCompraBienServicioService.ListarOrdenCompra(parameters);
                int ind = 1;
                var data = new
                {
                    page = 1,
                    records = 1,
                    total = collection.Count(),
                    rows = (from f in collection.AsEnumerable()
                            select new
                            {
                                // Row ids are numbered from 1 in service order, as in the tray.
                                id = ind++,
                                cell = new
                                {
                                    ordenCompraBienId = f.OrdenCompraBienId,
                                    productoCod = f.BienServicioDTO.Codigo,
                                    codigoComercial = f.BienServicioDTO.CodigoComercial,
                                    productoDesc = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    unidadMedidaId = !f.UnidadMedidaId.HasValue ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    unidadMedida = f.BienServicioDTO.UnidadMedidaDTO.Nombre,
                                    cantidad = f.Cantidad,
                                    pesoNeto = f.PesoNeto,
                                    pesoBruto = f.PesoBruto,
                                    precioUnitario = f.ValorUnitario,
                                    importeTotal = f.ImporteTotal
                                }
                            }).ToArray()
                };
                return Json(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the same lines as ListarDetalle plus the ids, tax type, brand and discount
        /// fields. The editable item grid needs these to load an existing order, and ListPedidoItem
        /// later reads them back.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenCompraId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenCompraId))
                {
                    parameters.Add("ordenCompraId", ordenCompraId);
                }

                var collection = ordenCompraBienServicioService.ListarOrdenCompra(parameters);
                int ind = 1;
                var data = new
                {
                    page = 1,
                    records = 1,
                    total = collection.Count(),
                    rows = (from f in collection.AsEnumerable()
                            select new
                            {
                                // Numbered from 1 as in the other grids. This id is only a grid
                                // row index; ordenCompraBienId inside cell is the key of the
                                // stored line.
                                id = ind++,
                                cell = new
                                {
                                    ordenCompraBienId = f.OrdenCompraBienId,
                                    ordenCompraId = f.OrdenCompraId,
                                    bienServicioId = f.BienServicioId,
                                    productoCod = f.BienServicioDTO.Codigo,
                                    codigoComercial = f.BienServicioDTO.CodigoComercial,
                                    tipoImpuestoId = f.TipoImpuestoId,
                                    impuestoCod = f.BienServicioDTO.TipoImpuestoDTO?.Codigo,
                                    productoDesc = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    unidadMedidaId = !f.UnidadMedidaId.HasValue ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    marcaId = f.MarcaId,
                                    cantidad = f.Cantidad,
                                    porcentajeDescuento = f.PorcentajeDescuento,
                                    valorDescuento = f.ValorDescuento,
                                    pesoNeto = f.PesoNeto,
                                    pesoBruto = f.PesoBruto,
                                    precioUnitario = f.ValorUnitario,
                                    importeDescuento = f.ImporteDescuento,
                                    importeTotal = f.ImporteTotal
                                }
                            }).ToArray()
                };
                return Json(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Product search for the order form. Only non-empty filters are sent, and the search
        /// always runs against the user's current almacén.
        /// </summary>
        [HttpPost]
        public ActionResult ListarProducto(string codigo,string marca,string descripcion)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    parameters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(marca))
                {
                    parameters.Add("marca", marca);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    parameters.Add("descripcion", descripcion);
                }
                parameters.Add("almacenId", GetAlmacenId());
                var collection = bienAlmacenService.ListarBienAlmacen(parameters);
                int ind = 1;
                var data = new
                {
                    page = 1,
                    records = 1,
                    total = collection.Count(),
                    rows = (from f in collection.AsEnumerable()
                            select new
                            {
                                // Rows are numbered from 1, as in the other grids. A product
                                // without a brand gives a null marca instead of failing, because
                                // of the ?. operator.
                                id = ind++,
                                cell = new
                                {
                                    bienServicioId = f.BienServicioId,
                                    productoCod = f.BienServicioDTO.Codigo,
                                    codigoComercial = f.BienServicioDTO.CodigoComercial,
                                    productoDesc = f.BienServicioDTO.Descripcion,
                                    unidadMedidaId = f.BienServicioDTO.UnidadMedidaId,
                                    marca = f.BienServicioDTO.MarcaDTO?.Nombre,
                                    unidadMedida = f.BienServicioDTO?.UnidadMedidaDTO.Abreaviatura
                                }
                            }).ToArray()
                };
                return Json(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists quotations for the picker. The only filter is the user's almacén.
        /// </summary>
        [HttpPost]
        public ActionResult ListarCotizacion()
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("almacenId", GetAlmacenId());
                var collection = cotizacionRequerimientoService.ListarCotizacion(parameters);
                int ind = 1;
                var data = new
                {
                    page = 1,
                    records = 1,
                    total = collection.Count(),
                    rows = (from f in collection.AsEnumerable()
                            select new
                            {
                                // fechaEntrega goes through Convert.ToDateTime, so a null value
                                // would show as 01/01/0001 rather than an empty cell.
                                id = ind++,
                                cell = new
                                {
                                    cotizacionRequerimientoId = f.CotizacionRequerimientoId,
                                    numero = f.Codigo,
                                    ruc = f.ClienteDTO.NumeroDocumento,
                                    nombre = f.ClienteDTO.RazonSocial,
                                    fechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                    fechaEntrega = Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy")
                                }
                            }).ToArray()
                };
                return Json(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// editAction "1" builds a blank order with defaults, and "2" loads an existing one by id.
        /// Any other value renders an empty DTO with IsNew still true.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public ActionResult Create(string editAction, string ordenCompraId)
        {
            OrdenCompraDTO dto = new OrdenCompraDTO();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                // PopulateDropList has already filled SerieFacList with the series for code "01".
                // The assignment below replaces it with the code "03" series, so this call must
                // stay before it.
                PopulateDropList();
                parameters.Add("almacenId", GetAlmacenId());
                parameters.Add("codigo", "03");
                var serie = serieService.ListarSerie(parameters);
                ViewBag.SerieFacList = WebHelper.ToSelectListItem(serie, (SerieDTO x) => x.SerieId.ToString(), (SerieDTO x) => x.NumeroSerie, SelectListFirstElementType.Seleccione, string.Empty, true);
                ViewBag.IsNew = true;

                switch (editAction)
                {
                    case "1":
                        // The series lookup left parameters filled, so it is rebuilt before each
                        // lookup that follows.
                        parameters = new Dictionary<string, object>();
                        ViewBag.Title = "Nueva Orden de Pedido";
                        dto.FechaEmision = DateTime.Now;
                        dto.FechaEntrega = DateTime.Now;
                        dto.EditAction = editAction;
                        // Each default is looked up by a fixed code: the documento comercial, the
                        // tipo de precio, the impuesto "N", the forma de pago, and the currency
                        // from the TipoMoneda appSetting. If any code is missing, the lookup
                        // result is null, the exception is rethrown, and the form does not open.
                        dto.DocumentoComercialId = documentoComercialService.GetDocumentoComercial("205").DocumentoComercialId;
                        dto.AlmacenId = GetAlmacenId();
                        dto.ValorImpuesto = ImpuestoNacional();
                        parameters.Add("codigo", _tipoMoneda);
                        dto.MonedaId = _monedaService.GetMoneda(parameters).MonedaId;
                        dto.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                        parameters = new Dictionary<string, object>();
                        parameters.Add("codigo", "N");
                        dto.ImpuestoId = _impuestoService.GetImpuesto(parameters).ImpuestoId;
                        dto.FormaPagoId = _formaPagoService.GetFormaPago("008").FormaPagoId;
                        dto.ValorImpuesto = ImpuestoNacional();
                        // A new order starts with FlagImpuesto "S". In edit mode the flag instead
                        // comes from the saved order's impuesto code.
                        dto.FlagImpuesto = "S";
                        parameters = new Dictionary<string, object>();
                        parameters.Add("codigo", "0002");
                        // The exchange rate is the numeric value of system parameter "0002".
                        // Facturar reads the same parameter.
                        dto.TipoCambio = _parametroSistemaService.GetParametroSistema(parameters).ValorNumerico;
                        break;
                    case "2":
                        {
                            ViewBag.IsNew = false;
                            ViewBag.Title = "Editar Orden de Pedido";
                            // Convert.ToInt32 turns a null id into 0 but throws on text that is
                            // not a number. ClienteDTO and ImpuestoDTO are dereferenced below, so
                            // the service must return them filled.
                            dto = ordenCompraService.OrdenCompraGetById(Convert.ToInt32(ordenCompraId));
                            dto.NumeroRuc = dto.ClienteDTO.NumeroDocumento;
                            // A saved client street name replaces the address on the order. When
                            // the client has none, the order keeps its own Direccion.
                            if (!string.IsNullOrEmpty(dto.ClienteDTO.NombreVia))
                            {
                                dto.Direccion = dto.ClienteDTO.NombreVia;
                            }
                            dto.EditAction = editAction;
                            // Puts only this order's client into the client dropdown, so the edit
                            // form opens with that client selected.
                            ListarCliente(Convert.ToInt32(dto.ClienteId));
                            dto.ValorImpuesto = ImpuestoNacional();
                            dto.FlagImpuesto = dto.ImpuestoDTO.Codigo.TrimEnd();

                            break;
                        }
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return PartialView(dto);
        }

        private void ListarCliente(int id)
        {
            var clienteList = _clienteService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = WebHelper.ToSelectListItem(clienteList, (ClienteDTO x) => x.ClienteId.ToString(), (ClienteDTO x) => x.RazonSocial, SelectListFirstElementType.Todos, string.Empty);
        }

        /// <summary>
        /// Autocomplete source for clients. label carries the ClienteId and value the Denominacion.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("query", query);
                var proveedorList = await _clienteService.ListarProveedor(parameters);
                var items = from f in proveedorList
                            select new { label = f.ClienteId, value = f.Denominacion };
                jsonResultMessage.data = items;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only the first match is returned. When no client has that number, data is null and the
        /// page has to handle the missing client.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var clienteList = await _clienteService.BuscarPorRuc(numeroRuc);
                var items = from f in clienteList
                            select new { clienteId = f.ClienteId, numeroDocumento = f.NumeroDocumento, razonSocial = f.RazonSocial, nombreVia = f.NombreVia };
                jsonResultMessage.data = items.FirstOrDefault();
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the first client found for the id, together with its addresses as select items
        /// with no leading element. When nothing matches, data is null.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var clienteList = await _clienteService.ListarProveedor(id);
                var items = from f in clienteList
                            select new { clienteId = f.ClienteId, numeroDocumento = f.NumeroDocumento, razonSocial = f.RazonSocial, nombreVia = f.NombreVia,
                                direccionList= WebHelper.ToSelectListItem(f.DireccionDTOList, (DireccionClienteDTO x) => x.DireccionId.ToString(), (DireccionClienteDTO x) => x.NombreDireccion, SelectListFirstElementType.Todos, string.Empty,false)
                            };
                jsonResultMessage.data = items.FirstOrDefault();
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Every list here is placed in ViewBag under a fixed name that the views read. Callers
        /// that need a different series list must set it after this runs.
        /// </summary>
        private void PopulateDropList()
        {
            #region Forma de Pago 

            // This one estado ACTIVO dictionary is reused for every SearchFor call up to the
            // series section, so every catalog below is filtered to active entries only.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("estado", EstadoConstante.ACTIVO);
            var formaPago = _formaPagoService.ListarFormaPago(parameters);
            ViewBag.FormaPago = WebHelper.ToSelectListItem(formaPago, (FormaPagoDTO x) => x.FormaPagoId.ToString(), (FormaPagoDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);

            #endregion

            #region Documento Comercial

            var documentoCommercialList = documentoComercialService.SearchFor(parameters).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = WebHelper.ToSelectListItem(documentoCommercialList, (DocumentoComercialDTO x) => x.DocumentoComercialId.ToString(), (DocumentoComercialDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);

            #endregion

            #region Almacen

            var almacenList = _almacenService.SearchFor(parameters).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem(almacenList, (AlmacenDTO x) => x.AlmacenId.ToString(), (AlmacenDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);

            #endregion

            #region Moneda

            var monedaList = _monedaService.SearchFor(parameters).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem(monedaList, (MonedaDTO x) => x.MonedaId.ToString(), (MonedaDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);

            #endregion

            #region Impuesto

            var impuestoList = _impuestoService.SearchFor(parameters).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem(impuestoList, (ImpuestoDTO x) => x.ImpuestoId.ToString(), (ImpuestoDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);

            #endregion

            #region Estado Operacion

            var estadoopList = _estadoOperacionService.SearchFor(parameters).Cast<EstadoOperacionDTO>().ToList();
            // The value is the trimmed Codigo, not the id. It matches the estadoOperacionId that
            // ListarBandeja sends and the estadoOperacion filter it receives.
            ViewBag.EstadoOperacionList = WebHelper.ToSelectListItem(estadoopList, (EstadoOperacionDTO x) => x.Codigo.Trim(), (EstadoOperacionDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);

            #endregion

            #region Tipo Movimiento

            var movimimentoList = tipoMovimientoService.SearchFor(parameters).Cast<TipoMovimientoDTO>().ToList();
            ViewBag.TipoMovimimentoList = WebHelper.ToSelectListItem(movimimentoList, (TipoMovimientoDTO x) => x.TipoMovimientoId.ToString(), (TipoMovimientoDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty,false);

            #endregion

            #region Tipo Operacion

            var operacionList = tipoOperacionService.SearchFor(parameters).Cast<TipoOperacionDTO>().ToList();
            ViewBag.TipoOperacionList = WebHelper.ToSelectListItem(operacionList, (TipoOperacionDTO x) => x.TipoOperacionId.ToString(), (TipoOperacionDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty, false);

            #endregion

            #region Tipo Precio

            var tipoPrecioList = tipoPrecioService.SearchFor(parameters).Cast<TipoPrecioDTO>().ToList();
            ViewBag.TipoPrecioList = WebHelper.ToSelectListItem(tipoPrecioList, (TipoPrecioDTO x) => x.TipoPrecioId.ToString(), (TipoPrecioDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty, false);

            #endregion

            #region Serie 

            // Series lookups take a document code and the user's almacén. Each lookup gets a new
            // dictionary, so the estado filter above does not carry over.
            parameters = new Dictionary<string, object>();
            parameters.Add("almacenId", GetAlmacenId());
            parameters.Add("codigo", "205");
            var serie = serieService.ListarSerie(parameters);
            // Series lists start with a "Seleccione" element. The true argument is passed to every
            // series list.
            ViewBag.SerieList = WebHelper.ToSelectListItem(serie, (SerieDTO x) => x.SerieId.ToString(), (SerieDTO x) => x.NumeroSerie, SelectListFirstElementType.Seleccione, string.Empty,true);
            parameters = new Dictionary<string, object>();
            parameters.Add("almacenId", GetAlmacenId());
            parameters.Add("codigo", "01");
            var serieFactura = serieService.ListarSerie(parameters);
            // Default invoice series list. Create and Boleta replace it after this method returns.
            ViewBag.SerieFacList = WebHelper.ToSelectListItem(serieFactura, (SerieDTO x) => x.SerieId.ToString(), (SerieDTO x) => x.NumeroSerie, SelectListFirstElementType.Seleccione, string.Empty, true);

            // Print sizes offered in the view. The values A4, A5 and TC are what the view posts
            // back.
            const string tamanoA4 = "A4";
            const string tamanoA5 = "A5";
            const string tamanotick = "TC";

            List<SelectListItem> ListFormato = new List<SelectListItem>()
            {
                new SelectListItem() { Value =tamanoA4, Text = "Tamaño A4" },
                new SelectListItem() { Value =tamanoA5, Text = "Tamaño A5" },
                new SelectListItem() { Value = tamanotick, Text = "Tamaño Ticket"}
            };

            ViewBag.ListFormato = ListFormato;

            #endregion
        }

        /// <summary>
        /// Prepares an invoice form from an existing order. The order's client, payment, currency,
        /// tax and totals are copied into a new OrdenDTO dated now, and the user's almacén is set.
        /// Only editAction "1" fills the DTO; anything else renders it empty.
        /// </summary>
        [HttpGet]
        public ActionResult Facturar(string editAction, string ordenCompraId)
        {
            OrdenDTO dto = new OrdenDTO();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                ViewBag.IsNew = true;
                PopulateDropList();

                if (editAction == "1")
                {
                    ViewBag.Title = "Nuevo Registro de Facturas";
                    // OrdenCompraGetById must return ClienteDTO and ImpuestoDTO, because both are
                    // dereferenced below. The exception is logged and rethrown when they are
                    // missing.
                    var orderCompra = ordenCompraService.OrdenCompraGetById(Convert.ToInt32(ordenCompraId));
                    dto.OrdenCompraId = orderCompra.OrdenCompraId;
                    dto.FechaEmision = DateTime.Now;
                    dto.FechaEntrega = orderCompra.FechaEntrega;
                    dto.AlmacenId = UsuarioAlmacenId();
                    // DocumentoComercialId is set from UsuarioAlmacenId here and overwritten a few
                    // lines below with the document found by code "01".
                    dto.DocumentoComercialId = UsuarioAlmacenId();
                    dto.EditAction = editAction;
                    // The movement, operation, document and price types are looked up by fixed
                    // codes. A missing code makes the lookup return null and the form fails.
                    dto.TipoMovimientoId = tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                    dto.TipoOperacionId = tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                    dto.DocumentoComercialId = documentoComercialService.GetDocumentoComercial("01").DocumentoComercialId;
                    dto.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                    dto.FormaPagoId = orderCompra.FormaPagoId;
                    dto.MonedaId = orderCompra.MonedaId;
                    dto.ImpuestoId = orderCompra.ImpuestoId;
                    dto.MontoImpuesto = ImpuestoNacional();
                    dto.NumeroRuc = orderCompra.ClienteDTO.NumeroDocumento;
                    dto.NumeroOrdenCompra = orderCompra.Codigo;
                    // The client dropdown holds only the order's client, so the invoice cannot be
                    // switched to another customer from this form.
                    ViewBag.ListarCliente = new List<SelectListItem>() { new SelectListItem { Value = orderCompra.ClienteId.ToString(), Text = orderCompra.ClienteDTO.RazonSocial } };
                    // As in Create, a client street name takes precedence; otherwise the address
                    // stored on the order is used.
                    if (!string.IsNullOrEmpty(orderCompra.ClienteDTO.NombreVia))
                    {
                        dto.Direccion = orderCompra.ClienteDTO.NombreVia;
                    }
                    else
                    {
                        dto.Direccion = orderCompra.Direccion;
                    }
                    // The totals are copied as they are, so the invoice starts with the order's
                    // amounts. MontoTotal becomes TotalPedido.
                    dto.SubTotal = orderCompra.SubTotal;
                    dto.TotalInafecto = orderCompra.TotalInafecto;
                    dto.TotalExonerado = orderCompra.TotalExonerado;
                    dto.TotalImpuesto = orderCompra.TotalImpuesto;
                    dto.TotalPedido = orderCompra.MontoTotal;
                    dto.FlagImpuesto = orderCompra.ImpuestoDTO.Codigo.TrimEnd();
                    parameters = new Dictionary<string, object>();
                    parameters.Add("codigo", "0002");
                    dto.TipoCambio = _parametroSistemaService.GetParametroSistema(parameters).ValorNumerico;
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return PartialView(dto);
        }

        /// <summary>
        /// Same flow as Facturar, but it uses the code "03" series and document and does not load
        /// an exchange rate.
        /// </summary>
        [HttpGet]
        public ActionResult Boleta(string editAction, string ordenCompraId)
        {
            OrdenDTO dto = new OrdenDTO();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                ViewBag.IsNew = true;
                PopulateDropList();

                if (editAction == "1")
                {
                    ViewBag.Title = "Nuevo Registro de boleta";
                    // Replaces the SerieFacList that PopulateDropList just filled with the "01"
                    // series. This only works because it runs after that call.
                    parameters.Add("almacenId", GetAlmacenId());
                    parameters.Add("codigo", "03");
                    ViewBag.SerieFacList = WebHelper.ToSelectListItem(serieService.ListarSerie(parameters), (SerieDTO x) => x.SerieId.ToString(), (SerieDTO x) => x.NumeroSerie, SelectListFirstElementType.Seleccione, string.Empty, true);
                    // ClienteDTO and ImpuestoDTO must be loaded here as well, because both are
                    // dereferenced below.
                    var orderCompra = ordenCompraService.OrdenCompraGetById(Convert.ToInt32(ordenCompraId));
                    dto.OrdenCompraId = orderCompra.OrdenCompraId;
                    dto.FechaEmision = DateTime.Now;
                    dto.FechaEntrega = orderCompra.FechaEntrega;
                    dto.AlmacenId = UsuarioAlmacenId();
                    dto.DocumentoComercialId = UsuarioAlmacenId();
                    dto.EditAction = editAction;
                    dto.TipoMovimientoId = tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                    dto.TipoOperacionId = tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                    dto.DocumentoComercialId = documentoComercialService.GetDocumentoComercial("03").DocumentoComercialId;
                    dto.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                    dto.FormaPagoId = orderCompra.FormaPagoId;
                    dto.MonedaId = orderCompra.MonedaId;
                    dto.ImpuestoId = orderCompra.ImpuestoId;
                    dto.MontoImpuesto = ImpuestoNacional();
                    dto.NumeroRuc = orderCompra.ClienteDTO.NumeroDocumento;
                    dto.NumeroOrdenCompra = orderCompra.Codigo;
                    ViewBag.ListarCliente = new List<SelectListItem>() { new SelectListItem { Value = orderCompra.ClienteId.ToString(), Text = orderCompra.ClienteDTO.RazonSocial } };
                    if (!string.IsNullOrEmpty(orderCompra.ClienteDTO.NombreVia))
                    {
                        dto.Direccion = orderCompra.ClienteDTO.NombreVia;
                    }
                    else
                    {
                        dto.Direccion = orderCompra.Direccion;
                    }
                    dto.SubTotal = orderCompra.SubTotal;
                    dto.TotalInafecto = orderCompra.TotalInafecto;
                    dto.TotalExonerado = orderCompra.TotalExonerado;
                    dto.TotalImpuesto = orderCompra.TotalImpuesto;
                    dto.TotalPedido = orderCompra.MontoTotal;
                    dto.FlagImpuesto = orderCompra.ImpuestoDTO.Codigo.TrimEnd();
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return PartialView(dto);
        }

        /// <summary>
        /// Returns one order's header and lines in a single JSON message. The header is read from
        /// the first line's OrdenCompraDTO, so an order with no lines makes First() throw
        /// InvalidOperationException, and that exception is rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult GetOrdenCompra(string ordenCompraId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                parameters.Add("ordenCompraId", ordenCompraId);
                var collection = ordenCompraBienServicioService.ListarOrdenCompra(parameters);
                var orderCompra = collection.First().OrdenCompraDTO;
                var items = new
                {
                    cab = new
                    {
                        clienteId = orderCompra.ClienteId,
                        razonSocial = orderCompra.ClienteDTO.RazonSocial,
                        nombreVia = orderCompra.ClienteDTO.NombreVia,
                        numeroDocumento = orderCompra.ClienteDTO.NumeroDocumento,
                        fechaEntrega = Convert.ToDateTime(orderCompra.FechaEntrega).ToString(),
                        formaPagoId = orderCompra.FormaPagoId,
                        monedaId = orderCompra.MonedaId,
                        impuestoId = orderCompra.ImpuestoId,
                        almacenId = orderCompra.AlmacenId,
                        subTotal = orderCompra.SubTotal,
                        totalInafecto = orderCompra.TotalInafecto,
                        totalExonerado = orderCompra.TotalExonerado,
                        totalImpuesto = orderCompra.TotalImpuesto,
                        montoTotal = orderCompra.MontoTotal
                    },
                    det = (from f in collection.AsEnumerable()
                           select new
                           {
                               bienServicioId = f.OrdenCompraId,
                               codigo = f.BienServicioDTO.Codigo,
                               productoId = f.BienServicioId,
                               tipoImpuesto = f.TipoImpuestoDTO.Codigo,
                               tipoImpuestoId = f.TipoImpuestoId,
                               producto = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                               unidadMedidaId = !f.UnidadMedidaId.HasValue ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                               cantidad = f.Cantidad,
                               pesoNeto = f.PesoNeto,
                               pesoBruto = f.PesoBruto,
                               porcentajeDescuento = f.PorcentajeDescuento,
                               valorDescuento = f.ValorDescuento,
                               importeDescuento = f.ImporteDescuento,
                               precio = f.ValorUnitario,
                               total = f.ImporteTotal
                           }).ToArray()
                };
                jsonResultMessage.data = items;
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves an order from the form. The header, totals and rows arrive in JsonHeader as JSON
        /// strings, and EditAction "1" inserts while "2" updates. Exceptions are not rethrown: they
        /// come back as success=false with the exception text, so the page always gets a JSON
        /// answer.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            OrdenCompraDTO pedido = new OrdenCompraDTO();
            try
            {
                // The header is parsed first and the rows afterwards. A bad value in either throws
                // before any service call, so nothing is saved.
                pedido = CargarPedidoDTO(collection);
                pedido.OrdenCompraBienServicioList = ListPedidoItem(collection);
                // Any EditAction other than "1" or "2" makes no service call.
                switch (collection.EditAction)
                {
                    case "1":
                        await ordenCompraService.InsertarOrdenPedido(pedido);
                        jsonResultMessage.message = "Grabado satisfactoriamente.";
                        break;
                    case "2":
                        await ordenCompraService.ActualizarOrdenCompra(pedido);
                        jsonResultMessage.message = "Actualizado satisfactoriamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }
            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Builds a payment record from the Detail JSON. Every key must be present and convertible,
        /// or Convert throws.
        /// </summary>
        private FormaCancelacionDTO FormaPagoDTO(JsonHeader collection)
        {
            var FormaPago = WebHelper.JsonToDictionary(collection.Detail);
            FormaCancelacionDTO dto = new FormaCancelacionDTO()
            {
                FormaVentaId = Convert.ToInt32(FormaPago["FormaVentaId"]),
                FechaVencimiento = Convert.ToDateTime(FormaPago["FechaVencimiento"]),
                NumeroDias = Convert.ToDecimal(FormaPago["NumeroDias"]),
                ValorTotal = Convert.ToDecimal(FormaPago["ValorTotal"]),
                MontoPago = Convert.ToDecimal(FormaPago["MontoPago"]),
                MontoVuelto = Convert.ToDecimal(FormaPago["MontoVuelto"])
            };
            return dto;
        }

        /// <summary>
        /// Header holds the identifiers and dates. Detail holds the totals, such as SubTotal,
        /// Descuento, TotalExonerado, TotalInafecto, TotalImpuesto and MontoTotal. A missing key or
        /// a value that cannot be converted throws, and Create reports the error.
        /// </summary>
        private OrdenCompraDTO CargarPedidoDTO(JsonHeader collection)
        {
            OrdenCompraDTO dto = new OrdenCompraDTO();
            var header = WebHelper.JsonToDictionary(collection.Header);
            var detail = WebHelper.JsonToDictionary(collection.Detail);

            // Only an update takes OrdenCompraId from the header. An insert keeps the DTO default,
            // so it cannot overwrite an existing order.
            if (collection.EditAction == "2")
            {
                dto.OrdenCompraId = Convert.ToInt32(header["OrdenCompraId"]);
            }

            // "V" is the value ListarBandeja filters on. Changing it here would hide the new
            // orders from the tray.
            dto.TipoOperacion = "V";
            dto.SerieId = Convert.ToInt32(header["SerieId"]);
            dto.DocumentoComercialId = Convert.ToInt32(header["DocumentoComercialId"]);
            dto.Codigo = header["Codigo"].ToString();
            dto.NumeroCotizacion = header["NumeroCotizacion"].ToString();
            dto.AlmacenId = Convert.ToInt32(header["AlmacenId"]);
            dto.FechaEmision = Convert.ToDateTime(header["FechaEmision"]);
            dto.FechaEntrega = Convert.ToDateTime(header["FechaEntrega"]);
            dto.FormaPagoId = Convert.ToInt32(header["FormaPagoId"]);
            dto.ClienteId = Convert.ToInt32(header["ClienteId"]);
            dto.MonedaId = Convert.ToInt32(header["MonedaId"]);
            dto.ImpuestoId = Convert.ToInt32(header["ImpuestoId"]);
            dto.LugarEntrega = string.Empty;
            // Observacion must be present. It is trimmed, while Codigo and NumeroCotizacion are
            // stored untrimmed.
            dto.Observacion = header["Observacion"].ToString().Trim();
            // Every save, inserts and updates alike, sets the order back to the PENDIENTE
            // operation state and to estado ACTIVO.
            dto.EstadoOperacionId = EstadoOperacion(EstadoOperacionConstant.PENDIENTE);
            dto.Estado = EstadoConstante.ACTIVO;
            // The period, staff member and sucursal come from the session, not from the posted
            // data, so the client cannot set them.
            dto.PeriodoEmpresaId = GetPeriodoEmpresaId();
            dto.PersonalId = GetPersonalUsuarioId();
            dto.SucursalId = GetSucursalId();
            dto.ConceptoMovimientoId = null;
            dto.NumeroDocReferencia = string.Empty;
            dto.NumeroOrdenCompra = string.Empty;
            dto.SubTotal = Convert.ToDecimal(detail["SubTotal"]);
            dto.Descuento = Convert.ToDecimal(detail["Descuento"]);
            dto.TotalExonerado = Convert.ToDecimal(detail["TotalExonerado"]);
            dto.TotalInafecto = Convert.ToDecimal(detail["TotalInafecto"]);
            dto.TotalImpuesto = Convert.ToDecimal(detail["TotalImpuesto"]);
            dto.MontoTotal = Convert.ToDecimal(detail["MontoTotal"]);
            dto.TipoCambio = Convert.ToDecimal(header["TipoCambio"]);
            // Fills the audit fields after every other field has been set.
            AuditDTO(dto);
            return dto;
        }

        /// <summary>
        /// Turns an estado operación code into its id. A null result from the service makes this
        /// throw NullReferenceException.
        /// </summary>
        private int EstadoOperacion(string codigo)
        {
            var tmp = _estadoOperacionService.EstadoOperacion(codigo);
            return tmp.EstadoOperacionId;
        }


        /// <summary>
        /// Row is a JSON array with one object per line. Each object must carry all of the keys
        /// read below, and an empty array gives an empty list. Every line is marked ACTIVO and
        /// audited before it is added.
        /// </summary>
        private List<OrdenCompraBienServicioDTO> ListPedidoItem(JsonHeader collection)
        {
            List<OrdenCompraBienServicioDTO> dtoItems = new List<OrdenCompraBienServicioDTO>();
            var item = WebHelper.JsonToArrayDictionary(collection.Row);
            foreach (var arrayDictItem in item)
            {
                OrdenCompraBienServicioDTO dtoItem = new OrdenCompraBienServicioDTO()
                {
                    OrdenCompraBienId = Convert.ToInt32(arrayDictItem["OrdenCompraBienId"]),
                    OrdenCompraId = Convert.ToInt32(arrayDictItem["OrdenCompraId"]),
                    BienServicioId = Convert.ToInt32(arrayDictItem["BienServicioId"]),
                    Descripcion = Convert.ToString(arrayDictItem["Descripcion"]),
                    UnidadMedidaId = Convert.ToInt32(arrayDictItem["UnidadMedidaId"]),
                    Cantidad = Convert.ToDecimal(arrayDictItem["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(arrayDictItem["ValorUnitario"]),
                    PorcentajeDescuento = Convert.ToDecimal(arrayDictItem["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(arrayDictItem["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(arrayDictItem["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(arrayDictItem["ImporteTotal"]),
                    Estado = EstadoConstante.ACTIVO
                };
                AuditDTO(dtoItem);
                dtoItems.Add(dtoItem);
            }
            return dtoItems;
        }

        /// <summary>
        /// Payment dialog. The due date starts at now, and the choices are every FormaVenta
        /// returned for an empty filter.
        /// </summary>
        [HttpGet]
        public ActionResult FormaPagoEdit()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            FormaCancelacionDTO dto = new FormaCancelacionDTO() { FechaVencimiento = DateTime.Now };
            var formaPagoList = _formaVentaService.SearchFor(parameters);
            ViewBag.FormaPagoList = WebHelper.ToSelectListItem(formaPagoList, (FormaVentaDTO x) => x.FormaVentaId.ToString(), (FormaVentaDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);
            return PartialView(dto);
        }


        /// <summary>
        /// Loads a quotation so the order form can be filled from it. As in GetOrdenCompra, the
        /// header comes from the first line's CotizacionRequerimientoDTO, so a quotation with no
        /// lines makes First() throw.
        /// </summary>
        [HttpPost]
        public ActionResult GetCotizacion(string cotizacionRequerimientoId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                parameters.Add("cotizacionRequerimientoId", cotizacionRequerimientoId);
                var collection = cotizacionRequerimientoBienService.ListarCotizacionBien(parameters);
                var orderCompra = collection.First().CotizacionRequerimientoDTO;
                var items = new
                {
                    cab = new
                    {
                        clienteId = orderCompra.ClienteId,
                        razonSocial = orderCompra.ClienteDTO.RazonSocial,
                        nombreVia = orderCompra.ClienteDTO.NombreVia,
                        numeroDocumento = orderCompra.ClienteDTO.NumeroDocumento,
                        fechaEntrega = Convert.ToDateTime(orderCompra.FechaEntrega).ToString(),
                        formaPagoId = orderCompra.FormaPagoId,
                        monedaId = orderCompra.MonedaId,
                        impuestoId = orderCompra.ImpuestoId,
                        impuestoCod = orderCompra.ImpuestoDTO.Codigo.TrimEnd(),
                        tipoCambio = orderCompra.TipoCambio,
                        almacenId = orderCompra.AlmacenId,
                        subTotal = orderCompra.SubTotal,
                        descuento = orderCompra.Descuento,
                        totalInafecto = orderCompra.TotalInafecto,
                        totalExonerado = orderCompra.TotalExonerado,
                        totalImpuesto = orderCompra.TotalImpuesto,
                        montoTotal = orderCompra.MontoTotal
                    },
                    det = (from f in collection.AsEnumerable()
                           select new
                           {
                               cotizacionRequerimientoId = f.CotizacionRequerimientoId,
                               productoCod = f.BienServicioDTO.Codigo,
                               codigoComercial = f.BienServicioDTO.CodigoComercial,
                               bienServicioId = f.BienServicioId,
                               tipoImpuesto = f.BienServicioDTO.TipoImpuestoDTO.Codigo?.TrimEnd(),
                               producto = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                               unidadMedidaId = !f.UnidadMedidaId.HasValue ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                               marcaId = f.MarcaId,
                               cantidad = f.Cantidad,
                               pesoNeto = f.PesoNeto,
                               pesoBruto = f.PesoBruto,
                               porcentajeDescuento = f.PorcentajeDescuento,
                               valorDescuento = f.ValorDescuento,
                               importeDescuento = f.ImporteDescuento,
                               precio = f.ValorUnitario,
                               total = f.ImporteTotal
                           }).ToArray()
                };
                jsonResultMessage.data = items;
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The almacén and pasarela sent by the client are overwritten here, so prices are always
        /// read for the user's almacén with pasarela "0". Errors come back as success=false with
        /// the message instead of being thrown.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                viewModel.almacenId = GetAlmacenId();
                viewModel.pasarela = "0";
                parameters.Add("bienPrecio", viewModel);
                BienAlmacenViewModel collection = await bienPrecioService.ListarBienPrecios(parameters);
                jsonResultMessage.data = collection;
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
        /// Returns a bare array of key/value pairs instead of a JsonResultMessage, so callers read
        /// the result directly and not from a data property.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                var collection = unidadMedidaService.ListarUnidadMedida(parameters);
                var items = from f in collection.AsEnumerable() select new { key = f.UnidadMedidaId, value = f.Nombre };
                return Json(items);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns brands as SelectListItem objects inside JsonResultMessage.data, ready for a
        /// select list.
        /// </summary>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                var collection = marcaService.ListarMarca(parameters);
                var items = from x in collection.AsEnumerable() select new SelectListItem { Value = x.MarcaId.ToString(), Text = x.Nombre };
                jsonResultMessage.data = items;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpGet]
        public ActionResult CotizacionEdit()
        {
            return PartialView();
        }

        [HttpGet]
        public ActionResult ProductoEdit()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            var marcaList = marcaService.ListarMarca(parameters);
            ViewBag.ListarMarca = WebHelper.ToSelectListItem(marcaList, (MarcaDTO x) => x.MarcaId.ToString(), (MarcaDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);
            var categoriaList = categoriaService.ListarCategoria(parameters);
            ViewBag.LstCategoria = WebHelper.ToSelectListItem(categoriaList, (CategoriaDTO x) => x.CategoriaId.ToString(), (CategoriaDTO x) => x.Nombre, SelectListFirstElementType.Todos, string.Empty);
            return PartialView();
        }

        [HttpPost]
        public JsonResult Delete(int id)
        {
            return Json(string.Empty);
        }

        #region Report

        /// <summary>
        /// Builds the A4 PDF for one order and streams it back inline. The default empty id fails
        /// Convert.ToInt32 with FormatException, which is logged and rethrown.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string ordenCompraId = "")
        {
            Logger.Trace("Inicio:: Reporte" + ordenCompraId);
            try
            {
                byte[] FileDownload = null;
                System.IO.Stream Report = null;
                EntidadViewModel entidad = ordenCompraService.ReporteOrdenCompra(Convert.ToInt32(ordenCompraId));
                ReportSharp pdfReport = new ReportSharp();
                var formato = "A4";
                FileDownload = pdfReport.ReportOrdenPedidoA4(entidad);
                // The PDF bytes are wrapped in a MemoryStream. FileStreamResult writes it to the
                // response and then disposes it.
                Report = new System.IO.MemoryStream(FileDownload);
                return new FileStreamResult(Report, "application/pdf");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        #endregion
    }
}
