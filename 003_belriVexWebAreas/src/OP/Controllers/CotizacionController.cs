/*
 * Serves the quotation screens of the OP area: a filtered tray of quotations, a form to create or
 * edit one, forms that turn a stored quotation into an invoice or an order, lookups for clients,
 * products, prices and catalogs, and a PDF print. Each form action first calls PopulateDropList so
 * the partial view finds its select lists in ViewBag, then fills a DTO with defaults or with the
 * stored quotation. Grid endpoints return a single page holding every matching row, each row
 * wrapped with a running index and a cell object. Saving receives three JSON strings:
 * CargarPedidoDTO builds the header, ListPedidoItem builds the lines, and EditAction "1" or "2"
 * chooses insert or update.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Web.Models;
using belriVex.Transport.ViewModel;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.IO;
using System.Web.Configuration;
using alteVia.Service.Contratos;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// All services arrive through the constructor and are held read-only. Per-request state lives
    /// only in ViewBag and in local filter dictionaries, so actions share no mutable data beyond
    /// the static logger and the static currency code.
    /// </summary>
    public class CotizacionController : AppController
    {
        /// <summary>
        /// Provides quotation headers and, through ListarCotizacionBien, the line lists behind
        /// ListarDetalle and ListarItem.
        /// </summary>
        private readonly ICotizacionRequerimientoService cotizacionRequerimientoService;
        /// <summary>
        /// Used only by GetCotizacion, which takes the header from the lines this service returns.
        /// </summary>
        private readonly ICotizacionRequerimientoBienService cotizacionRequerimientoBienService;
        private readonly IFormaPagoService _formaPagoService;
        private readonly IClienteService _clienteService;
        private readonly IDocumentoComercialService _docComercialService;
        private readonly IBienAlmacenService bienAlmacenService;
        private readonly ITipoOperacionService _tipoOperacionService;
        private readonly ITipoMovimientoService _tipoMovimientoService;
        private readonly Services.Contratos.IMonedaService _monedaService;
        private readonly IMarcaService marcaService;
        private readonly IAlmacenService _almacenService;
        private readonly ITipoPrecioService _tipoPrecioService;
        private readonly IImpuestoService _impuestoService;
        private readonly IBienPrecioService bienPrecioService;
        private readonly IUnidadMedidaService unidadMedidaService;
        private readonly Services.Contratos.ISerieService serieService;

        /// <summary>
        /// Called synchronously by ListarCliente and asynchronously by ListarContacto.
        /// </summary>
        private readonly IContactoService contactoService;
        
        private readonly IOrdenCompraService ordenCompraService;
        private readonly ITipoImpuestoService tipoImpuestoService;
        private readonly IEstadoOperacionService estadoOperacionService;
        /// <summary>
        /// Read for the exchange rate stored under system parameter code "0002", both in Create and
        /// in Facturar.
        /// </summary>
        private readonly IParametroSistemaService parametroSistemaService;

        private readonly ICategoriaService categoriaService;
        private readonly Services.IDireccionService direccionService;

        /// <summary>
        /// One NLog logger for the class; only ListarBandeja, Facturar and Reporte write to it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read once, when the type is first used, and kept for the life of the process. It is the
        /// currency code filter for new quotations in Create, and a missing "TipoMoneda" setting
        /// leaves it null.
        /// </summary>
        static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        /// <summary>
        /// usuarioService goes only to the base controller and is not kept here; every other
        /// dependency is stored in its own field one to one.
        /// </summary>
        public CotizacionController(ICotizacionRequerimientoService cotizacionRequerimientoService, ICotizacionRequerimientoBienService cotizacionRequerimientoBienService, IBienAlmacenService bienAlmacenService, IFormaPagoService formaPagoService, ITipoMovimientoService tipoMovimientoService, IMarcaService marcaService, IClienteService clienteService, IDocumentoComercialService docComercialService, ITipoOperacionService tipoOperacionService, IUsuarioService usuarioService, IImpuestoService impuestoService, IBienPrecioService bienPrecioService, Services.Contratos.IMonedaService monedaService, IOrdenCompraService ordenCompraService, ITipoPrecioService tipoPrecioService, IUnidadMedidaService unidadMedidaService, IAlmacenService almacenService, Services.Contratos.ISerieService serieService, ITipoImpuestoService tipoImpuestoService, IContactoService contactoService, IParametroSistemaService parametroSistemaService, IEstadoOperacionService estadoOperacionService, ICategoriaService categoriaService, Services.IDireccionService direccionService) : base(usuarioService)
        {
            this.cotizacionRequerimientoService = cotizacionRequerimientoService;
            this.cotizacionRequerimientoBienService = cotizacionRequerimientoBienService;
            _formaPagoService = formaPagoService;
            _clienteService = clienteService;
            _docComercialService = docComercialService;
            this.bienAlmacenService = bienAlmacenService;
            _tipoOperacionService = tipoOperacionService;
            _tipoMovimientoService = tipoMovimientoService;
            _monedaService = monedaService;
            _almacenService = almacenService;
            _tipoPrecioService = tipoPrecioService;
            _impuestoService = impuestoService;
            this.bienPrecioService = bienPrecioService;
            this.unidadMedidaService = unidadMedidaService;
            this.marcaService = marcaService;
            this.serieService = serieService;
            this.contactoService = contactoService;
            this.ordenCompraService = ordenCompraService;
            this.tipoImpuestoService = tipoImpuestoService;
            this.estadoOperacionService = estadoOperacionService;
            this.parametroSistemaService = parametroSistemaService;
            this.categoriaService = categoriaService;
            this.direccionService = direccionService;
        }

        /// <summary>
        /// Opens the quotation tray. The view receives only the select lists; the tray rows come
        /// from ListarBandeja, not from this action.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            PopulateDropList();
            return PartialView();
        }

        /// <summary>
        /// Returns the tray grid. Each text filter is added only when it is non-empty, so a blank
        /// field widens the search instead of matching empty values.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial,string docComercialId)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    filters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    filters.Add("fechaPedido", fechaPedido);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    filters.Add("razonSocial", razonSocial);
                }
                if (!string.IsNullOrEmpty(docComercialId))
                {
                    filters.Add("docComercialId", docComercialId);
                }
                // These two keys are always sent, whatever the client posts, so the search is
                // scoped by the values returned from the inherited UsuarioAlmacenId and
                // GetPeriodoEmpresaId.
                filters.Add("almacenId", UsuarioAlmacenId());
                filters.Add("periodoEmpresaId", GetPeriodoEmpresaId());

                var items = cotizacionRequerimientoService.ListarCotizacion(filters);
                // Row counter captured by the projection below. It advances once per row while
                // ToArray enumerates, numbering rows from 1; three quotations get i = 1, 2 and 3.
                int index = 1;

                // page and total are fixed at 1 and records carries the full count, so the client
                // receives every match as one page and no paging is done on the server.
                var data = new
                {
                    page = 1,
                    total = 1,
                    records = items.Count(),
                    rows = (from f in items.AsEnumerable()
                            select new
                            {
                                // FormaPagoDTO may be null and falls back to an empty string, but
                                // every row must carry ClienteDTO and MonedaDTO or the projection
                                // throws NullReferenceException. "dd/M/yyyy" pads the day to two
                                // digits and leaves the month unpadded, and Convert.ToDateTime
                                // turns a null FechaEntrega into DateTime.MinValue.
                                i = index++,
                                cell = new
                                {
                                    f.CotizacionRequerimientoId,
                                    Codigo = f.Codigo,
                                    condicion_pedido = (f.FormaPagoDTO == null) ? string.Empty: f.FormaPagoDTO.Nombre,
                                    fechadocumento = f.FechaEmision.ToString("dd/M/yyyy"),
                                    FechaEntrega = Convert.ToDateTime(f.FechaEntrega).ToString("dd/M/yyyy"),
                                    nroruc = f.ClienteDTO.NumeroDocumento,
                                    razonsocial = f.Cliente,
                                    Moneda = f.MonedaDTO.Simbolo,
                                    Cantidad = f.Cantidad,
                                    Subtotal = f.SubTotal,
                                    ImporteImpuesto=f.TotalImpuesto,
                                    Total = f.MontoTotal
                                }
                            }).ToArray()
                };

                return Json(data);
            }
            catch (Exception ex)
            {
                // The exception is logged before it is rethrown, so the caller gets a server error
                // while the log keeps the details.
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Prepares the invoice form from a stored quotation. Only editAction "1" fills the model;
        /// any other value returns an empty OrdenDTO with IsNew true and the select lists still
        /// populated.
        /// </summary>
        [HttpGet]
        public ActionResult Facturar(string editAction, string cotizacionRequerimientoId)
        {
            OrdenDTO ordenDTO = new OrdenDTO();
            Dictionary<string, object> filters = new Dictionary<string, object>();

            try
            {
                ViewBag.IsNew = true;
                // Runs before the switch so the select lists exist even when the switch matches no
                // case.
                PopulateDropList();

                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nuevo Registro de Facturas";
                        // Convert.ToInt32 turns a null id into 0, which is passed on to
                        // CotizacionGetById, and throws FormatException on empty or non-numeric
                        // text; that exception is logged and rethrown by the catch below.
                        var model = cotizacionRequerimientoService.CotizacionGetById(Convert.ToInt32(cotizacionRequerimientoId));
                        
                        ordenDTO.CotizacionRequerimientoId = model.CotizacionRequerimientoId;
                        ordenDTO.FechaEmision = model.FechaEmision;
                        ordenDTO.FechaEntrega = model.FechaEntrega;
                        ordenDTO.AlmacenId = UsuarioAlmacenId();
                        ordenDTO.DocumentoComercialId = UsuarioAlmacenId();
                        ordenDTO.EditAction = editAction;
                        // Movement type, operation type and document type come from fixed codes
                        // ("SL", "01", "01") rather than from the quotation. Each lookup result is
                        // dereferenced at once, so a code absent from its catalog throws.
                        ordenDTO.TipoMovimientoId = _tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                        ordenDTO.TipoOperacionId = _tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                        ordenDTO.DocumentoComercialId = _docComercialService.GetDocumentoComercial("01").DocumentoComercialId;
                        ordenDTO.TipoPrecioId = model.TipoPrecioId;
                        ordenDTO.FormaPagoId = model.FormaPagoId;
                        ordenDTO.MonedaId = model.MonedaId;
                        ordenDTO.ImpuestoId = model.ImpuestoId;
                        // The tax rate comes from the inherited ImpuestoNacional, while subtotal,
                        // discount, exempt, unaffected, tax and total amounts are copied from the
                        // quotation exactly as stored, with no recalculation.
                        ordenDTO.MontoImpuesto = ImpuestoNacional();
                        ordenDTO.NumeroRuc = model.ClienteDTO.NumeroDocumento;
                        ordenDTO.NumeroCotizacion = model.Codigo;
                        // The client select is built with the quotation's client as its only
                        // option and no placeholder entry, unlike the lists ListarCliente builds
                        // for editing.
                        ViewBag.ListarCliente = new List<SelectListItem>()
                        {
                            new SelectListItem()
                            {
                                Value = model.ClienteId.ToString(),
                                Text = model.ClienteDTO.RazonSocial
                            }
                        };
                        ordenDTO.Direccion = model.ClienteDTO.NombreVia;
                        ordenDTO.SubTotal = model.SubTotal;
                        ordenDTO.Descuento = model.Descuento;
                        ordenDTO.TotalInafecto = model.TotalInafecto;
                        ordenDTO.TotalExonerado = model.TotalExonerado;
                        ordenDTO.TotalImpuesto = model.TotalImpuesto;
                        ordenDTO.TotalPedido = model.MontoTotal;
                        // TrimEnd removes trailing whitespace from the tax code so the flag
                        // matches short codes such as the "N" that Create assigns to new
                        // quotations. ImpuestoDTO must be loaded with the quotation.
                        ordenDTO.FlagImpuesto = model.ImpuestoDTO.Codigo.TrimEnd();
                        // A fresh dictionary keeps the parameter lookup from receiving any earlier
                        // key.
                        filters = new Dictionary<string, object>();
                        filters.Add("codigo", "0002");
                        // The exchange rate is read from system parameter "0002" at the time the
                        // form opens, not taken from the quotation.
                        ordenDTO.TipoCambio = parametroSistemaService.GetParametroSistema(filters).ValorNumerico;

                        break;
                }


            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }

            return PartialView(ordenDTO);
        }

        /// <summary>
        /// Returns every unit of measure as a bare array of Value/Text pairs. Unlike ListarMarca,
        /// the result is not wrapped in a JsonResultMessage and Value stays numeric.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object>();
                var unidadList = unidadMedidaService.ListarUnidadMedida(filters);

                var query = unidadList.AsEnumerable().Select(x => new
                {
                    Value = x.UnidadMedidaId,
                    Text = x.Nombre
                });

                return Json(query);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one quotation with its lines, for loading into a client-side form. The header is
        /// taken from the first line's CotizacionRequerimientoDTO, so a quotation with no lines
        /// makes First throw InvalidOperationException, which is rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult GetCotizacion(string cotizacionRequerimientoId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object>();
                filters.Add("cotizacionRequerimientoId", cotizacionRequerimientoId);
                // Reads lines through cotizacionRequerimientoBienService, whereas ListarDetalle
                // and ListarItem use cotizacionRequerimientoService.ListarCotizacionBien.
                var items = cotizacionRequerimientoBienService.ListarCotizacionBien(filters);

                var head = items.First().CotizacionRequerimientoDTO;

                // FechaEntrega is formatted with the server's current culture, not the fixed
                // "dd/M/yyyy" of the tray. In Detail a null or empty line description falls back
                // to the product description and a null unit to the product's unit, the same
                // fallbacks ListarDetalle and ListarItem apply.
                var body = new
                {
                    head.CotizacionRequerimientoId,
                    head.ClienteId,
                    head.ClienteDTO.RazonSocial,
                    head.ClienteDTO.NombreVia,
                    head.ClienteDTO.NumeroDocumento,
                    FechaEntrega= Convert.ToDateTime(head.FechaEntrega).ToString(),
                    head.FormaPagoId,
                    head.MonedaId,
                    head.ImpuestoId,
                    head.AlmacenId,
                    head.SubTotal,
                    head.TotalInafecto,
                    head.TotalExonerado,
                    head.TotalImpuesto,
                    head.MontoTotal,
                    Detail = items.AsEnumerable().Select(f => new
                    {
                        f.CotizacionRequerimientoId,
                        f.TipoImpuestoId,
                        f.IncluyeImpuesto,
                        f.BienServicioId,
                        CodigoInterno = f.BienServicioDTO.Codigo,
                        Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null) ? f.BienServicioDTO.Descripcion : f.Descripcion,
                        UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                        f.Cantidad,
                        f.PesoNeto,
                        f.PesoBruto,
                        f.PorcentajeDescuento,
                        f.ValorDescuento,
                        f.ImporteDescuento,
                        f.ValorUnitario,
                        f.ImporteTotal
                    }).ToArray(),
                };
                
                // The header fields and the Detail array travel inside data, so the client reads
                // them from that property.
                jsonResultMessage.data = body;

                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Prepares the order form from a stored quotation; only editAction "1" fills the model.
        /// Compared with Facturar, no movement type, operation type, price type, tax flag or
        /// exchange rate is set, and failures are rethrown without being logged.
        /// </summary>
        [HttpGet]
        public ActionResult OrdenPedido(string editAction, string cotizacionRequerimientoId)
        {
            OrdenCompraDTO ordenDTO = new OrdenCompraDTO();

            try
            {
                PopulateDropList();
                ViewBag.IsNew = true;

                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nueva Orden de Pedido";
                        ordenDTO.EditAction = editAction;

                        var model = cotizacionRequerimientoService.CotizacionGetById(Convert.ToInt32(cotizacionRequerimientoId));
                        // The order document type comes from code "205", the same code
                        // PopulateDropList uses to build SerieOrPedList.
                        ordenDTO.DocumentoComercialId = _docComercialService.GetDocumentoComercial("205").DocumentoComercialId;
                        ordenDTO.CotizacionRequerimientoId = model.CotizacionRequerimientoId;
                        ordenDTO.FechaEmision = model.FechaEmision;
                        ordenDTO.FechaEntrega = model.FechaEntrega;
                        // The warehouse comes from GetAlmacenId, whereas Facturar and Create take
                        // it from UsuarioAlmacenId.
                        ordenDTO.AlmacenId = GetAlmacenId();
                        ordenDTO.MonedaId = model.MonedaId;
                        ordenDTO.ImpuestoId = model.ImpuestoId;
                        ordenDTO.FormaPagoId = model.FormaPagoId;
                        // The tax rate goes into ValorImpuesto here, while Facturar writes the
                        // same value into MontoImpuesto.
                        ordenDTO.ValorImpuesto = ImpuestoNacional();
                        ordenDTO.NumeroRuc = model.ClienteDTO.NumeroDocumento;
                        ordenDTO.NumeroCotizacion = model.Codigo;
                        // Same single-option client list as in Facturar: the quotation's client
                        // with no placeholder.
                        ViewBag.ListarCliente = new List<SelectListItem>()
                        {
                            new SelectListItem()
                            {
                                Value = model.ClienteId.ToString(),
                                Text = model.ClienteDTO.RazonSocial
                            }
                        };
                        ordenDTO.Direccion = model.ClienteDTO.NombreVia;
                        ordenDTO.SubTotal = model.SubTotal;
                        ordenDTO.Descuento = model.Descuento;
                        ordenDTO.TotalInafecto = model.TotalInafecto;
                        ordenDTO.TotalExonerado = model.TotalExonerado;
                        ordenDTO.TotalImpuesto = model.TotalImpuesto;
                        ordenDTO.MontoTotal = model.MontoTotal;
                        break;
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return PartialView(ordenDTO);
        }

        /// <summary>
        /// Read-only line grid for display: product code, commercial code, resolved description and
        /// unit, unit and brand names, quantity, unit price and line total.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string cotizacionRequerimientoId)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                // With an empty id no filter is sent at all, so the service is queried with an
                // empty dictionary.
                if (!string.IsNullOrEmpty(cotizacionRequerimientoId))
                {
                    filters.Add("cotizacionRequerimientoId", cotizacionRequerimientoId);
                }
                var items = cotizacionRequerimientoService.ListarCotizacionBien(filters);
                int index = 1;

                var data = new
                {
                    page = 1,
                    total = 1,
                    records = items.Count(),
                    rows = (from f in items.AsEnumerable()
                            select new
                            {
                                // UnidadMedidaDTO and MarcaDTO are read with ?. and give null
                                // names when absent, while BienServicioDTO is required on every
                                // line or the row throws NullReferenceException.
                                i = index++,
                                cell = new
                                {
                                    f.CotizacionRequerimientoBienId,
                                    Codigo = f.BienServicioDTO.Codigo,
                                    Abreaviatura = f.BienServicioDTO.CodigoComercial,
                                    Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null) ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    UnidadMedida = f.UnidadMedidaDTO?.Nombre,
                                    Marca = f.MarcaDTO?.Nombre,
                                    Cantidad = f.Cantidad,
                                    Precio = f.ValorUnitario,
                                    SubTotal = f.ImporteTotal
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
        /// Line grid for editing. It returns the line fields that ListPedidoItem reads back on
        /// save, plus PesoNeto, PesoBruto and IncluyeImpuesto, which the save path does not read.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string cotizacionRequerimientoId)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(cotizacionRequerimientoId))
                {
                    filters.Add("cotizacionRequerimientoId", cotizacionRequerimientoId);
                }
                var items = cotizacionRequerimientoService.ListarCotizacionBien(filters);
                int index = 1;

                var data = new
                {
                    page = 1,
                    total = 1,
                    records = items.Count(),
                    rows = (from f in items.AsEnumerable()
                            select new
                            {
                                // TipoImpuestoId and TipoImpuesto here come from the product, not
                                // from the line, so the edit grid shows the product's current tax
                                // type.
                                i = index++,
                                cell = new
                                {
                                    f.CotizacionRequerimientoBienId,
                                    f.CotizacionRequerimientoId,
                                    CodigoInterno = f.BienServicioDTO.Codigo,
                                    CodigoComercial = f.BienServicioDTO.CodigoComercial,
                                    f.BienServicioId,
                                    f.BienServicioDTO.TipoImpuestoId,
                                    TipoImpuesto = f.BienServicioDTO.TipoImpuestoDTO?.Codigo,
                                    Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null) ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    f.MarcaId,
                                    f.IncluyeImpuesto,
                                    f.PorcentajeDescuento,
                                    f.ValorDescuento,
                                    f.Cantidad,
                                    f.PesoNeto,
                                    f.PesoBruto,
                                    f.ValorUnitario,
                                    f.ImporteDescuento,
                                    f.ImporteTotal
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
        /// Product search for adding lines to a quotation. Each criterion is sent only when filled,
        /// and each row carries StockSistema along with brand and unit ids and names.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarProducto(string codigo, string codigoComercial, string marcaId, string categoriaId, string descripcion)
        {
            var filters = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    filters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    filters.Add("codigoComercial", codigoComercial);
                }
                if (!string.IsNullOrEmpty(marcaId))
                {
                    filters.Add("marcaId", marcaId);
                }
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    filters.Add("categoriaId", categoriaId);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    filters.Add("descripcion", descripcion);
                }
                // The warehouse from GetAlmacenId is always added, whatever filters the client
                // sent.
                filters.Add("almacenId", GetAlmacenId());
                
                // Awaited so the request thread is released while the product query runs.
                var items = await bienAlmacenService.ListarProductos(filters);
                int index = 1;
                var data = new
                {
                    page = 1,
                    total = 1,
                    records = items.Count(),
                    rows = (from f in items.AsEnumerable()
                            select new
                            {
                                i = index++,
                                cell = new
                                {
                                    f.BienAlmacenId,
                                    f.BienServicioId,
                                    f.Codigo,
                                    f.CodigoComercial,
                                    f.Descripcion,
                                    f.Marca,
                                    f.MarcaId,
                                    f.UnidadMedida,
                                    f.UnidadMedidaId,
                                    f.Abreaviatura,
                                    f.StockSistema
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
        /// Contacts of one client for a grid of id, name, document, phone and email.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarContacto(string ClienteId)
        {
            var filters = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(ClienteId))
                {
                    filters.Add("ClienteId", ClienteId);
                }
                else
                {
                    // A missing ClienteId sends the integer 0, while a filled one sends the raw
                    // string, so the service receives different value types under the same key.
                    filters.Add("ClienteId", 0);
                }

                var items = await contactoService.ListarContactoAsync(filters);
                int index = 1;
                var data = new
                {
                    page = 1,
                    total = 1,
                    records = items.Count(),
                    rows = (from f in items.AsEnumerable()
                            select new
                            {
                                i = index++,
                                cell = new
                                {
                                    f.ContactoId,
                                    f.NombreContacto,
                                    f.NumeroDocumentoContacto,
                                    f.TelefonoContacto,
                                    f.EmailContacto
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
        /// Brand options for a select: Value holds the id as text and the list is wrapped in
        /// JsonResultMessage.data.
        /// </summary>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object>();
                var marcaList = marcaService.ListarMarca(filters);

                var query = marcaList.AsEnumerable().Select(x => new SelectListItem
                {
                    Value = x.MarcaId.ToString(),
                    Text = x.Nombre
                });
                jsonResultMessage.data = query;

                // AllowGet is set, but [HttpPost] still restricts the action to POST.
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Quotation form. Case "1" fills defaults for a new quotation, case "2" loads the stored
        /// quotation for editing, and any other value yields an empty DTO with IsNew true.
        /// </summary>
        [AjaxRequest]
        [HttpGet]
        public ActionResult Create(string editAction, string cotizacionRequerimientoId)
        {
            CotizacionRequerimientoDTO cotizacionRequerimientoDTO = new CotizacionRequerimientoDTO();
            Dictionary<string, object> filters = new Dictionary<string, object>();

            try
            {
                ViewBag.IsNew = true;
                PopulateDropList();

                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nueva Cotizacion";
                        // Emission and delivery dates both start at the current server time; the
                        // client posts them back as FechaEmision and FechaEntrega.
                        cotizacionRequerimientoDTO.FechaEmision = DateTime.Now;
                        cotizacionRequerimientoDTO.AlmacenId = UsuarioAlmacenId();
                        cotizacionRequerimientoDTO.EditAction = editAction;
                        cotizacionRequerimientoDTO.FechaEntrega = DateTime.Now;
                        // Default price type, currency, document type, tax and payment method come
                        // from fixed codes. Each lookup result is dereferenced at once, so a code
                        // missing from its catalog throws and the form does not open.
                        cotizacionRequerimientoDTO.TipoPrecioId = _tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                        // The currency code is the static TipoMoneda setting read when the type
                        // was first used.
                        filters.Add("codigo", _tipoMoneda);
                        cotizacionRequerimientoDTO.MonedaId = _monedaService.GetMoneda(filters).MonedaId;
                        cotizacionRequerimientoDTO.DocumentoComercialId = _docComercialService.GetDocumentoComercial("200").DocumentoComercialId;
                        // A new dictionary is needed before each lookup: calling Add with "codigo"
                        // on the old one would throw ArgumentException for a duplicate key, and
                        // the tax lookup must see only codigo "N".
                        filters = new Dictionary<string, object>();
                        filters.Add("codigo", "N");
                        cotizacionRequerimientoDTO.ImpuestoId = _impuestoService.GetImpuesto(filters).ImpuestoId;

                        cotizacionRequerimientoDTO.FormaPagoId = _formaPagoService.GetFormaPago("008").FormaPagoId;
                        cotizacionRequerimientoDTO.ValorImpuesto = ImpuestoNacional();
                        // New quotations start with flag "N", the same code used above to look up
                        // ImpuestoId, so the flag and the selected tax agree.
                        cotizacionRequerimientoDTO.FlagImpuesto = "N";
                        filters = new Dictionary<string, object>();
                        filters.Add("codigo", "0002");
                        // Same exchange-rate lookup as in Facturar, under parameter code "0002".
                        cotizacionRequerimientoDTO.TipoCambio = parametroSistemaService.GetParametroSistema(filters).ValorNumerico;

                        break;
                    case "2" :
                        // IsNew is switched off only on this path; PopulateDropList has already
                        // run with IsNew true.
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Cotizacion";

                        // A null id becomes 0 and empty or non-numeric text throws
                        // FormatException; the loaded quotation replaces the DTO created at the
                        // top.
                        cotizacionRequerimientoDTO = cotizacionRequerimientoService.CotizacionGetById(Convert.ToInt32(cotizacionRequerimientoId));
                        // NumeroRuc and Direccion are copied from the client so the form shows
                        // them; ClienteDTO must come loaded with the quotation.
                        cotizacionRequerimientoDTO.NumeroRuc = cotizacionRequerimientoDTO.ClienteDTO.NumeroDocumento;
                        cotizacionRequerimientoDTO.Direccion = cotizacionRequerimientoDTO.ClienteDTO.NombreVia;
                        cotizacionRequerimientoDTO.EditAction = editAction;

                        // Fills the client, address and contact lists for the stored client, which
                        // the new-quotation path leaves unset.
                        ListarCliente(cotizacionRequerimientoDTO.ClienteId);
                        cotizacionRequerimientoDTO.ValorImpuesto = ImpuestoNacional();
                        // ImpuestoDTO must be loaded; TrimEnd gives the same flag format Facturar
                        // produces.
                        cotizacionRequerimientoDTO.FlagImpuesto = cotizacionRequerimientoDTO.ImpuestoDTO.Codigo.TrimEnd();

                        break;
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return PartialView(cotizacionRequerimientoDTO);
        }

        /// <summary>
        /// Fills ViewBag.ListarCliente, ListarDireccion and ListarContacto for one client id;
        /// callers only need to pass the id.
        /// </summary>
        private void ListarCliente(int id)
        {
            // BuscarPorCodigo receives the numeric client id, and its result becomes a select with
            // a placeholder first element.
            var query = _clienteService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = query.ToSelectListItem(
                x => x.ClienteId.ToString(),
                x => x.Denominacion, SelectListFirstElementType.GeneralSelecione
                );

            // One dictionary with key "clienteId" feeds both the address and the contact queries;
            // ListarContacto uses "ClienteId" with a capital C for the same purpose.
            var filters = new Dictionary<string, object>();
            filters.Add("clienteId", id);

            // Address and contact lists pass includeFirstElementBank as false, while the client
            // list leaves that argument at its default.
            var direccionList = direccionService.ListarDireccion(filters);
            ViewBag.ListarDireccion = direccionList.ToSelectListItem(
                x => x.DireccionId.ToString(),
                 x => x.NombreDireccion, SelectListFirstElementType.GeneralSelecione, includeFirstElementBank: false
                );

            var contactoList = contactoService.ListarContacto(filters);
            ViewBag.ListarContacto = contactoList.ToSelectListItem(
               c => c.ContactoId.ToString(),
               c => c.NombreContacto, SelectListFirstElementType.GeneralSelecione, includeFirstElementBank: false
            );
        }

        [HttpGet]
        public ActionResult ClienteEdit()
        {
            return PartialView();
        }


        /// <summary>
        /// Opens the product search dialog with brand and category selects, both built from an
        /// empty filter dictionary and without a placeholder argument.
        /// </summary>
        [HttpGet]
        public ActionResult ProductoEdit()
        {
            Dictionary<string, object> filters = new Dictionary<string, object>();
            
            var marcList = marcaService.ListarMarca(filters);
            ViewBag.ListarMarca = marcList.ToSelectListItem(x => x.MarcaId.ToString(), x => x.Nombre);

            var categoriaList = categoriaService.ListarCategoria(filters);
            ViewBag.LstCategoria = categoriaList.ToSelectListItem(x => x.CategoriaId.ToString(), x => x.Nombre);

            return PartialView();
        }

        /// <summary>
        /// Returns the price dialog view; it takes no input and builds no model.
        /// </summary>
        [HttpPost]
        public ActionResult PrecioBienEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Client autocomplete: the typed text goes to ListarProveedor under "query", and only
        /// ClienteId and Denominacion are returned.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var Filters = new Dictionary<string, object>();
                Filters.Add("query", query);

                var items = await _clienteService.ListarProveedor(Filters);
                var q = items.Select(f => new
                {
                    f.ClienteId,
                    f.Denominacion
                });
                jsonResultMessage.data = q;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up a client by tax number. With a match, data holds the first client; with none,
        /// data is left unset and message asks whether to register, so the client side must test
        /// data before using it.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var modelList = await _clienteService.BuscarPorRuc(numeroRuc);
                var query = modelList.Select(f => new
                {
                    f.ClienteId,
                    f.NumeroDocumento,
                    f.Denominacion,
                    f.NombreVia
                });
                // modelList is enumerated again by Count and by FirstOrDefault, so the projection
                // runs against the same result both times.
                if (modelList.Count() > 0)
                {
                    jsonResultMessage.data = query.FirstOrDefault();
                }
                else
                {
                    jsonResultMessage.message = "El cliente ingresado no existe desea registrarlo ?";
                }

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads one client by numeric id through the int overload of ListarProveedor, together
        /// with its addresses and contacts as select lists.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var modelList = await _clienteService.ListarProveedor(id);
                var query = modelList.Select(f => new
                {
                    f.ClienteId,
                    f.NumeroDocumento,
                    f.RazonSocial,
                    f.NombreVia,
                    Direccion = f.DireccionDTOList.ToSelectListItem(
               x => x.DireccionId.ToString(),
               x => x.NombreDireccion, SelectListFirstElementType.GeneralSelecione, includeFirstElementBank: false
            ),
                    Contacto = f.ContactoDTOList.ToSelectListItem(
                   x => x.ContactoId.ToString(),
                   x => x.NombreContacto, SelectListFirstElementType.GeneralSelecione, includeFirstElementBank: false
                )
                });
                // FirstOrDefault yields null for no match, so data is null rather than an error.
                jsonResultMessage.data = query.FirstOrDefault();
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills every select list the quotation, invoice and order views use. ViewBag keys are
        /// looked up by name at render time, so renaming any of them, including DocComerciaList and
        /// TipoMovimimentoList, breaks a view that uses the old key.
        /// </summary>
        private void PopulateDropList()
        {
            var filters = new Dictionary<string, object>();
            // This active-status filter is passed to every catalog query below until the
            // dictionary is replaced for the series lists.
            filters.Add("estado", EstadoConstante.ACTIVO);

            var formaPagoList = _formaPagoService.ListarFormaPago(filters);
            ViewBag.FormaPago = formaPagoList.ToSelectListItem(
                x=>x.FormaPagoId.ToString(),
                x=>x.Nombre
                );
            
            // SearchFor results are cast element by element, so an element of another type throws
            // InvalidCastException.
            var documentoComercialList = _docComercialService.SearchFor(filters).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = documentoComercialList.ToSelectListItem(
                x => x.DocumentoComercialId.ToString(),
                x => x.Nombre
            );

            var almacenList = _almacenService.SearchFor(filters).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = almacenList.ToSelectListItem(
                x => x.AlmacenId.ToString(),
                x => x.Nombre
            );

            var tipoMovimientoList = _tipoMovimientoService.SearchFor(filters).Cast<TipoMovimientoDTO>().ToList();
            ViewBag.TipoMovimimentoList = tipoMovimientoList.ToSelectListItem(
               x => x.TipoMovimientoId.ToString(),
               x => x.Nombre
           );

            var tipoOperacionList = _tipoOperacionService.SearchFor(filters).Cast<TipoOperacionDTO>().ToList();
            ViewBag.TipoOperacionList = tipoOperacionList.ToSelectListItem(
               x => x.TipoOperacionId.ToString(),
               x => x.Nombre
           );
            
            var monedaList = _monedaService.SearchFor(filters).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = monedaList.ToSelectListItem(
               x => x.MonedaId.ToString(),
               x => x.Nombre
           );

            var tipoPrecioList = _tipoPrecioService.SearchFor(filters).Cast<TipoPrecioDTO>().ToList();
            ViewBag.TipoPrecioList = tipoPrecioList.ToSelectListItem(
               x => x.TipoPrecioId.ToString(),
               x => x.Nombre
           );
            
            var impuestoList = _impuestoService.SearchFor(filters).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = impuestoList.ToSelectListItem(
               x => x.ImpuestoId.ToString(),
               x => x.Nombre
           );
            
            // Three series lists by document code: "200", "01" and "205", the codes Create,
            // Facturar and OrdenPedido use for their document types. Each list needs a fresh
            // dictionary because Add throws on the repeated keys.
            filters = new Dictionary<string, object>();
            filters.Add("almacenId", GetAlmacenId());
            filters.Add("codigo", "200");

            var serieList = serieService.ListarSerie(filters);
            ViewBag.SerieList = serieList.ToSelectListItem(
                x => x.SerieId.ToString(),
                x => x.NumeroSerie,SelectListFirstElementType.GeneralSelecione,true
            );

            filters = new Dictionary<string, object>();
            filters.Add("almacenId", GetAlmacenId());
            filters.Add("codigo", "01");

            var serieFacList = serieService.ListarSerie(filters);
            ViewBag.SerieFacList = serieFacList.ToSelectListItem(
                x => x.SerieId.ToString(),
                x => x.NumeroSerie, SelectListFirstElementType.GeneralSelecione, true
            );

            filters = new Dictionary<string, object>();
            filters.Add("almacenId", GetAlmacenId());
            filters.Add("codigo", "205");

            var serieOrPedList = serieService.ListarSerie(filters);
            ViewBag.SerieOrPedList = serieOrPedList.ToSelectListItem(
                x => x.SerieId.ToString(),
                x => x.NumeroSerie, SelectListFirstElementType.GeneralSelecione, true
            );
            
            // Receives the filters last built, holding almacenId and codigo "205", not the
            // active-status filter; moving this block changes what the query receives. Values are
            // the trimmed Codigo, not the id.
            var estadoOperacionList = estadoOperacionService.SearchFor(filters).Cast<EstadoOperacionDTO>().ToList();
            ViewBag.EstadoOperacionList = estadoOperacionList.ToSelectListItem(
                x => x.Codigo.Trim(),
                x => x.Nombre
            );

            // Fixed print formats offered as select options; the values are literal and not read
            // from any service.
            ViewBag.ListFormato = new List<SelectListItem>(){
                new SelectListItem()
                {
                    Value = "A4",
                    Text = "Tamaño A4"
                },
                new SelectListItem(){
                    Value = "A5",
                    Text = "Tamaño A5"
                },
                new SelectListItem(){
                    Value = "TC",
                    Text = "Tamaño Ticket"
                }
            };
        }

        /// <summary>
        /// Saves a quotation posted as the JSON strings Header, Detail and Row. An anti-forgery
        /// token is required, and request validation is turned off so those strings are accepted
        /// even when they hold markup characters. Any exception, including a missing key or a bad
        /// number, returns success false with the exception text instead of an error status.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            CotizacionRequerimientoDTO cotizacionRequerimientoDTO = new CotizacionRequerimientoDTO();

            try
            {
                // Header and lines are both parsed before any service call, so a malformed row
                // stops the request before anything is written.
                cotizacionRequerimientoDTO = CargarPedidoDTO(collection);
                cotizacionRequerimientoDTO.CotizacionReqItemList = ListPedidoItem(collection);

                // An EditAction other than "1" or "2" saves nothing and returns the message object
                // as constructed.
                switch (collection.EditAction)
                {
                    case "1":
                        await cotizacionRequerimientoService.InsertarCotizacion(cotizacionRequerimientoDTO);
                        jsonResultMessage.message = "Grabado exitosamente.";
                        break;
                    case "2":
                        // The message is set before the update runs; if the update fails, the
                        // catch overwrites it with the exception text.
                        jsonResultMessage.message = "Actualizado exitosamente.";
                        await cotizacionRequerimientoService.ActualizarCotizacion(cotizacionRequerimientoDTO);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the message and success flag are returned on failure; nothing is logged
                // here.
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Maps the Header and Detail JSON onto a quotation DTO. A missing required key throws
        /// KeyNotFoundException and empty or non-numeric text throws FormatException, both caught
        /// by Create. For example, "ContactoId": "" leaves ContactoId unset, whereas "SerieId": ""
        /// throws.
        /// </summary>
        private CotizacionRequerimientoDTO CargarPedidoDTO(JsonHeader collection)
        {
            var cotizacionRequerimientoDTO = new CotizacionRequerimientoDTO();
            Dictionary<string, string> head = WebHelper.JsonToDictionary(collection.Header);
            Dictionary<string, string> detail = WebHelper.JsonToDictionary(collection.Detail);

            // The id is read only when editing; on insert it keeps the DTO default.
            if (collection.EditAction == "2")
            {
                cotizacionRequerimientoDTO.CotizacionRequerimientoId = Convert.ToInt32(head["CotizacionRequerimientoId"]);
            }
            cotizacionRequerimientoDTO.SerieId = Convert.ToInt32(head["SerieId"]);
            cotizacionRequerimientoDTO.Codigo = head["Codigo"].ToString();
            cotizacionRequerimientoDTO.AlmacenId = Convert.ToInt32(head["AlmacenId"]);
            cotizacionRequerimientoDTO.TipoPrecioId = Convert.ToInt32(head["TipoPrecioId"]);
            // The document type is always looked up by code "200" on the server, whatever the
            // client posts.
            cotizacionRequerimientoDTO.DocumentoComercialId = _docComercialService.GetDocumentoComercial("200").DocumentoComercialId;

            // Contact and address are optional: an absent key or empty value leaves them unset
            // instead of failing.
            if (head.ContainsKey("ContactoId") && !string.IsNullOrEmpty(head["ContactoId"]))
            {
                cotizacionRequerimientoDTO.ContactoId = Convert.ToInt32(head["ContactoId"]);
            }
            if (head.ContainsKey("DireccionId") && !string.IsNullOrEmpty(head["DireccionId"]))
            {
                cotizacionRequerimientoDTO.DireccionId = Convert.ToInt32(head["DireccionId"]);
            }
            // Dates are parsed with the server's current culture by Convert.ToDateTime, so the
            // posted format must match it.
            cotizacionRequerimientoDTO.FechaEmision = Convert.ToDateTime(head["FechaEmision"]);
            cotizacionRequerimientoDTO.FechaEntrega = Convert.ToDateTime(head["FechaEntrega"]);
            cotizacionRequerimientoDTO.FormaPagoId = Convert.ToInt32(head["FormaPagoId"]);
            cotizacionRequerimientoDTO.ClienteId = Convert.ToInt32(head["ClienteId"]);
            cotizacionRequerimientoDTO.MonedaId = Convert.ToInt32(head["MonedaId"]);
            cotizacionRequerimientoDTO.ImpuestoId = Convert.ToInt32(head["ImpuestoId"]);
            cotizacionRequerimientoDTO.Observacion = head["Observacion"].ToString().Trim();
            
            // Period, personnel and branch come from inherited helpers, never from posted data.
            cotizacionRequerimientoDTO.PeriodoEmpresaId = GetPeriodoEmpresaId();
            cotizacionRequerimientoDTO.PersonalId = GetPersonalUsuarioId();
            cotizacionRequerimientoDTO.SucursalId = GetSucursalId();

            // Header quantity is always zero; the amounts below are the client's totals taken from
            // Detail and are not recalculated here.
            cotizacionRequerimientoDTO.Cantidad = decimal.Zero;
            cotizacionRequerimientoDTO.SubTotal = Convert.ToDecimal(detail["SubTotal"]);
            cotizacionRequerimientoDTO.TotalExonerado = Convert.ToDecimal(detail["TotalExonerado"]);
            cotizacionRequerimientoDTO.TotalInafecto = Convert.ToDecimal(detail["TotalInafecto"]);
            cotizacionRequerimientoDTO.Descuento = Convert.ToDecimal(detail["Descuento"]);
            cotizacionRequerimientoDTO.TotalImpuesto = Convert.ToDecimal(detail["TotalImpuesto"]);
            cotizacionRequerimientoDTO.MontoTotal = Convert.ToDecimal(detail["MontoTotal"]);
            // TipoCambio comes from Header, although the other amounts come from Detail.
            cotizacionRequerimientoDTO.TipoCambio = Convert.ToDecimal(head["TipoCambio"]);

            // Audit data is applied last, after every field is mapped.
            AuditDTO(cotizacionRequerimientoDTO);
            return cotizacionRequerimientoDTO;
        }

        /// <summary>
        /// Builds one line DTO per element of the Row JSON array. Every key listed is required, and
        /// an empty array gives an empty list.
        /// </summary>
        private List<CotizacionRequerimientoBienDTO> ListPedidoItem(JsonHeader collection)
        {
            List<CotizacionRequerimientoBienDTO> listDetail = new List<CotizacionRequerimientoBienDTO>();
            var jsonDetail = WebHelper.JsonToArrayDictionary(collection.Row);

            foreach (var i in jsonDetail)
            {
                CotizacionRequerimientoBienDTO cotizacionBienDTO = new CotizacionRequerimientoBienDTO();

                // Ids go through Convert.ToInt32, so each row must carry numeric text for them;
                // "0" converts to 0, empty text throws FormatException.
                cotizacionBienDTO.CotizacionRequerimientoBienId = Convert.ToInt32(i["CotizacionRequerimientoBienId"]);
                cotizacionBienDTO.CotizacionRequerimientoId = Convert.ToInt32(i["CotizacionRequerimientoId"]);
                cotizacionBienDTO.Descripcion = Convert.ToString(i["Descripcion"]);
                cotizacionBienDTO.BienServicioId = Convert.ToInt32(i["BienServicioId"]);
                // Unit, tax type and brand are required integers on every line, unlike the
                // optional contact and address on the header.
                cotizacionBienDTO.UnidadMedidaId = Convert.ToInt32(i["UnidadMedidaId"]);
                cotizacionBienDTO.TipoImpuestoId = Convert.ToInt32(i["TipoImpuestoId"]);
                cotizacionBienDTO.MarcaId = Convert.ToInt32(i["MarcaId"]);
                cotizacionBienDTO.Cantidad = Convert.ToDecimal(i["Cantidad"]);
                cotizacionBienDTO.ValorUnitario = Convert.ToDecimal(i["ValorUnitario"]);
                cotizacionBienDTO.PorcentajeDescuento = Convert.ToDecimal(i["PorcentajeDescuento"]);
                cotizacionBienDTO.ValorDescuento = Convert.ToDecimal(i["ValorDescuento"]);
                cotizacionBienDTO.ImporteDescuento = Convert.ToDecimal(i["ImporteDescuento"]);
                cotizacionBienDTO.ImporteTotal = Convert.ToDecimal(i["ImporteTotal"]);
                // Every posted line is marked active regardless of what the client sent.
                cotizacionBienDTO.Estado = EstadoConstante.ACTIVO;

                listDetail.Add(cotizacionBienDTO);
            }

            return listDetail;
        }

        /// <summary>
        /// Returns prices for a product through the async price service, wrapped in
        /// JsonResultMessage.data.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            var filters = new Dictionary<string, object>();
            try
            {
                // almacenId and pasarela are overwritten on the server whatever the client posted,
                // and the whole view model then travels as the single filter entry "bienPrecio".
                viewModel.almacenId = GetAlmacenId();
                viewModel.pasarela = "0";
                
                filters.Add("bienPrecio", viewModel);
                var items = await bienPrecioService.ListarBienPrecios(filters);
                
                jsonResultMessage.data = items;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }

            // Reached only after an exception; success is false and the message holds the
            // exception text.
            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Price grid for one product in the current warehouse, showing price type, margin and the
        /// prices without tax, in local currency and in dollars.
        /// </summary>
        [HttpPost]
        public JsonResult ListarPrecio(string bienServicioId)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                filters.Add("bienServicioId", bienServicioId);
                filters.Add("almacenId", GetAlmacenId());

                // Each price must carry TipoPrecioDTO, whose Nombre appears in the cell as a
                // property named Nombre; a missing one throws NullReferenceException.
                List<BienPrecioDTO> items = bienPrecioService.SearchFor(filters).Cast<BienPrecioDTO>().ToList();
                int index = 1;

                var data = new
                {
                    page = 1,
                    total = 1,
                    records = items.Count(),
                    rows = (from f in items.AsEnumerable()
                            select new
                            {
                                i = index++,
                                cell = new
                                {
                                    f.BienPrecioId,
                                    f.TipoPrecioId,
                                    f.BienAlmacenId,
                                    f.TipoPrecioDTO.Nombre,
                                    f.Margen,
                                    f.PrecioSinIgv,
                                    f.PrecioNacional,
                                    f.PrecioDolares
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

        [HttpPost]
        public JsonResult Delete(int id)
        {
            return Json(string.Empty);
        }

        /// <summary>
        /// Returns operation types for a movement type as select options.
        /// </summary>
        [HttpPost]
        public JsonResult GetTipoOperacion(string codigo)
        {
            JsonResultMessage resultMessage = new JsonResultMessage();
            try
            {
                // The parameter named codigo is sent under "tipoMovimientoId"; the returned Values
                // are the operation Codigo, not TipoOperacionId.
                var filters = new Dictionary<string, object>()
                {
                    { "tipoMovimientoId", codigo }
                };

                List<TipoOperacionDTO> operacionDTOList = _tipoOperacionService.SearchFor(filters).Cast<TipoOperacionDTO>().ToList();
                resultMessage.data = operacionDTOList.ToSelectListItem(
                   x => x.Codigo.ToString(),
                   x => x.Nombre
               );
            }
            catch (Exception ex)
            {
                resultMessage.message = ex.Message;
                resultMessage.success = false;
            }

            return Json(resultMessage, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the tax code of one tax as FlagImpuesto. Trim here also removes leading spaces,
        /// while Create and Facturar use TrimEnd; any exception ends with success false and its
        /// message.
        /// </summary>
        [HttpPost]
        public JsonResult GetTipoImpuesto(string impuestoId)
        {
            JsonResultMessage resultMessage = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object>()
                {
                    { "impuestoId", impuestoId }
                };

                ImpuestoDTO impuestoDTO = _impuestoService.GetImpuesto(filters);
                resultMessage.data = new
                {
                    FlagImpuesto = impuestoDTO.Codigo.Trim()
                };
            }
            catch (Exception ex)
            {
                resultMessage.message = ex.Message;
                resultMessage.success = false;
            }

            return Json(resultMessage, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the contact dialog view with no model.
        /// </summary>
        [HttpGet]
        public ActionResult ContactoEdit()
        {
            return PartialView();
        }


        /// <summary>
        /// Returns tax-affectation types as select options, with Value holding TipoImpuestoId as
        /// text; errors come back as success false with the message.
        /// </summary>
        [HttpPost]
        public JsonResult GetTipoAfectacion()
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object>();
                var query = tipoImpuestoService.ListarTipoImpuesto(filters);
                var items = query.Select(x => new SelectListItem
                {
                    Value = x.TipoImpuestoId.ToString(),
                    Text = x.Nombre
                }).ToList();

                jsonResult.data = items;

            }
            catch (Exception ex)
            {
                jsonResult.message = ex.Message;
                jsonResult.success = false;
            }
            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Prints one quotation as an A4 PDF. With the default empty id, Convert.ToInt32 throws
        /// FormatException, which is logged and rethrown, so no file is produced.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string cotizacionRequerimientoId = "")
        {
            Logger.Trace("Inicio:: Reporte" + cotizacionRequerimientoId);
            try
            {
                byte[] abytes = null;
                Stream stream = null;


                EntidadViewModel entidad = cotizacionRequerimientoService.ReporteCotizacion(Convert.ToInt32(cotizacionRequerimientoId));

                // A new report builder is created for each request and turns the report model into
                // the PDF bytes.
                var reportSharp = new Services.ITextReport.ReportSharp();

                abytes = reportSharp.ReportCotizacionA4(entidad);

                // The bytes are wrapped in a MemoryStream and sent as "application/pdf" with no
                // file name, so no download name is suggested to the browser.
                stream = new MemoryStream(abytes);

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
