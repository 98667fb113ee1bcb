/*
 * Serves the debit-note screens of the OP area: partial views for the tray and the edit form,
 * grid-shaped JSON lists of orders, items, products and addresses, client lookups, saving a new
 * note and producing its PDF. Every lookup builds a Dictionary<string, object> of filters, hands
 * it to an injected service and projects the result into anonymous JSON. The GET Create fills an
 * OrdenDTO with default ids found by fixed codes, or loads an existing order, after
 * PopulateDropList has put the select lists into ViewBag for the view. The POST Create turns the
 * posted JsonHeader into an OrdenDTO through CargarPedidoDTO and ListPedidoItem, then inserts it.
 * Reporte first asks a remote service for a stored PDF and, failing that, renders one locally.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Infra.Factory;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Services;
using belriVex.Services.ITextReport;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using NLog;


namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Warehouse, company period, staff and branch values are taken from the current user through
    /// helpers inherited from AppController, never from request parameters, except where an action
    /// says otherwise.
    /// </summary>
    public class NotaDebitoController : AppController
    {
        /// <summary>
        /// The service fields are assigned only in the constructor and are not reassigned
        /// afterwards.
        /// </summary>
        private IOrdenService _pedidoService;
        private IOrdenItemService _pedidoItemService;
        private IFormaPagoService _formaPagoService;
        private IClienteService _clienteService;
        private IDocumentoComercialService _docComercialService;
        private IBienServicioService _productoService;
        private ITipoOperacionService _tipoOperacionService;
        private ITipoMovimientoService _tipoMovimientoService;
        private IMonedaService _monedaService;
        private IAlmacenService _almacenService;
        private IImpuestoService _impuestoService;
        private ITipoPrecioService tipoPrecioService;
        private IBienAlmacenService bienAlmacenService;
        private IBienPrecioService bienPrecioService;
        private IDireccionService direccionService;
        private ISerieService serieService;
        private IUnidadMedidaService unidadMedidaService;
        private ITipoNotaService tipoNotaService;
        private IServiceClient serviceClient;

        //NLog Instance
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read from the application settings once, when the class is first used. A missing key
        /// leaves it null.
        /// </summary>
        static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];


        /// <summary>
        /// usuarioService goes only to the base class and is not kept in a field here. Every other
        /// service is stored as given, with no null checks.
        /// </summary>
        public NotaDebitoController(IOrdenService pedidoService, IOrdenItemService pedidoItemService,
            IBienServicioService productoService, IFormaPagoService formaPagoService, IBienPrecioService bienPrecioService,
            IClienteService clienteService, IDocumentoComercialService docComercialService,
            ITipoOperacionService tipoOperacionService, IUsuarioService usuarioService, IImpuestoService impuestoService,
            IMonedaService monedaService, ITipoMovimientoService tipoMovimientoService, IBienAlmacenService bienAlmacenService,
            IDireccionService direccionService, IAlmacenService almacenService, IUnidadMedidaService unidadMedidaService,
            ITipoPrecioService tipoPrecioService, ISerieService serieService, ITipoNotaService tipoNotaService, IServiceClient serviceClient) : base(usuarioService)
        {
            _pedidoService = pedidoService;
            _pedidoItemService = pedidoItemService;
            _formaPagoService = formaPagoService;
            _clienteService = clienteService;
            _docComercialService = docComercialService;
            _productoService = productoService;
            _tipoOperacionService = tipoOperacionService;
            _monedaService = monedaService;
            _almacenService = almacenService;
            _impuestoService = impuestoService;
            _tipoMovimientoService = tipoMovimientoService;
            this.tipoPrecioService = tipoPrecioService;
            this.bienAlmacenService = bienAlmacenService;
            this.bienPrecioService = bienPrecioService;
            this.direccionService = direccionService;
            this.serieService = serieService;
            this.unidadMedidaService = unidadMedidaService;
            this.tipoNotaService = tipoNotaService;
            this.serviceClient = serviceClient;
        }

        [AjaxRequest]
        public ActionResult Bandeja()
        {
            // The tray's filter controls are bound to the ViewBag lists, so those lists must be
            // filled before the partial view renders.
            PopulateDropList();
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string docComercialId)
        {
            // Only filters the caller actually sent are added, so the service sees a missing key
            // rather than an empty string for a blank field.
            var dic = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    dic.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    dic.Add("fechaPedido", fechaPedido);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    dic.Add("razonSocial", razonSocial);
                }
                if (!string.IsNullOrEmpty(docComercialId))
                {
                    dic.Add("docComercialId", docComercialId);
                }
                // These three filters are always present: the fixed document code "08", the user's
                // warehouse and the company period. The tray therefore never shows other document
                // types, warehouses or periods.
                dic.Add("documento", "08");
                dic.Add("almacenId", UsuarioAlmacenId());
                dic.Add("periodoEmpresaId", GetPeriodoEmpresaId());
                // ToList materialises the result once, so Count and the row projection below read
                // the same list.
                var entityList = _pedidoService.ListarPedido(dic).ToList();
                // The grid row id is a counter rather than a database key. It is incremented as
                // ToArray enumerates, so rows are numbered 1, 2, 3 in the order the service
                // returned them.
                int fila = 1;
                // Grid paging shape: page and total are fixed at 1, so the client receives every
                // record as a single page. records holds the real count.
                var jsonData = new
                {
                    page = 1,
                    total = 1,
                    records = entityList.Count,
                    rows = entityList.AsEnumerable().Select(f => new
                    {
                        id = fila++,
                        cell = new
                        {
                            f.OrdenId,
                            f.Codigo,
                            f.RequestId,
                            f.EstadoTexto,
                            f.EstadoLetra,
                            DocumentoComercial = f.DocumentoComercialDTO == null ? string.Empty : f.DocumentoComercialDTO.Nombre,
                            TipoOperacion = f.TipoOperacionDTO == null ? string.Empty : f.TipoOperacionDTO.Nombre,
                            TipoNota = f.TipoNotaDTO.Descripcion,
                            FormaPago = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                            FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                            FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                            Cliente = f.ClienteDTO == null ? string.Empty : f.ClienteDTO.NumeroDocumento + " " + f.ClienteDTO.RazonSocial,
                            Moneda = f.MonedaDTO.Simbolo,
                            f.TotalImpuesto,
                            f.Cantidad,
                            f.TotalPedido
                        }
                    }).ToArray()
                };
                // The grid posts to this action, so no JsonRequestBehavior is needed on Json.
                return Json(jsonData);
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged, so the caller gets the server error rather
                // than a JSON message.
                throw;
            }
        }

        [HttpPost]
        public ActionResult ListarDocumento(string codigo, string razonSocial)
        {
            // The codigo and razonSocial arguments are not added to the filter. Only the user's
            // warehouse is.
            var dic = new Dictionary<string, object>();
            try
            {
                dic.Add("almacenId", UsuarioAlmacenId());
                // No document-type or period filter is set here, unlike ListarBandeja, so every
                // order of the warehouse comes back.
                var entityList = _pedidoService.ListarPedido(dic).ToList();
                var resultSet = entityList;
                int fila = 1;
                // Same grid shape as the tray: a single page with the row counter as id.
                // FechaEmision carries the time, while FechaEntrega is date only and empty when it
                // has no value.
                var jsonData = new
                {
                    page = 1,
                    total = 1,
                    records = entityList.Count,
                    rows = resultSet.AsEnumerable().Select(f => new
                    {
                        id = fila++,
                        cell = new
                        {
                            f.OrdenId,
                            f.Codigo,
                            DocumentoComercial = f.DocumentoComercialDTO == null ? string.Empty : f.DocumentoComercialDTO.Nombre,
                            FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                            FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                            Cliente = f.ClienteDTO == null ? string.Empty : f.ClienteDTO.NumeroDocumento + " " + f.ClienteDTO.RazonSocial,
                            Moneda = f.MonedaDTO.Simbolo,
                            f.TotalImpuesto,
                            f.Cantidad,
                            f.TotalPedido
                        }
                    }).ToArray()
                };
                return Json(jsonData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult ListarDetalle(string ordenId)
        {
            // An empty ordenId leaves the dictionary empty, so SearchFor is called with no filter
            // at all.
            var dic = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenId))
                {
                    dic.Add("ordenId", ordenId);
                }
                // Cast throws InvalidCastException if SearchFor returns anything other than
                // OrdenItemDTO elements.
                var entityList = _pedidoItemService.SearchFor(dic).Cast<OrdenItemDTO>().ToList();
                int fila = 1;
                // When an item has no TipoImpuestoDTO, TipoImpuestoCodigo and TipoImpuestoId are
                // read from the product DTO instead. The null-conditional operators make them null
                // when that is missing too.
                var jsonData = new
                {
                    page = 1,
                    total = 1,
                    records = entityList.Count,
                    rows = entityList.AsEnumerable().Select(f => new
                    {
                        id = fila++,
                        cell = new
                        {
                            f.OrdenItemId,
                            f.BienServicioDTO.Codigo,
                            f.BienServicioDTO.Descripcion,
                            UnidadMedida = f.UnidadMedidaDTO.Nombre,
                            TipoImpuestoCodigo = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                            TipoImpuestoId = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.TipoImpuestoId : f.TipoImpuestoDTO?.TipoImpuestoId,
                            f.ValorUnitario,
                            f.PorcentajeDescuento,
                            f.ValorDescuento,
                            f.Cantidad,
                            f.ImporteDescuento,
                            f.ImporteTotal
                        }
                    }).ToArray()
                };
                return Json(jsonData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult ListarItem(string ordenId)
        {
            // Same filter rule as ListarDetalle: the ordenId key is added only when a value was
            // sent.
            var dic = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenId))
                {
                    dic.Add("ordenId", ordenId);
                }
                // ListarOrdenItem is used instead of SearchFor, and each row returns OrdenId and
                // UnidadMedidaId as ids rather than the unit's name. This suits a grid where the
                // lines are edited and posted back.
                var entityList = _pedidoItemService.ListarOrdenItem(dic);
                int fila = 1;
                var jsonData = new
                {
                    page = 1,
                    total = 1,
                    records = entityList.Count(),
                    rows = entityList.AsEnumerable().Select(f => new
                    {
                        id = fila++,
                        cell = new
                        {
                            f.OrdenItemId,
                            f.OrdenId,
                            f.BienServicioDTO.Codigo,
                            f.BienServicioDTO.Descripcion,
                            TipoImpuestoCodigo = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                            TipoImpuestoId = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.TipoImpuestoId : f.TipoImpuestoDTO?.TipoImpuestoId,
                            f.UnidadMedidaId,
                            f.ValorUnitario,
                            f.PorcentajeDescuento,
                            f.ValorDescuento,
                            f.Cantidad,
                            f.ImporteDescuento,
                            f.ImporteTotal
                        }
                    }).ToArray()
                };
                return Json(jsonData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        //Products
        [HttpPost]
        public ActionResult ListarProducto(string codigo, string marca, string descripcion)
        {
            // Blank search fields are left out of the filter, so an empty search returns every
            // product in the warehouse.
            var dic = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    dic.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(marca))
                {
                    dic.Add("marca", marca);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    dic.Add("descripcion", descripcion);
                }
                // The warehouse comes from GetAlmacenId, while the order lists above use
                // UsuarioAlmacenId. Both come from the base class.
                dic.Add("almacenId", GetAlmacenId());
                var entityList = bienAlmacenService.ListarBienAlmacen(dic);
                var resultSet = entityList;
                int fila = 1;
                // Only MarcaDTO is null-guarded. Each row exposes the product's own unit
                // abbreviation and the warehouse record's StockMaximo.
                var jsonData = new
                {
                    page = 1,
                    total = 1,
                    records = entityList.Count(),
                    rows = resultSet.AsEnumerable().Select(f => new
                    {
                        id = fila++,
                        cell = new
                        {
                            f.BienAlmacenId,
                            f.BienServicioId,
                            f.BienServicioDTO.Codigo,
                            f.BienServicioDTO.Descripcion,
                            Marca = f.BienServicioDTO.MarcaDTO?.Nombre,
                            f.UnidadMedidaId,
                            f.BienServicioDTO.UnidadMedidaDTO.Abreaviatura,
                            f.StockMaximo
                        }
                    }).ToArray()
                };
                return Json(jsonData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult ListarDireccion(string ClienteId)
        {
            var dic = new Dictionary<string, object>();
            try
            {
                // Unlike the other lists, the client filter is always present: an empty ClienteId
                // becomes 0, so an unknown client gets a 0 filter instead of no filter.
                if (!string.IsNullOrEmpty(ClienteId))
                {
                    dic.Add("ClienteId", ClienteId);
                }
                else
                {
                    dic.Add("ClienteId", 0);
                }
                var entityList = direccionService.SearchFor(dic).Cast<DireccionClienteDTO>().ToList();
                int fila = 1;
                // Only DistritoDTO is null-guarded. Once a district is present, its province,
                // department and country are read without checks.
                var jsonData = new
                {
                    page = 1,
                    total = 1,
                    records = entityList.Count,
                    rows = entityList.AsEnumerable().Select(f => new
                    {
                        id = fila++,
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
                    }).ToArray()
                };
                return Json(jsonData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpGet]
        [AjaxRequest]
        public async Task<ActionResult> Create(string editAction, string ordenId)
        {
            // Any editAction other than "1" or "2" skips both branches and renders an empty
            // OrdenDTO with IsNew still true.
            var data = new OrdenDTO();
            var dic = new Dictionary<string, object>();
            try
            {
                ViewBag.IsNew = true;
                // The drop lists are filled before the switch, so both the new and the edit form
                // get them.
                PopulateDropList();
                switch (editAction)
                {
                    // New note: each default id is resolved by a fixed code through its service,
                    // and the dates start at the current server time.
                    case "1":
                        ViewBag.Title = "Nuevo Registro de Nota de Debito";
                        data.FechaEmision = DateTime.Now;
                        data.AlmacenId = UsuarioAlmacenId();
                        data.DocumentoComercialId = UsuarioAlmacenId();
                        data.EditAction = editAction;
                        // The commercial document is looked up by the same code "08" that the tray
                        // filters on, so a note saved with this default appears in ListarBandeja.
                        data.DocumentoComercialId = _docComercialService.GetDocumentoComercial("08").DocumentoComercialId;
                        data.TipoMovimientoId = _tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                        data.TipoOperacionId = _tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                        data.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                        data.FormaPagoId = _formaPagoService.GetFormaPago("008").FormaPagoId;
                        // GetMoneda and GetImpuesto take a dictionary. The same key "codigo" is
                        // used for both, so a fresh dictionary is made before the second Add,
                        // which would otherwise throw ArgumentException for a duplicate key.
                        dic.Add("codigo", "PEN");
                        data.MonedaId = _monedaService.GetMoneda(dic).MonedaId;
                        dic = new Dictionary<string, object>();
                        dic.Add("codigo", "S");
                        data.ImpuestoId = _impuestoService.GetImpuesto(dic).ImpuestoId;
                        // MontoImpuesto comes from the base class helper, in both the new and the
                        // edit branch.
                        data.MontoImpuesto = ImpuestoNacional();
                        break;
                    // Edit: ViewBag.IsNew is switched back to false and the order is loaded by its
                    // id.
                    case "2":
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Registro de Nota de Debito";
                        // Convert.ToInt32 turns a null ordenId into 0 and throws FormatException
                        // for text that is not a number.
                        var model = await _pedidoService.BuscarFacturaId(Convert.ToInt32(ordenId));
                        data = model;
                        // The form's RUC field is filled from the client's document number, so
                        // ClienteDTO must be loaded with the order.
                        data.NumeroRuc = data.ClienteDTO.NumeroDocumento;
                        data.EditAction = editAction;
                        // ClienteId.Value throws InvalidOperationException when the order has no
                        // client. Otherwise it fills the client select list with that one client.
                        ListarCliente(data.ClienteId.Value);
                        data.MontoImpuesto = ImpuestoNacional();
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return PartialView(data);
        }

        private void ListarCliente(int id)
        {
            // The clients returned for this id become ViewBag.ListarCliente, with a "select"
            // placeholder as the first entry and an empty value for it.
            var entityList = _clienteService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = entityList.ToSelectListItem(x => x.ClienteId.ToString(),
                          x => x.RazonSocial, SelectListFirstElementType.SELECCIONE, string.Empty);
        }

        [HttpGet]
        public ActionResult ProductoEdit()
        {
            // Returns the product dialog without a model. Its data comes from ListarProducto and
            // ListarBienPrecio.
            return PartialView();
        }

        [HttpGet]
        public ActionResult DocumentosEdit()
        {
            // Returns the document-search dialog without a model. ListarDocumento and
            // GetDocumentos supply its data.
            return PartialView();

        }

        [HttpPost]
        public async Task<ActionResult> GetCliente(string query)
        {
            JsonResultMessage resultJson = new JsonResultMessage();

            try
            {
                // The typed query is passed straight to ListarProveedor, and no minimum length is
                // enforced here.
                var responseList = await _clienteService.ListarProveedor(query);
                var source = (from x in responseList
                              select new
                              {
                                  // Autocomplete shape: each entry carries the client id as id and
                                  // Denominacion as name.
                                  id = x.ClienteId,
                                  name = x.Denominacion
                              });
                resultJson.data = source;
                return Json(resultJson, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage resultJson = new JsonResultMessage();

            try
            {
                // Several clients may share a document number, and only the first is returned.
                var responseList = await _clienteService.BuscarPorRuc(numeroRuc);
                var source = (from f in responseList
                              select new
                              {
                                  // FirstOrDefault gives null when nothing matches, so the client
                                  // receives data as null rather than an error.
                                  id = f.ClienteId,
                                  numeroRuc = f.NumeroDocumento,
                                  razonSocial = f.RazonSocial,
                                  direccion = f.NombreVia
                              }).FirstOrDefault();
                resultJson.data = source;
                return Json(resultJson, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage item = new JsonResultMessage();
            try
            {
                // An empty filter asks for every unit of measure.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                var entityList = unidadMedidaService.ListarUnidadMedida(dic);
                var unidadMedidaList = (from f in entityList.AsEnumerable()
                                        select new
                                        {
                                            // Unlike most actions, the array is returned bare
                                            // rather than wrapped in a JsonResultMessage. Its
                                            // shape is id and descripcion.
                                            id = f.UnidadMedidaId,
                                            descripcion = f.Nombre
                                        });
                return Json(unidadMedidaList);
            }
            catch (Exception)
            {

                throw;
            }
        }

        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage resultJson = new JsonResultMessage();

            try
            {
                // Uses the ListarProveedor overload that takes an int. It returns the same four
                // fields as BuscarPorRuc, and data is null when nothing matches.
                var responseList = await _clienteService.ListarProveedor(id);
                var source = (from f in responseList
                              select new
                              {
                                  id = f.ClienteId,
                                  numeroRuc = f.NumeroDocumento,
                                  razonSocial = f.RazonSocial,
                                  direccion = f.NombreVia
                              }).FirstOrDefault();
                resultJson.data = source;
                return Json(resultJson, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void PopulateDropList()
        {
            // This one filter, active state only, is reused for seven lookups below. The services
            // therefore receive an identical dictionary, and none of them may add keys to it.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("estado", EstadoConstante.ACTIVO);
            var formaPago = _formaPagoService.ListarFormaPago(dic);
            // Each list gets a "select" placeholder with an empty value first, so an unselected
            // form field posts an empty string.
            ViewBag.FormaPago = formaPago.ToSelectListItem(x => x.FormaPagoId.ToString(),
                   x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            //Document
            var pedidoDocument = _docComercialService.SearchFor(dic).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = pedidoDocument.ToSelectListItem(x => x.DocumentoComercialId.ToString(),
                  x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            //Warehouse
            var warehouse = _almacenService.SearchFor(dic).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = warehouse.ToSelectListItem(x => x.AlmacenId.ToString(),
                     x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            //tipoMovimiento
            var tipoMovimiento = _tipoMovimientoService.SearchFor(dic).Cast<TipoMovimientoDTO>().ToList();
            ViewBag.TipoMovimimentoList = tipoMovimiento.ToSelectListItem(x => x.TipoMovimientoId.ToString(),
                   x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            //tipoOperacion
            var tipoOperacion = _tipoOperacionService.SearchFor(dic).Cast<TipoOperacionDTO>().ToList();
            ViewBag.TipoOperacionList = tipoOperacion.ToSelectListItem(x => x.TipoOperacionId.ToString(),
                   x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            //Moneda
            var moneda = _monedaService.SearchFor(dic).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = moneda.ToSelectListItem(x => x.MonedaId.ToString(),
                   x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            //IGV
            var impuesto = _impuestoService.SearchFor(dic).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = impuesto.ToSelectListItem(x => x.ImpuestoId.ToString(),
                   x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            // The price-type list reads the same active-state filter as the lists above.
            var tipoPrecio = tipoPrecioService.SearchFor(dic).Cast<TipoPrecioDTO>().ToList();
            ViewBag.TipoPrecioList = tipoPrecio.ToSelectListItem(x => x.TipoPrecioId.ToString(),
                  x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            // A new dictionary is made so that the active-state filter is not sent to
            // ListarTipoNota. The list is keyed by the fixed concept code "14".
            dic = new Dictionary<string, object>();
            dic.Add("concepto", "14");
            var tipoNota = tipoNotaService.ListarTipoNota(dic);
            ViewBag.TipoNotaCredito = tipoNota.ToSelectListItem(x => x.TipoNotaId.ToString(), x => x.Descripcion, SelectListFirstElementType.SELECCIONE, string.Empty);
            dic = new Dictionary<string, object>();
            // Series are limited to the user's warehouse and the same document code "08" used for
            // the tray and the default document.
            dic.Add("almacenId", GetAlmacenId());
            dic.Add("codigo", "08");
            var series = serieService.ListarSerie(dic);
            // The series list uses the COMBO first-element type and an extra true argument instead
            // of the "select" placeholder used by the other lists.
            ViewBag.SerieList = series.ToSelectListItem(x => x.SerieId.ToString(), x => x.NumeroSerie, SelectListFirstElementType.COMBO, string.Empty, true);
            //lista formatos
            ViewBag.ListFormato = new List<SelectListItem>()
            {
                new SelectListItem { Value = "A4", Text = "Tamaño A4"},
                 new SelectListItem {Value = "A5", Text = "Tamaño A5"},
                  new SelectListItem {Value = "TC", Text = "Tamaño Ticket"},
            };
        }

        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            // Every path ends in a JsonResultMessage, so the browser always receives JSON, even on
            // failure.
            var item = new JsonResultMessage();
            var pedido = new OrdenDTO();
            try
            {
                // The header is built first and the items are attached afterwards. Any parsing
                // error from either step lands in the catch below.
                pedido = CargarPedidoDTO(collection);
                pedido.OrderItemList = ListPedidoItem(collection);
                switch (collection.EditAction)
                {
                    // Only a new note ("1") is sent to InsertarNotaDebito. For "2" only the
                    // message is set.
                    case "1":
                        await _pedidoService.InsertarNotaDebito(pedido);
                        item.message = "Nota de debito grabado satisfactoriamente.";
                        break;
                    case "2":
                        item.message = "Nota de debito actualizado satisfactoriamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception text is sent back as the message, with success set to false,
                // instead of surfacing as an HTTP error.
                item.success = false;
                item.message = ex.Message;
            }
            return Json(item);
        }

        private List<OrdenItemDTO> ListPedidoItem(JsonHeader collection)
        {
            // Row holds a JSON array of objects, one per line item, and each object is read as a
            // string-to-string dictionary.
            var pedidoItemList = new List<OrdenItemDTO>();
            Dictionary<string, string>[] array = WebHelper.JsonToArrayDictionary(collection.Row);
            // Every key below must be present in every row, or the indexer throws
            // KeyNotFoundException, which Create reports as a failure. A null value converts to 0,
            // while an empty string makes Convert.ToInt32 or Convert.ToDecimal throw
            // FormatException.
            foreach (var item in array)
            {
                // Numbers are parsed with the server's current culture. For example, Cantidad "2"
                // and ValorUnitario "10.50" become 2 and 10.50 only where "." is the decimal
                // separator. Line totals are taken as posted and are not recomputed here.
                var item1 = new OrdenItemDTO()
                {
                    OrdenItemId = Convert.ToInt32(item["OrdenItemId"]),
                    OrdenId = Convert.ToInt32(item["OrdenId"]),
                    BienServicioId = Convert.ToInt32(item["BienServicioId"]),
                    TipoImpuestoId = Convert.ToInt32(item["TipoImpuestoId"]),
                    Descripcion = item["Descripcion"].ToString(),
                    UnidadMedidaId = Convert.ToInt32(item["UnidadMedidaId"]),
                    Cantidad = Convert.ToDecimal(item["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(item["ValorUnitario"]),
                    PorcentajeDescuento = Convert.ToDecimal(item["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(item["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(item["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(item["ImporteTotal"]),
                    Estado = EstadoConstante.ACTIVO
                };
                // Every item is marked active whatever the row said.
                pedidoItemList.Add(item1);
            }
            return pedidoItemList;
        }

        private OrdenDTO CargarPedidoDTO(JsonHeader collection)
        {
            // Header holds the form fields and Detail holds the totals. Both are flat JSON objects
            // read as string dictionaries.
            var pedidoJson = WebHelper.JsonToDictionary(collection.Header);
            var pedidoDetailjson = WebHelper.JsonToDictionary(collection.Detail);
            var pedido = new OrdenDTO();
            // OrdenId is read only when editing. A new note keeps the default 0 so the insert can
            // assign its own id.
            if (collection.EditAction == "2")
            {
                pedido.OrdenId = Convert.ToInt32(pedidoJson["OrdenId"]);
            }


            pedido.SerieId = Convert.ToInt32(pedidoJson["SerieId"]);
            // ToString and Trim on these keys throw NullReferenceException if the value arrives as
            // null, and Create reports that as a failure.
            pedido.Codigo = pedidoJson["Codigo"].ToString();
            pedido.NumeroOrdenCompra = string.Empty;
            pedido.NumeroCotizacion = string.Empty;
            pedido.NumeroDocumento = Convert.ToString(pedidoJson["NumeroDocumento"]);
            pedido.ClienteId = Convert.ToInt32(pedidoJson["ClienteId"]);
            pedido.FechaEmision = Convert.ToDateTime(pedidoJson["FechaEmision"]);

            // A blank delivery date falls back to the issue date. An empty FechaEntrega therefore
            // gives a FechaEntrega equal to FechaEmision.
            if (!(string.IsNullOrEmpty(pedidoJson["FechaEntrega"])))
            {
                pedido.FechaEntrega = Convert.ToDateTime(pedidoJson["FechaEntrega"]);
            }
            else
            {
                pedido.FechaEntrega = pedido.FechaEmision;
            }

            pedido.DocumentoComercialId = Convert.ToInt32(pedidoJson["DocumentoComercialId"]);
            pedido.MonedaId = Convert.ToInt32(pedidoJson["MonedaId"]);
            pedido.TipoNotaId = Convert.ToInt32(pedidoJson["TipoNotaId"]);
            pedido.FormaPagoId = Convert.ToInt32(pedidoJson["FormaPagoId"]);
            pedido.ImpuestoId = Convert.ToInt32(pedidoJson["ImpuestoId"]);
            pedido.Direccion = pedidoJson["Direccion"].ToString().Trim();
            pedido.Observacion = pedidoJson["Observacion"].ToString().Trim();
            // Period, staff, warehouse and branch come from the logged-in user and override
            // whatever the form holds.
            pedido.PeriodoEmpresaId = GetPeriodoEmpresaId();
            pedido.PersonalId = GetPersonalUsuarioId();
            pedido.AlmacenId = GetAlmacenId();
            pedido.SucursalId = GetSucursalId();
            pedido.Anulado = EstadoConstante.ACTIVO;
            // The operation is fixed to the debit-note concept, and the concept text is left
            // empty.
            pedido.Operacion = ConceptoConstant.NOTA_DEBITO;
            pedido.Concepto = string.Empty;
            pedido.Formato = pedidoJson["Formato"].ToString();

            // The totals come from Detail, except TipoCambio below, which is read from Header.
            pedido.SubTotal = Convert.ToDecimal(pedidoDetailjson["SubTotal"]);
            pedido.TotalExonerado = Convert.ToDecimal(pedidoDetailjson["TotalExonerado"]);
            pedido.TotalInafecto = Convert.ToDecimal(pedidoDetailjson["TotalInafecto"]);
            pedido.Descuento = Convert.ToDecimal(pedidoDetailjson["Descuento"]);
            pedido.TotalImpuesto = Convert.ToDecimal(pedidoDetailjson["TotalImpuesto"]);
            pedido.TotalPedido = Convert.ToDecimal(pedidoDetailjson["TotalPedido"]);
            pedido.TipoCambio = Convert.ToDecimal(pedidoJson["TipoCambio"]);
            // AuditDTO is called last, once every field is set, and the same instance is returned.
            AuditDTO(pedido);
            return pedido;
        }

        private int TipoOperacion(string codigo)
        {
            // The type is looked up by its code, and only its id is returned.
            var tipoOperacion = _tipoOperacionService.GetTipoOperacion(codigo);
            return tipoOperacion.TipoOperacionId;
        }

        [HttpGet]
        public ActionResult DireccionEdit()
        {
            // Returns the address dialog without a model. ListarDireccion fills it.
            return PartialView();
        }

        [HttpPost]
        public JsonResult GetTipoOperacion(string codigo)
        {
            JsonResultMessage item = new JsonResultMessage();
            try
            {
                // The value posted as codigo is sent under the key tipoMovimientoId, so it filters
                // operation types by movement type.
                var dic = new Dictionary<string, object>()
                  {
                         {"tipoMovimientoId",codigo}
                  };
                var tipoMovimientoList = _tipoOperacionService.SearchFor(dic).Cast<TipoOperacionDTO>().ToList();
                // Options use each operation type's Codigo as their value, not its id, with the
                // "select" placeholder first.
                item.data = tipoMovimientoList.ToSelectListItem(x => x.Codigo.ToString(),
                     x => x.Nombre, SelectListFirstElementType.SELECCIONE, string.Empty);
            }
            catch (Exception e)
            {
                // Errors are reported in the JSON with success false instead of being thrown, and
                // the same Json call returns both outcomes.
                item.message = e.Message;
                item.success = false;
            }
            return Json(item, JsonRequestBehavior.AllowGet);
        }



        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage item = new JsonResultMessage();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            try
            {
                // Whatever warehouse the client posted is replaced by the user's warehouse before
                // the price query.
                viewModel.almacenId = GetAlmacenId();
                // The whole view model travels to the service as one dictionary entry under
                // "bienPrecio".
                dic.Add("bienPrecio", viewModel);
                var bienPrecioViewModel = await bienPrecioService.ListarBienPrecios(dic);
                item.data = bienPrecioViewModel;
                return Json(item, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // On failure the method falls through to the second Json call, which carries the
                // error message and success false.
                item.message = ex.Message;
                item.success = false;
            }
            return Json(item);
        }

        [HttpPost]
        public ActionResult GetDocumentos(string ordenId)
        {
            var result = new JsonResultMessage();
            try
            {
                // The source order is loaded by id. A non-numeric ordenId throws FormatException,
                // and the exception propagates to the caller.
                var order = _pedidoService.GetById(Convert.ToInt32(ordenId));
                var dic = new Dictionary<string, object>();
                // The items are fetched with the loaded order's own id rather than the raw string.
                dic.Add("ordenId", order.OrdenId);
                var orderItem = _pedidoItemService.ListarOrdenItem(dic);
                // The header and body copy an existing order into the shape the form uses to
                // prefill a new note. Client, currency, tax, payment and totals are all taken from
                // that order.
                var source = new
                {
                    header = new
                    {
                        clienteId = order.ClienteId,
                        razonSocial = order.ClienteDTO.RazonSocial,
                        direccion = order.ClienteDTO.NombreVia,
                        numeroDocumento = order.ClienteDTO.NumeroDocumento,
                        fechaEntrega = Convert.ToDateTime(order.FechaEntrega).ToString(),
                        direccionEntrega = order.Direccion,
                        formaPagoId = order.FormaPagoId,
                        monedaId = order.MonedaId,
                        impuestoId = order.ImpuestoId,
                        almacenId = order.AlmacenId,
                        subTotal = order.SubTotal,
                        descuento = order.Descuento,
                        totalInafecto = order.TotalInafecto,
                        totalExonerado = order.TotalExonerado,
                        totalImpuesto = order.TotalImpuesto,
                        totalPedido = order.TotalPedido
                    },
                    body = orderItem.AsEnumerable().Select(f => new
                    {
                        ordenId = f.OrdenItemId,
                        ordenItemId = f.OrdenId,
                        bienServicioCodigo = f.BienServicioDTO.Codigo,
                        bienServicioId = f.BienServicioId,
                        tipoImpuestoCodigo = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                        tipoImpuestoId = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.TipoImpuestoId : f.TipoImpuestoDTO?.TipoImpuestoId,
                        descripcion = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                        unidadMedidaId = string.IsNullOrEmpty(f.UnidadMedidaId.ToString()) == true ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                        cantidad = f.Cantidad,
                        peso = f.PesoNeto,
                        pesoBruto = f.PesoBruto,
                        porcentajeDescuento = f.PorcentajeDescuento,
                        descuentoUnitario = f.ValorDescuento,
                        descuentoTotal = f.ImporteDescuento,
                        precioUnitario = f.ValorUnitario,
                        precioImporte = f.ImporteTotal
                    }).ToArray()
                };
                // The result is wrapped in a JsonResultMessage and posted back, so GET requests
                // are not allowed for it.
                result.data = source;

                return Json(result);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpGet]
        public async Task<FileStreamResult> Reporte(string requestId,string ordenId = "", string format = "")
        {
            // The trace line identifies the request by requestId, which is the only key used for
            // the remote lookup.
            Logger.Trace("Inicio:: Reporte" + requestId);
            try
            {
                byte[] bytes = null;
                Stream stream = null;
                var nameFile = Guid.NewGuid().ToString("N") + ".pdf";
                var parameters = new Dictionary<string, object>
                {
                    { "requestId", requestId },
                };

                // requestId is the only parameter sent to the remote service, turned into a query
                // string by ConcatParams.
                var urlConcat = WebHelper.ConcatParams(parameters);

                var response = await serviceClient.GetAsync("filesDownload/pdf", urlConcat);

                // A 200 response alone is not enough. An empty body also falls through to building
                // the PDF locally.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // read the remote file stream to prepare downloading
                    stream = await response.Content.ReadAsStreamAsync();
                    if (stream?.Length > 0)
                    {
                        // FileStreamResult writes the stream to the response and disposes of it
                        // afterwards, so it is not closed here.
                        return new FileStreamResult(stream, "application/pdf");
                    }
                    else
                    {
                        // The local fallback builds its data from ordenId. The empty default makes
                        // Convert.ToInt32 throw FormatException, so callers relying on the
                        // fallback must pass a numeric ordenId.
                        var entityViewModel = _pedidoItemService.ReporteNotaCredito(Convert.ToInt32(ordenId));
                        var report = new ReportSharp();
                        // format selects the branch, and every branch, including A5 and unknown
                        // values, renders with ReportNotaDebitoA4 and wraps the bytes in a
                        // MemoryStream.
                        switch (format)
                        {
                            case "A4":
                                bytes = report.ReportNotaDebitoA4(entityViewModel);
                                stream = new MemoryStream(bytes);
                                break;
                            case "A5":
                                bytes = report.ReportNotaDebitoA4(entityViewModel);
                                stream = new MemoryStream(bytes);
                                break;
                            default:
                                bytes = report.ReportNotaDebitoA4(entityViewModel);
                                stream = new MemoryStream(bytes);
                                break;
                        }
                        return new FileStreamResult(stream, "application/pdf");
                    }
                }
                else
                {
                    // Any status other than 200 takes the same local path as an empty remote file.
                    var entityViewModel = _pedidoItemService.ReporteNotaCredito(Convert.ToInt32(ordenId));
                    var report = new ReportSharp();
                    switch (format)
                    {
                        case "A4":
                            bytes = report.ReportNotaDebitoA4(entityViewModel);
                            stream = new MemoryStream(bytes);
                            break;
                        case "A5":
                            bytes = report.ReportNotaDebitoA4(entityViewModel);
                            stream = new MemoryStream(bytes);
                            break;

                        default:
                            bytes = report.ReportNotaDebitoA4(entityViewModel);
                            stream = new MemoryStream(bytes);
                            break;
                    }
                }
                // Only the non-200 branch reaches this return. The other branches have already
                // returned their own result.
                return new FileStreamResult(stream, "application/pdf");
            }
            catch (Exception ex)
            {
                // Every failure is logged with NLog before it propagates to the caller.
                Logger.Error(ex);
                throw ex;
            }
        }

    }
}
