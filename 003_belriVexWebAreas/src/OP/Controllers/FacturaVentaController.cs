/*
 * Serves the sales-invoice screens of the OP area. It renders the bandeja and the invoice edit
 * partial views, answers the grid and lookup requests those views make, and saves an invoice with
 * its line items and payment instalments through the order services. Every grid action builds a
 * service filter dictionary, maps each row to an anonymous `{Id, cell}` object and wraps the rows
 * in a one-page `{total, page, records, rows}` payload. The view actions call PopulateDropList
 * first, because the edit form binds to the ViewBag lists it fills. On save, the posted JsonHeader
 * is split into its Header, Detail, Row and Form strings, which are parsed into one OrdenDTO
 * before it is inserted or updated.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.IO;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Keeps no state between requests apart from the injected services. The current user's
    /// warehouse, period, company, branch and personal id come from AppController helpers and are
    /// copied into the service filters and into the saved order.
    /// </summary>
    public class FacturaVentaController : AppController
    {
        /// <summary>
        /// Static, so every controller instance shares one NLog logger. Only GuiaRemision,
        /// ListarBienPrecio and Reporte write to it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read once, when the class is first used, from the TipoMoneda app setting. Create uses it
        /// as the "codigo" filter that finds the default MonedaId for a new invoice. If the setting
        /// is missing, the value is null and that null is passed as the filter.
        /// </summary>
        private static readonly string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];
        private readonly Service.IOrdenService _pedidoService;
        private readonly Service.IOrdenItemService _pedidoItemService;
        private readonly Service.IFormaPagoService _formaPagoService;
        private readonly Service.IClienteService _clienteService;
        private readonly Service.IDocumentoComercialService _docComercialService;
        private readonly Service.IBienServicioService _productoService;
        private readonly Service.ITipoOperacionService _tipoOperacionService;
        private readonly Service.ITipoMovimientoService _tipoMovimientoService;
        private readonly Services.Contratos.IMonedaService _monedaService;
        private readonly Services.IParametroSistemaService parametroSistemaService;
        private readonly Service.IAlmacenService _almacenService;
        private readonly Service.IImpuestoService _impuestoService;
        private readonly Service.ITipoPrecioService tipoPrecioService;
        private readonly Services.IBienAlmacenService bienAlmacenService;
        private readonly Service.IBienPrecioService bienPrecioService;
        private readonly Services.IDireccionService direccionService;
        private readonly Services.Contratos.ISerieService serieService;
        private readonly Services.IUnidadMedidaService unidadMedidaService;
        private readonly Service.ICotizacionRequerimientoService cotizacionRequerimientoService;
        private readonly Service.ICotizacionRequerimientoBienService cotizacionRequerimientoBienService;
        private readonly Service.IOrdenCompraService ordenCompraService;
        private readonly Service.IOrdenCompraBienServicioService ordenCompraBienServicioService;
        private readonly Services.IServiceClient serviceClient;
        private readonly Services.Interfaces.IGuiaRemisionService _guiaRemisionService;
        private readonly Services.Interfaces.IGuiaRemisionBienService _guiaRemisionBienService;
        private readonly Service.IFormaCancelacionService _formaCancelacionService;
        private readonly Service.IMarcaService marcaService;
        private readonly Service.ICategoriaService categoriaService;
        private readonly Service.IFormaVentaService _formaVentaService;

        /// <summary>
        /// usuarioService goes only to the AppController base constructor and is not kept here.
        /// Every other dependency is stored in a readonly field and never reassigned.
        /// </summary>
        public FacturaVentaController(Service.IOrdenService pedidoService,
            Service.IOrdenItemService pedidoItemService,
            Service.IBienServicioService productoService,
            Service.IFormaPagoService formaPagoService,
            Services.IParametroSistemaService parametroSistemaService,
            Service.IBienPrecioService bienPrecioService,
            Service.IClienteService clienteService,
            Service.IDocumentoComercialService docComercialService,
            Service.ITipoOperacionService tipoOperacionService,
            Service.IUsuarioService usuarioService,
            Service.IImpuestoService impuestoService,
            Services.Contratos.IMonedaService monedaService,
            Service.ITipoMovimientoService tipoMovimientoService,
            Services.IBienAlmacenService bienAlmacenService,
            Services.IDireccionService direccionService,
            Service.IAlmacenService almacenService,
            Services.IServiceClient serviceClient,
            Services.IUnidadMedidaService unidadMedidaService,
            Service.ICotizacionRequerimientoService cotizacionRequerimientoService,
            Service.ITipoPrecioService tipoPrecioService,
            Services.Contratos.ISerieService serieService,
            Service.IOrdenCompraService ordenCompraService,
            Service.ICotizacionRequerimientoBienService cotizacionRequerimientoBienService,
            Service.IOrdenCompraBienServicioService ordenCompraBienServicioService,
            Services.Interfaces.IGuiaRemisionService guiaRemisionService,
            Services.Interfaces.IGuiaRemisionBienService guiaRemisionBienService,
            Service.IFormaCancelacionService formaCancelacionService,
            Service.ICategoriaService categoriaService,
            Service.IMarcaService marcaService,
            Service.IFormaVentaService formaVentaService) : base(usuarioService)
        {
            this._pedidoService = pedidoService;
            this._pedidoItemService = pedidoItemService;
            this._formaPagoService = formaPagoService;
            this._clienteService = clienteService;
            this._docComercialService = docComercialService;
            this._productoService = productoService;
            this._tipoOperacionService = tipoOperacionService;
            this._monedaService = monedaService;
            this._almacenService = almacenService;
            this._impuestoService = impuestoService;
            this._tipoMovimientoService = tipoMovimientoService;
            this._guiaRemisionService = guiaRemisionService;
            this._guiaRemisionBienService = guiaRemisionBienService;
            this._formaCancelacionService = formaCancelacionService;
            this.tipoPrecioService = tipoPrecioService;
            this.parametroSistemaService = parametroSistemaService;
            this.bienAlmacenService = bienAlmacenService;
            this.bienPrecioService = bienPrecioService;
            this.direccionService = direccionService;
            this.serieService = serieService;
            this.unidadMedidaService = unidadMedidaService;
            this.cotizacionRequerimientoService = cotizacionRequerimientoService;
            this.cotizacionRequerimientoBienService = cotizacionRequerimientoBienService;
            this.ordenCompraService = ordenCompraService;
            this.ordenCompraBienServicioService = ordenCompraBienServicioService;
            this.serviceClient = serviceClient;
            this.categoriaService = categoriaService;
            this.marcaService = marcaService;
            this._formaVentaService = formaVentaService;
        }

        // GET: //OP//FacturaVenta
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            // PopulateDropList has already set ViewBag.ListFormato, with A4 first and nothing
            // selected. The list assigned next replaces it, so the bandeja shows Ticket first with
            // A4 preselected, while the edit form keeps the other order.
            this.PopulateDropList();
            ViewBag.ListFormato = new List<SelectListItem> {
                new SelectListItem() { Value="TC", Text="Ticket"},
                new SelectListItem() { Value="A4", Text="A4", Selected=true},
                new SelectListItem() { Value="A5", Text="A5"}
            };
            // Returned as a partial view because the AjaxRequest attribute marks this as content
            // loaded into an existing page.
            return PartialView();
        }

        /// <summary>
        /// Feeds the bandeja grid with the invoices that match the optional search fields typed by
        /// the user.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string docComercialId)
        {
            // Only non-empty search fields are added. An omitted field leaves its key out of the
            // dictionary instead of sending an empty string, so the service can tell "no filter"
            // from "filter by blank".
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
                if (!string.IsNullOrEmpty(docComercialId))
                {
                    parameters.Add("docComercialId", docComercialId);
                }
                // These three keys are always sent, whatever the user typed: the document code
                // "01", the user's warehouse from UsuarioAlmacenId and the period from
                // GetPeriodoEmpresaId.
                parameters.Add("documento", "01");
                parameters.Add("almacenId", this.UsuarioAlmacenId());
                parameters.Add("periodoEmpresaId", this.GetPeriodoEmpresaId());
                var pedidoResult = _pedidoService.ListarPedido(parameters);

                // contador is captured by the query below. The query is lazy and runs when Json
                // serializes the result, so that is when the Ids 1, 2, 3… are given out in row
                // order.
                int contador = 1;

                var query = from f in pedidoResult.AsEnumerable()
                            select new
                            {
                                // Id is only the grid's row number. The key of the order travels
                                // in cell.OrdenId, and that is the value the other actions expect
                                // as ordenId.
                                Id = contador++,
                                cell = new
                                {
                                    f.OrdenId,
                                    f.RequestId,
                                    f.Codigo,
                                    f.EstadoTexto,
                                    f.EstadoLetra,
                                    f.NumeroOrdenCompra,
                                    f.NumeroCotizacion,
                                    DocumentoComercial = f.DocumentoComercialDTO?.Nombre,
                                    TipoOperacion = f.TipoOperacionDTO?.Nombre,
                                    FormaPagoCodigo = f.FormaPagoDTO?.Codigo,
                                    FormaPago = f.FormaPagoDTO?.Nombre,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                                    FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                                    Cliente = f.Cliente,
                                    f.MonedaDTO.Simbolo,
                                    f.TotalImpuesto,
                                    f.SubTotal,
                                    f.Cantidad,
                                    f.TotalPedido
                                }
                            };
                // total and page are fixed at 1, so the grid receives every matching row as a
                // single page. records is the number of orders the service returned.
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = pedidoResult.Count,
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists the remission guides of the user's warehouse so one can be picked and linked to
        /// the invoice. Unlike ListarBandeja, this list takes no search fields.
        /// </summary>
        [HttpPost]
        public ActionResult ListarGuiaRemision()
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("almacenId", this.UsuarioAlmacenId());
                var pedidoResult = _guiaRemisionService.ListarGuiaRemision(parameters);
                int contador = 1;
                var query = from f in pedidoResult.AsEnumerable()
                            select new
                            {
                                // The row number is assigned when the lazy query is enumerated
                                // during serialization. GuiaRemisionId in the cell is the key that
                                // GetGuiaRemision later expects.
                                Id = contador++,
                                cell = new
                                {
                                    f.GuiaRemisionId,
                                    f.Codigo,
                                    f.EstadoTexto,
                                    f.EstadoLetra,
                                    f.ConceptoTrasladoDTO.Descripcion,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                    FechaEntrega = f.FechaEntrega.ToString("dd/MM/yyyy"),
                                    Cliente = f.ClienteDTO.NumeroDocumento + " " + f.ClienteDTO.RazonSocial
                                }
                            };
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = pedidoResult.Count(),
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Read-only detail grid of an order's items. It adds the unit name for display, which
        /// ListarItem leaves out.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                // When ordenId is empty, the service receives an empty dictionary, with no ordenId
                // key at all.
                if (!string.IsNullOrEmpty(ordenId))
                {
                    parameters.Add("ordenId", ordenId);
                }
                var result = _pedidoItemService.ListarOrdenItem(parameters);

                int contador = 1;

                var query = from f in result.AsEnumerable()
                            select new
                            {
                                Id = contador++,
                                cell = new
                                {
                                    f.OrdenItemId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null) ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    UnidadMedidaNombre = (f.UnidadMedidaDTO == null) ? f.BienServicioDTO.UnidadMedidaDTO.Nombre : f.UnidadMedidaDTO.Nombre,
                                    f.ValorUnitario,
                                    f.PorcentajeDescuento,
                                    f.ValorDescuento,
                                    f.Cantidad,
                                    f.ImporteDescuento,
                                    f.ImporteTotal
                                }
                            };
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = result.Count(),
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Item grid used while editing an invoice. Besides the amounts, it returns the order id,
        /// the tax type, the brand and the product's tax-type code, and most of these fields match
        /// the keys ListPedidoItem reads back when the form is saved.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                // An empty ordenId sends no filter key, the same as in ListarDetalle.
                if (!string.IsNullOrEmpty(ordenId))
                {
                    parameters.Add("ordenId", ordenId);
                }
                var result = _pedidoItemService.ListarOrdenItem(parameters);

                int contador = 1;

                var query = from f in result.AsEnumerable()
                            select new
                            {
                                Id = contador++,
                                cell = new
                                {
                                    f.OrdenItemId,
                                    f.OrdenId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    TransferId = f.BienServicioDTO.TipoImpuestoDTO?.Codigo,
                                    f.TipoImpuestoId,
                                    Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null) ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                    UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                    f.MarcaId,
                                    f.ValorUnitario,
                                    f.PorcentajeDescuento,
                                    f.ValorDescuento,
                                    f.Cantidad,
                                    f.ImporteDescuento,
                                    f.ImporteTotal
                                }
                            };
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = result.Count(),
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Client search used by the customer picker. It filters by RUC number and business name,
        /// and either field may be left empty.
        /// </summary>
        [HttpPost]
        public ActionResult ListarProveedor(string numeroRuc, string razonSocial)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(numeroRuc))
                {
                    parameters.Add("numeroRuc", numeroRuc);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    parameters.Add("razonSocial", razonSocial);
                }
                // SearchFor returns untyped items. Cast fails with InvalidCastException if any
                // item is not a ClienteDTO. ToList runs the search once, so Count and the query
                // below read the same list.
                var result = _clienteService.SearchFor(parameters, string.Empty).Cast<ClienteDTO>().ToList();

                int contador = 1;

                // Rows are sorted newest first by FechaCreacion before they are numbered, so Id 1
                // is always the most recently created client.
                var query = from f in result.OrderByDescending(f => f.FechaCreacion).AsEnumerable()
                            select new
                            {
                                Id = contador++,
                                cell = new
                                {
                                    f.ClienteId,
                                    RazonSocial = f.RazonSocial,
                                    Telefono = f.Telefono,
                                    Celular = f.Celular
                                }
                            };
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = result.Count,
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Product search for adding invoice lines. It looks only in the warehouse given by
        /// GetAlmacenId and returns the stock and lot data for each product.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarProducto(string codigo, string codigoComercial,
             string marcaId, string categoriaId, string descripcion)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    parameters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    parameters.Add("codigoComercial", codigoComercial);
                }
                if (!string.IsNullOrEmpty(marcaId))
                {
                    parameters.Add("marcaId", marcaId);
                }
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    parameters.Add("categoriaId", categoriaId);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    parameters.Add("descripcion", descripcion);
                }
                // The warehouse is always added, so a search with every field empty still covers
                // only that warehouse.
                parameters.Add("almacenId", GetAlmacenId());

                var result = await bienAlmacenService.ListarProductos(parameters);

                // The existing list is reused when the service already returned one. Otherwise the
                // result is materialised once, so the count below and the later serialization do
                // not run the service query twice.
                var result2 = result as IList<BienServicioStoreDTO> ?? result.ToList();
                var count = result2.Count();

                int contador = 1;

                var query = from f in result2.AsEnumerable()
                            select new
                            {
                                Id = contador++,
                                cell = new
                                {
                                    f.BienAlmacenId,
                                    f.BienServicioId,
                                    f.CodigoComercial,
                                    f.Codigo,
                                    f.Descripcion,
                                    f.Marca,
                                    f.MarcaId,
                                    f.UnidadMedidaId,
                                    f.UnidadMedida,
                                    f.StockSistema,
                                    f.NumeroLote
                                }
                            };

                // records uses the count taken from the materialised list, so it always matches
                // the number of rows sent.
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = count,
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists a client's delivery addresses for the address grid.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDireccion(string ClienteId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ClienteId))
                {
                    parameters.Add("ClienteId", ClienteId);
                }
                else
                {
                    // With no client, the integer 0 is sent instead of leaving the key out, which
                    // unlike the other filters keeps a client condition in the query.
                    parameters.Add("ClienteId", 0);
                }
                // The untyped SearchFor result is cast to DireccionClienteDTO. A Cast failure
                // throws, and the catch below rethrows it.
                var result = direccionService.SearchFor(parameters, string.Empty).Cast<DireccionClienteDTO>().ToList();

                int contador = 1;

                var query = from f in result.AsEnumerable()
                            select new
                            {
                                Id = contador++,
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
                            };
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = result.Count,
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Opens the invoice form. editAction "1" prepares a new invoice with default values, and
        /// "2" loads an existing one by ordenId.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public async Task<ActionResult> Create(string editAction, string ordenId)
        {
            var dto = new OrdenDTO();
            var parameters = new Dictionary<string, object>();

            try
            {
                // Starts as true. The edit branch lowers it only for orders whose state letter is
                // "A".
                ViewBag.IsNew = true;

                // Must run before the view renders, because the form binds its dropdowns to the
                // ViewBag entries this call fills.
                PopulateDropList();

                switch (editAction)
                {
                    // Each default is resolved from a fixed code through its service, and the
                    // returned DTO is read directly. If any of these codes does not exist, the
                    // call throws NullReferenceException and the form does not open.
                    case "1":
                        ViewBag.Title = "Nuevo Registro de Facturas";
                        dto.FechaEmision = DateTime.Now;
                        // The invoice starts in the warehouse assigned to the current user.
                        dto.AlmacenId = this.UsuarioAlmacenId();
                        dto.DocumentoComercialId = this.UsuarioAlmacenId();
                        dto.EditAction = editAction;
                        dto.DocumentoComercialId = this._docComercialService.GetDocumentoComercial("01").DocumentoComercialId;
                        dto.TipoMovimientoId = this._tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                        dto.TipoOperacionId = this._tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                        dto.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                        dto.FormaPagoId = this._formaPagoService.GetFormaPago("111").FormaPagoId;
                        dto.FormaVentaId = this._formaVentaService.GetFormaVenta("111").FormaVentaId;
                        // A fresh dictionary is built for each lookup because every lookup uses
                        // the same "codigo" key, and a second Add of that key on one dictionary
                        // would throw ArgumentException.
                        parameters = new Dictionary<string, object>();
                        parameters.Add("codigo", "0002");
                        // The default exchange rate is the ValorNumerico of the system parameter
                        // with code "0002".
                        dto.TipoCambio = parametroSistemaService.GetParametroSistema(parameters).ValorNumerico;
                        parameters = new Dictionary<string, object>();
                        parameters.Add("codigo", _tipoMoneda);
                        dto.MonedaId = this._monedaService.GetMoneda(parameters).MonedaId;
                        parameters = new Dictionary<string, object>();
                        parameters.Add("codigo", "N");
                        dto.ImpuestoId = this._impuestoService.GetImpuesto(parameters).ImpuestoId;
                        // The tax percentage comes from AppController.ImpuestoNacional in both
                        // branches, so it is never taken from the stored order.
                        dto.MontoImpuesto = base.ImpuestoNacional();
                        // The new invoice starts with Envio "0" and FlagImpuesto "N", the same
                        // code used above to choose ImpuestoId.
                        dto.Envio = "0";
                        dto.FlagImpuesto = "N";
                        break;

                    // Edit branch: loads the stored invoice and fills the client and address
                    // dropdowns that the new-invoice branch leaves unset.
                    case "2":
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Registro de factura";
                        // ordenId must parse as an integer. Convert.ToInt32 throws FormatException
                        // on text such as "abc", and the catch below rethrows that exception.
                        dto = await this._pedidoService.BuscarFacturaId(Convert.ToInt32(ordenId));
                        dto.NumeroRuc = dto?.ClienteDTO?.NumeroDocumento;
                        dto.EditAction = editAction;
                        // Loads only the chosen client and that client's addresses into the
                        // ViewBag, not the full client list.
                        ListarCliente(dto.ClienteId);
                        dto.MontoImpuesto = base.ImpuestoNacional();
                        // The trailing padding of the stored tax code is trimmed so that the flag
                        // compares equal to plain codes such as "N". ImpuestoDTO must be loaded on
                        // the invoice.
                        dto.FlagImpuesto = dto.ImpuestoDTO.Codigo?.TrimEnd();
                        // Only an invoice whose EstadoLetra is exactly "A" keeps IsNew false. Any
                        // other state sets it back to true. Any editAction other than "1" or "2"
                        // skips both branches and renders an empty OrdenDTO with IsNew true.
                        if (dto.EstadoLetra != "A")
                        {
                            ViewBag.IsNew = true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return PartialView(dto);
        }

        /// <summary>
        /// Opens a remission guide form filled in from an existing invoice's client. ordenId must
        /// parse as an integer.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> GuiaRemision(string ordenId)
        {
            var dto = new GuiaRemisionDTO();
            try
            {
                ViewBag.IsNew = true;

                PopulateDropList();
                var pedido = await this._pedidoService.BuscarFacturaId(Convert.ToInt32(ordenId));
                // ClienteDTO of the invoice is read without a null check, so the invoice must have
                // its client loaded.
                dto.NumeroRuc = pedido.ClienteDTO.NumeroDocumento;
                dto.Direccion = pedido.ClienteDTO.NombreVia;
                dto.Telefono = pedido.ClienteDTO.Telefono;
                // A list with a single item holding only the invoice's client lets the dropdown
                // show that client without loading every client.
                ViewBag.ListarCliente = new List<SelectListItem>() {new SelectListItem() { Text = pedido.ClienteDTO.RazonSocial,
                                                                                           Value = pedido.ClienteId.ToString()}};
                // Converts the AfectoStock flag into the "1" or "0" string that the view binds.
                dto.AfectaStock = dto.AfectoStock ? "1" : "0";
            }
            catch (Exception ex)
            {
                // Unlike most actions here, this one logs the error before rethrowing it.
                Logger.Error(ex);
                throw ex;
            }

            return PartialView(dto);
        }

        /// <summary>
        /// Fills ViewBag.ListarCliente and ViewBag.ListarDireccion for the edit form. With a null
        /// id it returns before either is set, so the view must cope with both being absent.
        /// </summary>
        private void ListarCliente(int? id)
        {
            if (id == null)
                return;

            //listado de cliente
            IEnumerable<ClienteDTO> cliente = this._clienteService.BuscarPorCodigo(Convert.ToInt32(id));
            // The client list is built with Denominacion as its text. The last argument is false
            // here, while the series and guide lists pass true.
            ViewBag.ListarCliente = WebHelper.ToSelectListItem(cliente,
                                        x => x.ClienteId.ToString(),
                                        x => x.Denominacion,
                                        SelectListFirstElementType.Select,
                                        string.Empty, false);

            //direccion de cliente
            var parameters = new Dictionary<string, object>();
            // The key here is lower-case "clienteId" and it goes to ListarDireccion.
            // ListarDireccion the action sends "ClienteId" to SearchFor instead.
            parameters.Add("clienteId", id);
            var direccion = direccionService.ListarDireccion(parameters);

            ViewBag.ListarDireccion = WebHelper.ToSelectListItem(direccion,
                                            x => x.DireccionId.ToString(),
                                            x => x.NombreDireccion,
                                            SelectListFirstElementType.Select,
                                            string.Empty, false);
        }

        /// <summary>
        /// Fills the brand and category dropdowns of the product search popup. Both lookups receive
        /// the same empty dictionary, so neither is filtered.
        /// </summary>
        [HttpGet]
        public ActionResult ProductoEdit()
        {
            var parameters = new Dictionary<string, object>();
            IEnumerable<MarcaDTO> marca = marcaService.ListarMarca(parameters);

            ViewBag.ListarMarca = WebHelper.ToSelectListItem(marca,
                                          x => x.MarcaId.ToString(),
                                          x => x.Nombre,
                                          SelectListFirstElementType.Select,
                                          string.Empty);

            IEnumerable<CategoriaDTO> categoria = categoriaService.ListarCategoria(parameters);
            ViewBag.LstCategoria = WebHelper.ToSelectListItem(categoria,
                                          x => x.CategoriaId.ToString(),
                                          x => x.Nombre,
                                          SelectListFirstElementType.Select,
                                          string.Empty);
            return PartialView();
        }

        [HttpGet]
        public ActionResult CotizacionEdit()
        {
            return PartialView();
        }

        [HttpGet]
        public ActionResult OrdenCompraEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Loads the instalments already stored for an order and renders them with the same
        /// FormaPagosDetalle view used for new instalments. ValidateInput(false) lets request
        /// values that contain markup reach the action without a request-validation exception.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult FormaCancelacion(string ordenId)
        {
            var parameters = new Dictionary<string, object>();
            // The "estado" = "A" filter is sent with the payment-method lookup.
            parameters.Add("estado", "A");
            //Forma de Pago
            IEnumerable<FormaPagoDTO> formapago = this._formaPagoService.ListarFormaPago(parameters);

            //Forma de Venta
            parameters.Add("ordenId", ordenId);
            // ordenId was added to the same dictionary, so this lookup and the next both receive
            // estado and ordenId together.
            IEnumerable<FormaVentaDTO> formaVentaDTOs = this._formaVentaService.ListarFormaVenta(parameters);

            //Obtenemos las cancelaciones
            IEnumerable<FormaCancelacionDTO> formaCancelacion = _formaCancelacionService.ListarFormaCancela(parameters);
            // For each instalment, FormaPago is set to the code of its linked FormaVentaDTO, which
            // therefore must be loaded. Each row also gets its own dropdown with its stored
            // FormaVentaId preselected.
            formaCancelacion.ToList().ForEach(c =>
            {
                c.FormaPago = c.FormaVentaDTO.Codigo;
                c.LstFormaVenta = WebHelper.ToSelectListItem(formaVentaDTOs,
                                                        x => x.FormaVentaId.ToString(),
                                                        x => x.Nombre,
                                                        SelectListFirstElementType.Select,
                                                        c.FormaVentaId.ToString(),
                                                        true);
            });

            return PartialView("FormaPagosDetalle", formaCancelacion);
        }

        /// <summary>
        /// Splits an amount into equal instalments for the chosen payment method and renders one
        /// editable row per instalment. The amount and count arrive as strings from the form.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult FormaPagosDetalle(string formaPagoId, string monto, string cantidad)
        {
            var listado = new List<FormaCancelacionDTO>();
            // With no payment method chosen, an empty list is rendered.
            if (!string.IsNullOrEmpty(formaPagoId))
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("estado", "A");

                //Buscamos la formapago
                FormaPagoDTO formaPagoDTO = this._formaPagoService.GetById(Convert.ToInt32(formaPagoId));

                //Forma de Venta
                IEnumerable<FormaVentaDTO> formaVentaDTOs = this._formaVentaService.ListarFormaVenta(parameters);
                // The row count is cantidad + 1, except that "0" gives 1. For example, cantidad
                // "2" gives cuo 3, and cantidad "0" gives a single row. A null cantidad is not
                // "0", but Convert.ToInt32(null) returns 0, so it also gives 1.
                var cuo = (cantidad == "0" ? Convert.ToInt32(1) : Convert.ToInt32(cantidad) + 1);
                // Plain decimal division with no rounding. For example, monto "300" over 3 rows
                // gives 100 per row, and "100" over 3 rows gives 33.333… per row, whose sum may
                // differ from the total in the last digit.
                var monTotal = Convert.ToDecimal(monto) / cuo;
                for (var i = 1; i <= cuo; i++)
                {
                    // Every row gets the current time as its due date and the total number of rows
                    // as Cantidad. For example, cantidad "2" stores 3 on each of the three rows.
                    var valores = new FormaCancelacionDTO
                    {
                        FormaPago = formaPagoDTO.Codigo,
                        FormaPagoId = Convert.ToInt32(formaPagoId),
                        FechaVencimiento = System.DateTime.Now,
                        ValorTotal = monTotal,
                        Cantidad = Convert.ToInt32(cantidad == "0" ? "1" : cuo.ToString())
                    };
                    // The sale form whose Codigo equals the payment method's code is preselected.
                    // When none matches, FormaVentaId keeps its default value and the dropdown
                    // starts unselected.
                    if (formaVentaDTOs.FirstOrDefault(c => c.Codigo == formaPagoDTO.Codigo) != null)
                    {
                        valores.FormaVentaId = formaVentaDTOs.FirstOrDefault(c => c.Codigo == formaPagoDTO.Codigo).FormaVentaId;
                    }
                    // Each row gets its own list, so every row can preselect a value
                    // independently.
                    valores.LstFormaVenta = WebHelper.ToSelectListItem(formaVentaDTOs,
                                                                    x => x.FormaVentaId.ToString(),
                                                                    x => x.Nombre,
                                                                    SelectListFirstElementType.Select,
                                                                    valores.FormaVentaId.ToString(),
                                                                    true);
                    listado.Add(valores);
                }
                return PartialView(listado);
            }
            return PartialView(listado);
        }

        /// <summary>
        /// Lists the quotations of the current warehouse so one can be copied into the invoice with
        /// GetCotizacion.
        /// </summary>
        [HttpPost]
        public ActionResult ListarCotizacion()
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("almacenId", this.GetAlmacenId());
                var cotizacionResult = cotizacionRequerimientoService.ListarCotizacion(parameters);
                int contador = 1;

                var query = from f in cotizacionResult.AsEnumerable()
                            select new
                            {
                                Id = contador++,
                                cell = new
                                {
                                    f.CotizacionRequerimientoId,
                                    f.Codigo,
                                    NumeroRuc = f.ClienteDTO.NumeroDocumento,
                                    RazonSocial = f.ClienteDTO.RazonSocial,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                    FechaEntrega = f.FechaEntrega == null ? (string)null : f.FechaEntrega.Value.ToString("dd/MM/yyyy")
                                }
                            };
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = cotizacionResult.Count(),
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists the purchase orders of the current warehouse that are in operation state "P", so
        /// one can be copied into the invoice with GetOrdenCompra.
        /// </summary>
        [HttpPost]
        public ActionResult ListarOrdenCompra()
        {
            try
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("almacenId", this.GetAlmacenId());
                parameters.Add("estadoOperacion", "P");
                var ordenCompraResult = this.ordenCompraService.ListarOrdenCompra(parameters);
                int contador = 1;

                var query = from f in ordenCompraResult.AsEnumerable()
                            select new
                            {
                                Id = contador++,
                                cell = new
                                {
                                    f.OrdenCompraId,
                                    f.Codigo,
                                    NumeroOrdenCompra = f.Codigo,
                                    Estado = f.EstadoOperacionDTO.Nombre,
                                    CodigoEstado = f.EstadoOperacionDTO.Codigo,
                                    NumeroRuc = f.ClienteDTO.NumeroDocumento,
                                    RazonSocial = f.ClienteDTO.RazonSocial,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                    FechaEntrega = f.FechaEntrega == null ? (string)null : f.FechaEntrega.Value.ToString("dd/MM/yyyy")
                                }
                            };
                var jsonData = new
                {
                    total = 1,
                    page = 1,
                    records = ordenCompraResult.Count(),
                    rows = query
                };
                return Json(jsonData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Type-ahead client lookup that returns id and display name pairs inside the
        /// JsonResultMessage envelope.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("query", query);
                // Users that are not SysMaster search only within their own company. A master
                // user's search carries no empresaId key.
                if (!SysMaster())
                {
                    parameters.Add("empresaId", GetEmpresaId());
                }
                var result = await _clienteService.ListarCliente(parameters);

                var proveedorTemp = result.Select(f => new
                {
                    f.ClienteId,
                    Denominacion = f.Denominacion,
                });
                jsonResultMessage.data = proveedorTemp;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Looks a client up by RUC and returns only the first match. The data is null when nothing
        /// matches.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                var result = await this._clienteService.BuscarPorRuc(numeroRuc);
                var proveedorTemp = result.Select(f => new
                {
                    f.ClienteId,
                    numeroRuc = f.NumeroDocumento,
                    razonSocial = f.RazonSocial,
                    direccion = f.NombreVia
                });
                jsonResultMessage.data = proveedorTemp.FirstOrDefault();
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the units of measure as id and text pairs. It sends the bare array, not the
        /// JsonResultMessage envelope that the other lookups use.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                var um = unidadMedidaService.ListarUnidadMedida(parameters);
                var data = from f in um.AsEnumerable()
                           select new
                           {
                               id = f.UnidadMedidaId,
                               text = f.Nombre,
                           };
                return Json(data);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Loads one client by id together with its addresses already shaped as dropdown items.
        /// Only the first match is returned, and the data is null when nothing matches.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                var result = await this._clienteService.ListarProveedor(id);
                var proveedorTemp = result.Select(f => new
                {
                    f.ClienteId,
                    numeroRuc = f.NumeroDocumento,
                    razonSocial = f.RazonSocial,
                    direccion = f.NombreVia,
                    direccionObtained = WebHelper.ToSelectListItem(f.DireccionDTOList, x => x.DireccionId.ToString(), x => x.NombreDireccion, SelectListFirstElementType.Select, string.Empty, false)
                });
                jsonResultMessage.data = proveedorTemp.FirstOrDefault();
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Resolves a typed product code to its id and trimmed code and description. When no
        /// product matches, success is set to false with a message instead of throwing.
        /// </summary>
        [HttpPost]
        public JsonResult GetProducto(string codigo)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            var parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    parameters.Add("codigo", codigo);
                }
                // Only the first match is used. Codigo and Descripcion are trimmed below, so both
                // must be non-null on the product found.
                var result = _productoService.SearchFor(parameters).FirstOrDefault();
                if (result != null)
                {
                    var productoTemp = new
                    {
                        result.BienServicioId,
                        Codigo = result.Codigo.Trim(),
                        Descripcion = result.Descripcion.Trim()
                    };
                    jsonResultMessage.data = productoTemp;
                }
                else
                {
                    jsonResultMessage.success = false;
                    jsonResultMessage.message = "El producto que ingreso no existe";
                }
                return Json(jsonResultMessage);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Fills every ViewBag dropdown of the invoice form. Bandeja, Create and GuiaRemision all
        /// call it before rendering.
        /// </summary>
        private void PopulateDropList()
        {
            var parameters = new Dictionary<string, object>();
            // One dictionary holding only the active-state filter is shared by the first seven
            // lookups below.
            parameters.Add("estado", "A");
            IEnumerable<FormaPagoDTO> formapago = this._formaPagoService.ListarFormaPago(parameters);

            ViewBag.FormaPago = WebHelper.ToSelectListItem(formapago,
                                           x => x.FormaPagoId.ToString(),
                                           x => x.Nombre,
                                           SelectListFirstElementType.Select,
                                           string.Empty, false);

            // The list of commercial documents is kept in a local variable because the two guide
            // dropdowns at the end are filtered from it without another query.
            var docComerciaList = _docComercialService.SearchFor(parameters, string.Empty).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = WebHelper.ToSelectListItem(docComerciaList,
                                          x => x.DocumentoComercialId.ToString(),
                                          x => x.Nombre,
                                          SelectListFirstElementType.Select,
                                          string.Empty, false);

            var almacenList = _almacenService.SearchFor(parameters, string.Empty).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem(almacenList,
                                         x => x.AlmacenId.ToString(),
                                         x => x.Nombre,
                                         SelectListFirstElementType.Select,
                                         string.Empty, false);

            var movimientoList = _tipoMovimientoService.SearchFor(parameters, string.Empty).Cast<TipoMovimientoDTO>().ToList();
            ViewBag.TipoMovimimentoList = WebHelper.ToSelectListItem(movimientoList,
                                              x => x.TipoMovimientoId.ToString(),
                                              x => x.Nombre,
                                              SelectListFirstElementType.Select,
                                              string.Empty, false);

            var operacionList = _tipoOperacionService.SearchFor(parameters, string.Empty).Cast<TipoOperacionDTO>().ToList();
            ViewBag.TipoOperacionList = WebHelper.ToSelectListItem(operacionList,
                                            x => x.TipoOperacionId.ToString(),
                                            x => x.Nombre,
                                            SelectListFirstElementType.Select,
                                            string.Empty, false);

            var monedaList = _monedaService.SearchFor(parameters, string.Empty).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem(monedaList,
                                        x => x.MonedaId.ToString(),
                                        x => x.Nombre,
                                        SelectListFirstElementType.Select,
                                        string.Empty, false);

            var impuestoList = _impuestoService.SearchFor(parameters, string.Empty).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem(impuestoList,
                                          x => x.ImpuestoId.ToString(),
                                          x => x.Nombre,
                                          SelectListFirstElementType.Select,
                                          string.Empty, false);

            var listTipoPrecio = tipoPrecioService.SearchFor(parameters, string.Empty).Cast<TipoPrecioDTO>().ToList();
            ViewBag.TipoPrecioList = WebHelper.ToSelectListItem(listTipoPrecio,
                                          x => x.TipoPrecioId.ToString(),
                                          x => x.Nombre,
                                          SelectListFirstElementType.Select,
                                          string.Empty, false);

            // The filter is replaced here: series are listed for the current warehouse and the
            // document code "01".
            parameters = new Dictionary<string, object>();
            parameters.Add("almacenId", GetAlmacenId());
            parameters.Add("codigo", "01");
            var lstSerie = serieService.ListarSerie(parameters);
            ViewBag.SerieList = WebHelper.ToSelectListItem(lstSerie,
                                        x => x.SerieId.ToString(),
                                        x => x.NumeroSerie,
                                        SelectListFirstElementType.None,
                                        string.Empty, true);

            //Formatos de Documentos
            ViewBag.ListFormato = new List<SelectListItem> {
                new SelectListItem() { Value="A4", Text="Tamaño A4"},
                new SelectListItem() { Value="A5", Text="Tamaño A5"},
                new SelectListItem() { Value="TC", Text="Tamaño Ticket"}
            };

            // A new empty dictionary, so the sale-form list is not limited to the active state the
            // earlier lookups used.
            parameters = new Dictionary<string, object>();
            IEnumerable<FormaVentaDTO> listaFormaVenta = _formaVentaService.ListarFormaVenta(parameters);
            ViewBag.FormaVenta = WebHelper.ToSelectListItem(listaFormaVenta,
                                          x => x.FormaVentaId.ToString(),
                                          x => x.Nombre,
                                          SelectListFirstElementType.Select,
                                          string.Empty, false);

            // The codes are compared after trimming trailing padding, so a stored "09 " still
            // matches "09". Both guide lists come only from the active documents loaded above.
            ViewBag.ListGuiaRemiten = WebHelper.ToSelectListItem(docComerciaList.Where(a => a.Codigo.TrimEnd().Equals("09")).ToList(),
                                          x => x.DocumentoComercialId.ToString(),
                                          x => x.Nombre,
                                          SelectListFirstElementType.Select,
                                          string.Empty, true);

            ViewBag.ListGuiaTransporte = WebHelper.ToSelectListItem(docComerciaList.Where(a => a.Codigo.TrimEnd().Equals("72")).ToList(),
                                         x => x.DocumentoComercialId.ToString(),
                                         x => x.Nombre,
                                         SelectListFirstElementType.Select,
                                         string.Empty, true);
        }

        /// <summary>
        /// Saves the invoice posted by the form. ValidateAntiForgeryToken requires the form's
        /// anti-forgery token. Any exception, including a parsing error, is turned into success =
        /// false and its message instead of an error page.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            var dto = new OrdenDTO();
            try
            {
                // The header, the items and the instalments are all parsed before the service is
                // called, so malformed input fails before anything is written. The order of these
                // three calls matters only for which error is reported first.
                dto = CargarPedidoDTO(collection);
                dto.OrderItemList = ListPedidoItem(collection);
                dto.FormaCancelacionDTOs = FormaCancelacion(collection);
                // "1" inserts and "2" updates. Any other value skips both cases, so nothing is
                // saved and the response keeps the default message.
                switch (collection.EditAction)
                {
                    case "1":
                        await this._pedidoService.InsertarFactura(dto);
                        jsonResultMessage.message = "Comprobante grabado exitosamente.";
                        break;

                    case "2":
                        // The success message is set before the update runs. If ActualizarFactura
                        // throws, the catch below overwrites it with the error.
                        jsonResultMessage.message = "Comprobante actualizado exitosamente.";
                        await _pedidoService.ActualizarFactura(dto);
                        break;
                }
            }
            catch (Exception e)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = e.Message;
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Returns an empty list when the form posted no instalments. Otherwise the instalment JSON
        /// is parsed by fnJsonCuotas.
        /// </summary>
        private List<FormaCancelacionDTO> FormaCancelacion(JsonHeader jsonHeader)
        {
            var formaCanceList = new List<FormaCancelacionDTO>();
            if (!string.IsNullOrEmpty(jsonHeader.Form))
            {
                var forma = fnJsonCuotas(jsonHeader.Form);
                return forma;
            }
            return formaCanceList;
        }

        /// <summary>
        /// Rebuilds the instalment rows from a flat JSON object whose property names look like
        /// "index_Field". For example,
        /// {"1_ValorTotal":"50","1_FormaPagoId":"3","2_ValorTotal":"50","2_FormaPagoId":"3"} gives
        /// two FormaCancelacionDTO objects, each with ValorTotal 50 and FormaPagoId 3.
        /// </summary>
        public List<FormaCancelacionDTO> fnJsonCuotas(string json)
        {
            var cuotasLists = new List<FormaCancelacionDTO>();
            if (!string.IsNullOrEmpty(json))
            {
                // The parse runs outside the try below, so invalid JSON throws straight back to
                // Create and is reported as its error message.
                JObject jObject = JObject.Parse(json);
                // Properties are grouped by the text before the first underscore. Descendants also
                // reaches the properties of any nested objects, and those are grouped by the same
                // rule.
                var groupByindex = jObject.Descendants().OfType<JProperty>()
                    .GroupBy(a => a.Name.Split('_')[0], (key, g) => new { key, grp = g });
                try
                {
                    foreach (var element in groupByindex)
                    {
                        if (element.grp != null && element.grp.Count() > 0)
                        {
                            var elementString = "{";
                            foreach (JProperty elementD in element.grp)
                            {
                                // The text after the first underscore becomes the property name,
                                // so "1_Valor_Total" turns into "Valor". Quotes inside values
                                // become spaces and backslashes are removed so that the hand-built
                                // JSON stays parseable. A name without an underscore throws
                                // IndexOutOfRangeException, which the catch below handles.
                                elementString += string.Format("\"{0}\": \"{1}\",", elementD.Name.Split('_')[1], elementD.Value?.ToString().Replace('"', ' ').Replace(@"\", string.Empty));
                            }
                            // Removes the trailing comma left by the last property before the
                            // closing brace is added.
                            elementString = elementString.Substring(0, elementString.Length - 1);
                            elementString += "}";
                            // Every value is written as a JSON string, and Json.NET converts the
                            // strings to the numeric and date types of FormaCancelacionDTO.
                            var cuota = JsonConvert.DeserializeObject<FormaCancelacionDTO>(elementString);
                            cuotasLists.Add(cuota);
                        }
                    }
                }
                catch (Exception)
                {
                    // Fallback: the whole JSON is read as a single instalment due now. Any rows
                    // added before the failure stay in the list, so the result can hold both. If
                    // this deserialization also fails, that exception reaches Create.
                    var cuota = JsonConvert.DeserializeObject<FormaCancelacionDTO>(json);
                    cuota.FechaVencimiento = System.DateTime.Now;
                    cuotasLists.Add(cuota);
                }
            }
            return cuotasLists;
        }

        /// <summary>
        /// Turns the posted Row JSON array into item DTOs, one dictionary per grid row.
        /// </summary>
        private List<OrdenItemDTO> ListPedidoItem(JsonHeader collection)
        {
            List<OrdenItemDTO> ordenList = new List<OrdenItemDTO>();
            Dictionary<string, string>[] ordenForm = WebHelper.JsonToArrayDictionary(collection.Row);

            foreach (Dictionary<string, string> form in ordenForm)
            {
                OrdenItemDTO dtoRow = new OrdenItemDTO();
                // OrdenItemId, OrdenId and BienServicioId are required keys. A missing key throws
                // KeyNotFoundException, and text that is not an integer throws FormatException.
                // Either exception ends up as Create's error message.
                dtoRow.OrdenItemId = Convert.ToInt32(form["OrdenItemId"]);
                dtoRow.OrdenId = Convert.ToInt32(form["OrdenId"]);
                dtoRow.BienServicioId = Convert.ToInt32(form["BienServicioId"]);
                // The tax type is optional. It is skipped both when the key is missing and when
                // its value is empty.
                if (form.ContainsKey("TipoImpuestoId") && !string.IsNullOrEmpty(form["TipoImpuestoId"]))
                {
                    dtoRow.TipoImpuestoId = Convert.ToInt32(form["TipoImpuestoId"]);
                }

                dtoRow.Descripcion = form["Descripcion"].ToString();
                // For the unit, only the presence of the key is checked. When present, the value
                // must parse as an integer.
                if (form.ContainsKey("UnidadMedidaId"))
                {
                    dtoRow.UnidadMedidaId = Convert.ToInt32(form["UnidadMedidaId"]);
                }

                // The amounts are parsed with Convert.ToDecimal, which follows the current
                // culture's decimal separator. They are taken as posted and not recalculated here.
                dtoRow.Cantidad = Convert.ToDecimal(form["Cantidad"]);
                dtoRow.ValorUnitario = Convert.ToDecimal(form["ValorUnitario"]);
                dtoRow.PorcentajeDescuento = Convert.ToDecimal(form["PorcentajeDescuento"]);
                dtoRow.ValorDescuento = Convert.ToDecimal(form["ValorDescuento"]);
                dtoRow.ImporteDescuento = Convert.ToDecimal(form["ImporteDescuento"]);
                dtoRow.ImporteTotal = Convert.ToDecimal(form["ImporteTotal"]);
                // Every posted row is marked ACTIVO. Removing a row is done separately through
                // DeleteItem.
                dtoRow.Estado = EstadoConstante.ACTIVO;
                ordenList.Add(dtoRow);
            }
            return ordenList;
        }

        /// <summary>
        /// Builds the order header from two posted JSON objects: Header for the form fields and
        /// Detail for the totals. The rest comes from the session and the services.
        /// </summary>
        private OrdenDTO CargarPedidoDTO(JsonHeader collection)
        {
            Dictionary<string, string> pedido = WebHelper.JsonToDictionary(collection.Header);
            Dictionary<string, string> monto = WebHelper.JsonToDictionary(collection.Detail);

            var dto = new OrdenDTO();

            if (collection.EditAction == "2")
            {
                // OrdenId is read only when editing. A new invoice leaves it at its default value,
                // and the key need not be posted.
                dto.OrdenId = Convert.ToInt32(pedido["OrdenId"]);
            }

            if (pedido.ContainsKey("OrdenCompraId") && !string.IsNullOrEmpty(pedido["OrdenCompraId"]))
            {
                dto.OrdenCompraId = Convert.ToInt32(pedido["OrdenCompraId"]);
            }
            // From here on, the header keys read without ContainsKey are required. A missing key
            // throws KeyNotFoundException, which Create reports as the save error.
            dto.SerieId = Convert.ToInt32(pedido["SerieId"]);
            dto.Codigo = pedido["Codigo"].ToString();
            dto.NumeroOrdenCompra = pedido["NumeroOrdenCompra"].ToString();
            dto.NumeroCotizacion = pedido["NumeroCotizacion"].ToString();
            dto.ClienteId = Convert.ToInt32(pedido["ClienteId"]);
            dto.Formato = Convert.ToString(pedido["Formato"]);
            dto.FechaEmision = Convert.ToDateTime(pedido["FechaEmision"]);
            // When no delivery date is given, the issue date is used as the delivery date.
            if (!string.IsNullOrEmpty(pedido["FechaEntrega"]))
            {
                dto.FechaEntrega = Convert.ToDateTime(pedido["FechaEntrega"]);
            }
            else
            {
                dto.FechaEntrega = dto.FechaEmision;
            }
            // Only the presence of the Pasarela key is checked, so any posted value, even an empty
            // one, gives "1".
            if (pedido.ContainsKey("Pasarela"))
            {
                dto.Pasarela = "1";
            }
            else
            {
                dto.Pasarela = "0";
            }
            // The document type is always resolved again from code "01" and is never taken from
            // the posted header.
            dto.DocumentoComercialId = _docComercialService.GetDocumentoComercial("01").DocumentoComercialId;
            dto.TipoMovimientoId = Convert.ToInt32(pedido["TipoMovimientoId"]);
            dto.TipoOperacionId = Convert.ToInt32(pedido["TipoOperacionId"]);
            dto.MonedaId = Convert.ToInt32(pedido["MonedaId"]);
            dto.TipoPrecioId = Convert.ToInt32(pedido["TipoPrecioId"]);
            dto.FormaPagoId = Convert.ToInt32(pedido["FormaPagoId"]);
            dto.ImpuestoId = Convert.ToInt32(pedido["ImpuestoId"]);
            // The remission guide and the address are optional. A GuiaRemisionId that is present
            // must parse, while an empty DireccionId is ignored.
            if (pedido.ContainsKey("GuiaRemisionId"))
            {
                dto.GuiaRemisionId = Convert.ToInt32(pedido["GuiaRemisionId"]);
            }
            if (pedido.ContainsKey("Envio"))
            {
                dto.Envio = Convert.ToString(pedido["Envio"]);
            }
            if (pedido.ContainsKey("DireccionId") && !string.IsNullOrEmpty(pedido["DireccionId"]))
            {
                dto.DireccionId = Convert.ToInt32(pedido["DireccionId"]);
            }
            dto.Observacion = pedido["Observacion"].ToString().Trim();
            // These values come from the signed-in user's session through AppController and cannot
            // be changed by the form.
            dto.PeriodoEmpresaId = GetPeriodoEmpresaId();
            dto.PersonalId = GetPersonalUsuarioId();
            dto.SucursalId = GetSucursalId();
            dto.AlmacenId = GetAlmacenId();
            // The petty-cash box is chosen by currency, so MonedaId must already be set.
            dto.CajaChicaId = GetCajaChica(Convert.ToInt32(dto.MonedaId));
            dto.Anulado = EstadoConstante.ACTIVO;
            dto.Operacion = OperacionConstant.VENTA;
            dto.Concepto = string.Empty;
            // The totals are copied from the posted Detail object as the form calculated them.
            // Nothing here checks them against the item amounts.
            dto.SubTotal = Convert.ToDecimal(monto["SubTotal"]);
            dto.TotalExonerado = Convert.ToDecimal(monto["TotalExonerado"]);
            dto.TotalInafecto = Convert.ToDecimal(monto["TotalInafecto"]);
            dto.Descuento = Convert.ToDecimal(monto["Descuento"]);
            dto.TotalImpuesto = Convert.ToDecimal(monto["TotalImpuesto"]);
            dto.TotalPedido = Convert.ToDecimal(monto["TotalPedido"]);
            dto.TipoCambio = Convert.ToDecimal(pedido["TipoCambio"]);
            AuditDTO(dto);
            return dto;
        }

        /// <summary>
        /// Type-ahead product lookup limited to the current warehouse. It returns ids and
        /// descriptions inside the JsonResultMessage envelope.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetProductoAsync(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            var parameters = new Dictionary<string, object>();

            try
            {
                int almacenId = GetAlmacenId();

                var result = await bienAlmacenService.ListarBienAlmacen(query, almacenId);
                var producto = result.Select(f => new
                {
                    f.BienServicioId,
                    f.BienAlmacenId,
                    descripcion = f.BienServicioDTO.Descripcion
                });
                jsonResultMessage.data = producto;

                return Json(jsonResultMessage);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Maps an operation-type code to its id. The lookup result is read directly, so an unknown
        /// code throws NullReferenceException.
        /// </summary>
        private int TipoOperacion(string codigo)
        {
            //Tipo de Operacion
            TipoOperacionDTO tipoOperacion = _tipoOperacionService.GetTipoOperacion(codigo);
            return tipoOperacion.TipoOperacionId;
        }

        [HttpGet]
        public ActionResult DireccionEdit()
        {
            return PartialView();
        }

        [HttpPost]
        public JsonResult Delete(int id)
        {
            return Json(string.Empty);
        }

        /// <summary>
        /// Despite its name, the codigo argument is sent as the tipoMovimientoId filter, and it
        /// returns the operation types of that movement type as dropdown items. Their value is the
        /// operation type's Codigo, not its id. Errors are returned in the envelope instead of
        /// being thrown.
        /// </summary>
        [HttpPost]
        public JsonResult GetTipoOperacion(string codigo)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                //Buscamos la tipo operacion
                var parameters = new Dictionary<string, object> { { "tipoMovimientoId", codigo } };

                var result = _tipoOperacionService.SearchFor(parameters, string.Empty).Cast<TipoOperacionDTO>().ToList();
                jsonResultMessage.data = WebHelper.ToSelectListItem(result,
                        x => x.Codigo.ToString(),
                        x => x.Nombre,
                        SelectListFirstElementType.Select,
                        string.Empty, false);
            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }

            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult EnviarCorreo()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Returns price lists for a product in the current warehouse. The almacenId posted by the
        /// client is always overwritten with the session warehouse before the search.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            Logger.Trace("Lista de precio");
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                viewModel.almacenId = this.GetAlmacenId();
                // The whole view model is passed as one dictionary entry under "bienPrecio", not
                // as separate filter keys.
                parameters.Add("bienPrecio", viewModel);

                var result = await bienPrecioService.ListarBienPrecios(parameters);

                jsonResultMessage.data = result;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                // On failure the error is logged and returned in the envelope, without the
                // AllowGet flag used on success.
                jsonResultMessage.message = e.Message;
                jsonResultMessage.success = false;
                Logger.Error(e);
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Copies a quotation into the invoice form. It returns its header values and its lines in
        /// the shape the item grid uses.
        /// </summary>
        [HttpPost]
        public ActionResult GetCotizacion(string cotizacionRequerimientoId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("cotizacionRequerimientoId", cotizacionRequerimientoId);
                var result = cotizacionRequerimientoBienService.ListarCotizacionBien(parameters);
                // The header is taken from the first line's parent quotation. A quotation without
                // lines makes First throw InvalidOperationException, which is rethrown.
                CotizacionRequerimientoDTO cotizacion = result.First().CotizacionRequerimientoDTO;
                var data = new
                {
                    encabezado = new
                    {
                        cotizacion.ClienteId,
                        razonSocial = cotizacion.ClienteDTO.RazonSocial,
                        direccion = cotizacion.ClienteDTO.NombreVia,
                        rucDni = cotizacion.ClienteDTO.NumeroDocumento,
                        fechaEntrega = Convert.ToDateTime(cotizacion.FechaEntrega).ToString(),
                        cotizacion.FormaPagoId,
                        cotizacion.MonedaId,
                        cotizacion.ImpuestoId,
                        cotizacion.AlmacenId,
                        cotizacion.SubTotal,
                        cotizacion.TotalInafecto,
                        cotizacion.TotalExonerado,
                        cotizacion.TotalImpuesto,
                        cotizacion.MontoTotal
                    },
                    detalle = from f in result.AsEnumerable()
                              select new
                              {
                                  f.CotizacionRequerimientoId,
                                  f.BienServicioDTO.Codigo,
                                  f.BienServicioDTO.CodigoComercial,
                                  f.BienServicioId,
                                  TransferId = f.BienServicioDTO.TipoImpuestoDTO.Codigo,
                                  Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null) ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                  UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                  f.Cantidad,
                                  f.PesoNeto,
                                  f.PesoBruto,
                                  f.PorcentajeDescuento,
                                  f.ValorDescuento,
                                  f.ImporteDescuento,
                                  f.ValorUnitario,
                                  f.ImporteTotal,
                              }
                };
                jsonResultMessage.data = data;
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies a purchase order into the invoice form. Unlike the quotation version, the header
        /// also carries OrdenCompraId and Pasarela, and the client name comes from Denominacion.
        /// </summary>
        [HttpPost]
        public ActionResult GetOrdenCompra(string ordenCompraId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("ordenCompraId", ordenCompraId);
                var result = ordenCompraBienServicioService.ListarOrdenCompra(parameters);
                // As with quotations, the header comes from the first line, and an order without
                // lines makes First throw.
                OrdenCompraDTO compra = result.First().OrdenCompraDTO;
                var data = new
                {
                    encabezado = new
                    {
                        compra.ClienteId,
                        compra.OrdenCompraId,
                        razonSocial = compra.ClienteDTO.Denominacion,
                        direccion = compra.ClienteDTO.NombreVia,
                        rucDni = compra.ClienteDTO.NumeroDocumento,
                        fechaEntrega = Convert.ToDateTime(compra.FechaEntrega).ToString(),
                        compra.FormaPagoId,
                        compra.MonedaId,
                        compra.ImpuestoId,
                        compra.AlmacenId,
                        compra.Pasarela,
                        compra.SubTotal,
                        compra.TotalInafecto,
                        compra.TotalExonerado,
                        compra.TotalImpuesto,
                        compra.MontoTotal
                    },
                    detalle = from f in result.AsEnumerable()
                              select new
                              {
                                  f.OrdenCompraId,
                                  f.BienServicioDTO.Codigo,
                                  f.BienServicioDTO.CodigoComercial,
                                  f.BienServicioId,
                                  TransferId = f.BienServicioDTO.TipoImpuestoDTO.Codigo,
                                  Descripcion = (f.Descripcion == string.Empty || f.Descripcion == null) ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                  UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                  f.Cantidad,
                                  f.PesoNeto,
                                  f.PesoBruto,
                                  f.PorcentajeDescuento,
                                  f.ValorDescuento,
                                  f.ImporteDescuento,
                                  f.ValorUnitario,
                                  f.ImporteTotal,
                              }
                };
                jsonResultMessage.data = data;
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies a remission guide into the invoice form. It returns no payment method or
        /// currency, and its header always sets Envio to "N".
        /// </summary>
        [HttpPost]
        public ActionResult GetGuiaRemision(string guiaRemisionId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("guiaRemisionId", guiaRemisionId);
                var result = _guiaRemisionBienService.ListarGuiaRemision(parameters);
                // The header comes from the first guide line, so a guide without lines throws
                // InvalidOperationException.
                GuiaRemisionDTO guiaRemision = result.First().GuiaRemisionDTO;
                var data = new
                {
                    encabezado = new
                    {
                        guiaRemision.ClienteId,
                        razonSocial = guiaRemision.ClienteDTO.RazonSocial,
                        direccion = guiaRemision.ClienteDTO.NombreVia,
                        rucDni = guiaRemision.ClienteDTO.NumeroDocumento,
                        fechaEntrega = Convert.ToDateTime(guiaRemision.FechaEntrega).ToString(),
                        guiaRemision.ImpuestoId,
                        guiaRemision.AlmacenId,
                        guiaRemision.SubTotal,
                        guiaRemision.TotalInafecto,
                        guiaRemision.TotalExonerado,
                        guiaRemision.TotalImpuesto,
                        guiaRemision.MontoTotal,
                        Envio = "N"
                    },
                    detalle = from f in result.AsEnumerable()
                              select new
                              {
                                  f.GuiaRemisionBienId,
                                  f.BienServicioDTO.Codigo,
                                  f.BienServicioDTO.CodigoComercial,
                                  f.BienServicioId,
                                  f.BienServicioDTO.TipoImpuestoId,
                                  TransferId = f.BienServicioDTO.TipoImpuestoDTO.Codigo,
                                  f.BienServicioDTO.Descripcion,
                                  UnidadMedidaId = (f.UnidadMedidaId == null) ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                  f.Cantidad,
                                  f.PesoNeto,
                                  f.PesoBruto,
                                  f.PorcentajeDescuento,
                                  f.ValorDescuento,
                                  f.ImporteDescuento,
                                  f.ValorUnitario,
                                  f.ImporteTotal,
                              }
                };
                jsonResultMessage.data = data;
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpGet]
        public ActionResult FormaPagoEdit()
        {
            return PartialView();
        }

        [HttpGet]
        public ActionResult GuiaRemisionEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Returns the currencies as dropdown items inside the JsonResultMessage envelope.
        /// </summary>
        [HttpGet]
        public ActionResult ListarMoneda()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();
                var result = _monedaService.ListarMoneda(parameters);
                jsonResultMessage.data = WebHelper.ToSelectListItem(result,
                                         x => x.MonedaId.ToString(),
                                         x => x.Nombre,
                                         SelectListFirstElementType.Select,
                                         string.Empty, false);
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Renders the invoice as a PDF in the requested format. requestId is used only in the
        /// trace log. ordenId must parse as an integer.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string requestId, string ordenId = "", string format="")
        {
            Logger.Trace("Inicio:: Reporte" + requestId);
            try
            {
                byte[] abytes = null;
                Stream stream = null;
                // The report data is loaded once and the same data is used by whichever layout is
                // chosen.
                EntidadViewModel reportData = _pedidoItemService.ReporteFactura(Convert.ToInt32(ordenId));             
                var report = new Services.ITextReport.ReportSharp();

                // "TC", "A4" and "A5" choose the ticket, A4 and A5 renderers. Each one returns the
                // whole PDF as a byte array, which is wrapped in a MemoryStream for the response.
                switch (format)
                {
                    case "TC":
                        abytes = report.ReportTicket(reportData);
                        stream = new MemoryStream(abytes);
                        break;
                    case "A4":
                        abytes = report.ReportFacturaA4(reportData);
                        stream = new MemoryStream(abytes);
                        break;
                    case "A5":
                        abytes = report.ReportFacturaA5(reportData);
                        stream = new MemoryStream(abytes);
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
        /// Deletes one invoice line straight away through the item service, apart from the main
        /// save. A failure is reported in the envelope instead of being thrown.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteItem(string id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {    
                _pedidoItemService.DeleteItem(Convert.ToInt32(id));
                jsonResultMessage.message = "Se elimino exitosamente";
            }
            catch (Exception ex)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Exports the invoices of the current company and the user's warehouse as an .xlsx
        /// download. The file name embeds the current date and time in the server's default format.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ExportFactura()
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("empresaId", GetEmpresaId());
                parameters.Add("almacenId", this.UsuarioAlmacenId());
                var list = await _pedidoService.ExportFactura(parameters);
                return File(list, "application/octet-stream", "Facturas-" + DateTime.Now.ToString() + ".xlsx");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
