/*
 * Serves the credit-note screens: an inbox grid, a create/edit form, lookup modals for reference
 * documents, products, client addresses and prices, saving, and PDF output. The grid actions build
 * a parameter dictionary from optional filters plus the user's warehouse or period, and query a
 * service. They return the rows as numbered {n, fe} objects in a single-page JSON envelope. GET
 * Create fills ViewBag lists through PopulateDropList and supplies a default or loaded OrdenDTO.
 * POST Create rebuilds an OrdenDTO from the Header, Detail and Row JSON strings and inserts or
 * updates it according to EditAction. Reporte streams a stored PDF from a remote file service and
 * builds one locally when none comes back.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Infra.Ioc;
using belriVex.Service;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Services.ITextReport;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Configuration;
using System.Web.Mvc;
using NLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// MVC controller in the OP area; AppController supplies the session helpers used throughout,
    /// such as UsuarioAlmacenId, GetAlmacenId, GetPeriodoEmpresaId, GetPersonalUsuarioId and
    /// AuditDTO.
    /// </summary>
    public class NotaCreditoController : AppController
    {
        /// <summary>
        /// One NLog logger shared by every instance of the controller; only Reporte writes to it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read from the TipoMoneda app setting once, when the type is first used, and then shared
        /// by every request.
        /// </summary>
        private static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];
        /// <summary>
        /// The service fields below are assigned once in the constructor and never reassigned; the
        /// actions only read them.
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

        /// <summary>
        /// Only usuarioService is handed to AppController. Every other dependency is stored as
        /// given, with no null checks, so a missing one shows up as an exception the first time an
        /// action uses it.
        /// </summary>
        public NotaCreditoController(IOrdenService pedidoService, IOrdenItemService pedidoItemService, IBienServicioService productoService, IFormaPagoService formaPagoService, IBienPrecioService bienPrecioService, IClienteService clienteService, IDocumentoComercialService docComercialService, ITipoOperacionService tipoOperacionService, IUsuarioService usuarioService, IImpuestoService impuestoService, IMonedaService monedaService, ITipoMovimientoService tipoMovimientoService, IBienAlmacenService bienAlmacenService, IDireccionService direccionService, IAlmacenService almacenService, IUnidadMedidaService unidadMedidaService, ITipoPrecioService tipoPrecioService, ISerieService serieService, ITipoNotaService tipoNotaService, IServiceClient serviceClient)
            : base(usuarioService)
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

        #region For Bandeja

        /// <summary>
        /// Bandeja
        /// </summary>
        /// <returns></returns>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            // The Bandeja view reads the ViewBag lists, so they must be filled before the partial
            // view is rendered.
            PopulateDropList();
            return PartialView();
        }

        /// <summary>
        /// Listar
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string docComercialId)
        {
            // Only non-empty filters become keys, so ListarPedido receives no key at all for a
            // blank field rather than an empty value.
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    Parameters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    Parameters.Add("fechaPedido", fechaPedido);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    Parameters.Add("razonSocial", razonSocial);
                }
                if (!string.IsNullOrEmpty(docComercialId))
                {
                    Parameters.Add("docComercialId", docComercialId);
                }
                // Fixed filters: the document code 07, which Create also uses for the credit-note
                // document, plus the user's warehouse and company period. The inbox therefore
                // lists only credit notes of that warehouse and period.
                Parameters.Add("documento", "07");
                Parameters.Add("almacenId", UsuarioAlmacenId());
                Parameters.Add("periodoEmpresaId", GetPeriodoEmpresaId());
                // ToList materializes the rows once, so the record count and the projection work
                // on the same list.
                var returnData = _pedidoService.ListarPedido(Parameters).ToList();
                var index = 1;
                // The projection is deferred and runs when the JSON result is serialized. index is
                // captured by the lambda, so rows are numbered 1, 2, 3… in list order at that
                // time. Related DTOs are null-checked and replaced by empty text, except
                // TipoNotaDTO and MonedaDTO, which every listed order must carry.
                var query = from f in returnData.AsEnumerable()
                            select new
                            {
                                n = index++,
                                fe = new
                                {
                                    Id = f.OrdenId,
                                    Codigo = f.Codigo,
                                    RequestId = f.RequestId,
                                    EstadoTexto = f.EstadoTexto,
                                    EstadoLetra = f.EstadoLetra,
                                    DocComercial = f.DocumentoComercialDTO == null ? string.Empty : f.DocumentoComercialDTO.Nombre,
                                    Operacion = f.TipoOperacionDTO == null ? string.Empty : f.TipoOperacionDTO.Nombre,
                                    NotaCreditoTex = f.TipoNotaDTO.Descripcion,
                                    Pago = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                                    FechaPedido = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                                    FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                                    Cliente = f.ClienteDTO == null ? string.Empty : f.ClienteDTO.NumeroDocumento + " - " + f.ClienteDTO.RazonSocial,
                                    Moneda = f.MonedaDTO.Simbolo,
                                    Impuesto = f.TotalImpuesto,
                                    Cantidad = f.Cantidad,
                                    Total = f.TotalPedido,
                                }
                            };

                // total and page are fixed at 1, so all matching rows go back in one page and
                // records carries the real count. For example, 25 orders give records = 25 and 25
                // rows.
                return Json(new
                {
                    total = 1,
                    page = 1,
                    records = returnData.Count,
                    rows = query,
                });
            }
            catch (Exception ex)
            {
                // Rethrows, so the error reaches MVC's error handling instead of coming back as a
                // JSON message.
                throw ex;
            }
        }

        #endregion

        #region For Documentos de Referencia

        /// <summary>
        /// Lists candidate reference documents for a credit note: orders of the user's warehouse
        /// whose document code is one of the two in documentoLst, optionally filtered by code and
        /// business name. Unlike ListarBandeja, it applies no period filter.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDocumento(string codigo, string razonSocial)
        {
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    Parameters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    Parameters.Add("razonSocial", razonSocial);
                }
                // The warehouse comes from UsuarioAlmacenId, the same source the inbox uses.
                Parameters.Add("almacenId", UsuarioAlmacenId());
                Parameters.Add("documentoLst", new List<string>() { "01", "03" });
                var returnData = _pedidoService.ListarPedido(Parameters).ToList();
                var index = 1;
                var query = from f in returnData.AsEnumerable()
                            select new
                            {
                                // Rows are numbered as in ListarBandeja; the client column here
                                // joins document number and business name with a space instead of
                                // " - ".
                                n = index++,
                                fe = new
                                {
                                    Id = f.OrdenId,
                                    Codigo = f.Codigo,
                                    DocComercial = f.DocumentoComercialDTO == null ? string.Empty : f.DocumentoComercialDTO.Nombre,
                                    FechaPedido = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                                    FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                                    Cliente = f.ClienteDTO == null ? string.Empty : f.ClienteDTO.NumeroDocumento + " " + f.ClienteDTO.RazonSocial,
                                    Moneda = f.MonedaDTO.Simbolo,
                                    Impuesto = f.TotalImpuesto,
                                    Cantidad = f.Cantidad,
                                    Total = f.TotalPedido,
                                }
                            };

                return Json(new
                {
                    total = 1,
                    page = 1,
                    records = returnData.Count,
                    rows = query,
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region For Detalle

        /// <summary>
        /// ListarxOrdenId
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenId)
        {
            // Read-only item grid for one order. With an empty ordenId no filter is added, and the
            // result depends on what ListarOrdenItem does without an ordenId key.
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenId))
                {
                    Parameters.Add("ordenId", ordenId);
                }
                // returnData is not materialized here, so Count() and the serialized projection
                // each walk it separately.
                var returnData = _pedidoItemService.ListarOrdenItem(Parameters);
                var index = 1;
                var query = from f in returnData.AsEnumerable()
                            select new
                            {
                                // When an item has no TipoImpuestoDTO, both tax columns fall back
                                // to values read from its BienServicioDTO. BienServicioDTO and
                                // UnidadMedidaDTO are dereferenced directly for Codigo, Bien and
                                // UM, so every item needs them.
                                n = index++,
                                fe = new
                                {
                                    Id = f.OrdenItemId,
                                    Codigo = f.BienServicioDTO.Codigo,
                                    Bien = f.BienServicioDTO.Descripcion,
                                    UM = f.UnidadMedidaDTO.Nombre,
                                    TipoImpuesto = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                                    TipoImpuestoId = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.TipoImpuestoId : f.TipoImpuestoId,
                                    ValorUnitario = f.ValorUnitario,
                                    Porcentaje = f.PorcentajeDescuento,
                                    Descuento = f.ValorDescuento,
                                    Cantidad = f.Cantidad,
                                    Importe = f.ImporteDescuento,
                                    Total = f.ImporteTotal
                                }
                            };

                return Json(new
                {
                    total = 1,
                    page = 1,
                    records = returnData.Count(),
                    rows = query
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region For Detalle


        /// <summary>
        /// ListarxOrdenId
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarItem(string ordenId)
        {
            // Same query as ListarDetalle, but with the field names of the editable item grid plus
            // OrdenId and UnidadMedidaId.
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenId))
                {
                    Parameters.Add("ordenId", ordenId);
                }
                var returnData = _pedidoItemService.ListarOrdenItem(Parameters);
                var index = 1;
                var query = from f in returnData.AsEnumerable()
                            select new
                            {
                                // Several names here (OrdenItemId, OrdenId, UnidadMedidaId,
                                // Cantidad, ValorUnitario, the discount fields and ImporteTotal)
                                // match the keys ListPedidoItem reads from each saved row. The tax
                                // fields use the same BienServicioDTO fallback as ListarDetalle.
                                n = index++,
                                fe = new
                                {
                                    OrdenItemId = f.OrdenItemId,
                                    OrdenId = f.OrdenId,
                                    Codigo = f.BienServicioDTO.Codigo,
                                    Nombre = f.BienServicioDTO.Descripcion,
                                    tipoImpuesto = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                                    tipoImpuestoId = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.TipoImpuestoId : f.TipoImpuestoId,
                                    UnidadMedidaId = f.UnidadMedidaId,
                                    ValorUnitario = f.ValorUnitario,
                                    PorcentajeDescuento = f.PorcentajeDescuento,
                                    ValorDescuento = f.ValorDescuento,
                                    Cantidad = f.Cantidad,
                                    ImporteDescuento = f.ImporteDescuento,
                                    ImporteTotal = f.ImporteTotal

                                }
                            };

                return Json(new
                {
                    total = 1,
                    page = 1,
                    records = returnData.Count(),
                    rows = query
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region For Producto-Modal

        /// <summary>
        /// Listar
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarProducto(string codigo, string marca, string descripcion)
        {
            // Product search for the modal. Blank filters are left out, and the warehouse comes
            // from GetAlmacenId rather than the UsuarioAlmacenId used by the inbox.
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    Parameters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(marca))
                {
                    Parameters.Add("marca", marca);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    Parameters.Add("descripcion", descripcion);
                }
                Parameters.Add("almacenId", GetAlmacenId());
                var returnData = bienAlmacenService.ListarBienAlmacen(Parameters);
                var index = 1;
                var query = from f in returnData.AsEnumerable()
                            select new
                            {
                                // Marca tolerates a missing MarcaDTO through ?., but
                                // UnidadMedidaDTO is read directly, so each product needs one.
                                // MaximoStock carries StockMaximo to the client.
                                n = index++,
                                fe = new
                                {
                                    BienAlmacenId = f.BienAlmacenId,
                                    BienServicioId = f.BienServicioId,
                                    Codigo = f.BienServicioDTO.Codigo,
                                    Nombre = f.BienServicioDTO.Descripcion,
                                    Marca = f.BienServicioDTO.MarcaDTO?.Nombre,
                                    UnidadMedidaId = f.UnidadMedidaId,
                                    UnidadMedida = f.BienServicioDTO.UnidadMedidaDTO.Abreaviatura,
                                    MaximoStock = f.StockMaximo
                                }
                            };
                return Json(new
                {
                    total = 1,
                    page = 1,
                    records = returnData.Count(),
                    rows = query
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        #endregion

        #region For Direccion - Modal

        /// <summary>
        /// Listar
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarDireccion(string ClienteId)
        {
            // The ClienteId key is always present: it holds the given string, or the integer 0
            // when blank. For example, "" becomes 0, while "15" stays the string "15".
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ClienteId))
                {
                    Parameters.Add("ClienteId", ClienteId);
                }
                else
                {
                    Parameters.Add("ClienteId", 0);
                }
                // SearchFor returns an untyped sequence; Cast throws InvalidCastException if any
                // element is not a DireccionClienteDTO.
                var returnData = direccionService.SearchFor(Parameters).Cast<DireccionClienteDTO>().ToList();
                var index = 1;
                var query = from f in returnData.AsEnumerable()
                            select new
                            {
                                // A null DistritoDTO turns all four location names into null
                                // through ?.; otherwise ProvinciaDTO, DepartamentoDTO and PaisDTO
                                // are dereferenced directly and must be present.
                                n = index++,
                                fe = new
                                {
                                    DireccionId = f.DireccionId,
                                    NombreDireccion = f.NombreDireccion,
                                    Referencia = f.Referencia,
                                    DistritoId = f.DistritoId,
                                    Pais = f.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.PaisDTO.Nombre,
                                    Departamento = f.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.Nombre,
                                    Provincia = f.DistritoDTO?.ProvinciaDTO.Nombre,
                                    Distrito = f.DistritoDTO?.Nombre
                                }
                            };
                return Json(new
                {
                    total = 1,
                    page = 1,
                    records = returnData.Count,
                    rows = query,
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region For Create

        /// <summary>
        /// Builds the form model. editAction "1" fills defaults for a new note and "2" loads an
        /// existing order; any other value renders an empty OrdenDTO. ordenId is only read in the
        /// "2" branch.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public async System.Threading.Tasks.Task<ActionResult> Create(string editAction, string ordenId)
        {
            OrdenDTO model = new OrdenDTO();
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                // IsNew starts true and only the edit branch turns it off, so the view treats an
                // unknown action as a new record.
                ViewBag.IsNew = true;
                PopulateDropList();
                switch (editAction)
                {
                    case "1": //Nuevo
                        ViewBag.Title = "Nuevo Registro de Nota de Credito";
                        model.FechaEmision = DateTime.Now;
                        model.AlmacenId = UsuarioAlmacenId();
                        model.DocumentoComercialId = UsuarioAlmacenId();
                        model.EditAction = editAction;
                        //Documento Nota de Credito por defecto
                        model.DocumentoComercialId = _docComercialService.GetDocumentoComercial("07").DocumentoComercialId;
                        // Defaults are looked up by fixed codes, and each Get call's result is
                        // dereferenced at once, so a code missing from the data throws and the
                        // request fails.
                        model.TipoMovimientoId = _tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                        model.TipoOperacionId = _tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                        model.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                        model.FormaPagoId = _formaPagoService.GetFormaPago("008").FormaPagoId;
                        // MONEDA LOCAL
                        Parameters.Add("codigo", "PEN");
                        model.MonedaId = _monedaService.GetMoneda(Parameters).MonedaId;
                        // A fresh dictionary is needed because Add on an existing "codigo" key
                        // would throw ArgumentException.
                        Parameters = new Dictionary<string, object>();
                        Parameters.Add("codigo", "S");
                        model.ImpuestoId = _impuestoService.GetImpuesto(Parameters).ImpuestoId;
                        // New notes start with FlagImpuesto "N"; the edit branch instead takes the
                        // flag from the loaded ImpuestoDTO code.
                        model.MontoImpuesto = ImpuestoNacional();
                        model.FlagImpuesto = "N";
                        break;
                    case "2": // Edit
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Registro de Nota de Credito";
                        // Convert.ToInt32 turns a null ordenId into 0 and throws FormatException
                        // on empty or non-numeric text. The loaded order must carry ClienteDTO,
                        // ClienteId and ImpuestoDTO, because the following lines read them
                        // directly.
                        OrdenDTO Results = await _pedidoService.BuscarFacturaId(Convert.ToInt32(ordenId));   
                        model = Results;
                        model.NumeroRuc = model.ClienteDTO.NumeroDocumento;
                        model.EditAction = editAction;
                        // Fills ViewBag.ListarCliente with just this order's client, so the client
                        // list offers the current selection.
                        ListarCliente(model.ClienteId.Value);
                        model.MontoImpuesto = ImpuestoNacional();
                        model.Direccion = model.ClienteDTO.NombreVia;
                        // TrimEnd drops trailing spaces from the tax code; a null code stays null
                        // through ?.
                        model.FlagImpuesto = model.ImpuestoDTO.Codigo?.TrimEnd();
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return PartialView(model);
        }

        /// <summary>
        /// Looks up clients by id and exposes them as select items keyed by ClienteId and labelled
        /// with RazonSocial. It only writes ViewBag and returns nothing.
        /// </summary>
        private void ListarCliente(int id)
        {
            //Cliente
            var returnClienteDTO = _clienteService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = returnClienteDTO.ToSelectListItem(x => x.ClienteId.ToString(), y => y.RazonSocial, SelectListFirstElementType.SelectAny, string.Empty, false);
        }

        /// <summary>
        /// Renders the ProductoEdit partial view with no model or ViewBag data.
        /// </summary>
        [HttpGet]
        public ActionResult ProductoEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Renders the DocumentosEdit partial view with no model or ViewBag data.
        /// </summary>
        [HttpGet]
        public ActionResult DocumentosEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Autocomplete source: passes the typed text under "query" to ListarProveedor and returns
        /// {Id, Value} pairs in JsonResultMessage.data.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var Parameters = new Dictionary<string, Object>();
                Parameters.Add("query", query);
                var Member = await _clienteService.ListarProveedor(Parameters);
                var result = Member.Select(x => new { Id = x.ClienteId, Value = x.Denominacion });
                jsonResultMessage.data = result;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the first client matching the document number, or null data when none matches.
        /// FirstOrDefault keeps a duplicated number from producing several results.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var Member = await _clienteService.BuscarPorRuc(numeroRuc);
                var result = Member.Select(x => new { Id = x.ClienteId, NumeroDocumento = x.NumeroDocumento, RazonSocial = x.RazonSocial, NombreVia = x.NombreVia }).FirstOrDefault();
                jsonResultMessage.data = result;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// With an empty parameter dictionary, ListarUnidadMedida gets no filter. The result is
        /// sent as a bare array of {Id, Value}, not wrapped in a JsonResultMessage like the
        /// neighbouring actions.
        /// </summary>
        [HttpPost]
        public System.Web.Mvc.JsonResult ListUnidadMedida()
        {
            JsonResultMessage jsonLocalidadTO = new JsonResultMessage();
            try
            {
                var Parameters = new Dictionary<string, Object>();
                var list = unidadMedidaService.ListarUnidadMedida(Parameters);
                var result = list.AsEnumerable().Select(f => new { Id = f.UnidadMedidaId, Value = f.Nombre });
                return Json(result);
            }
            catch (Exception e)
            { throw e; }
        }

        /// <summary>
        /// Same result shape as BuscarPorRuc, but the client is looked up by id through the
        /// ListarProveedor overload that takes an integer.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<JsonResult> BuscarPorId(Int32 id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                var Member = await _clienteService.ListarProveedor(id);
                var result = Member.Select(x => new { Id = x.ClienteId, NumeroDocumento = x.NumeroDocumento, RazonSocial = x.RazonSocial, NombreVia = x.NombreVia }).FirstOrDefault();
                jsonResultMessage.data = result;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        

        /// <summary>
        /// PopulateDropList
        /// </summary>
        private void PopulateDropList()
        {
            // This single dictionary with estado ACTIVO is shared by the catalog calls below, so
            // every one of those lists holds only active entries.
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            Parameters.Add("estado", EstadoConstante.ACTIVO);

            var formaPagoLst = _formaPagoService.ListarFormaPago(Parameters);
            // ToSelectListItem maps the id to the option value and the name to the text; every
            // catalog list here uses SelectAny with an empty default and false.
            ViewBag.FormaPago = formaPagoLst.ToSelectListItem(x => x.FormaPagoId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            // SearchFor returns untyped items, so each catalog is Cast to its DTO type and
            // materialized with ToList before conversion.
            var docComerciaLst = _docComercialService.SearchFor(Parameters).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = docComerciaLst.ToSelectListItem(x => x.DocumentoComercialId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            var almacenLst = _almacenService.SearchFor(Parameters).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = almacenLst.ToSelectListItem(x => x.AlmacenId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            var tipoMovimientoLst = _tipoMovimientoService.SearchFor(Parameters).Cast<TipoMovimientoDTO>().ToList();
            ViewBag.TipoMovimimentoList = tipoMovimientoLst.ToSelectListItem(x => x.TipoMovimientoId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            var tipoOperacionLst = _tipoOperacionService.SearchFor(Parameters).Cast<TipoOperacionDTO>().ToList();
            ViewBag.TipoOperacionList = tipoOperacionLst.ToSelectListItem(x => x.TipoOperacionId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            var MonedaLst = _monedaService.SearchFor(Parameters).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = MonedaLst.ToSelectListItem(x => x.MonedaId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            var ImpuestoLst = _impuestoService.SearchFor(Parameters).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = ImpuestoLst.ToSelectListItem(x => x.ImpuestoId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            var tipoPrecioLst = tipoPrecioService.SearchFor(Parameters).Cast<TipoPrecioDTO>().ToList();
            ViewBag.TipoPrecioList = tipoPrecioLst.ToSelectListItem(x => x.TipoPrecioId.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);

            // A fresh dictionary replaces the estado filter, so credit-note types are filtered
            // only by concepto "10".
            Parameters = new Dictionary<string, object>();
            Parameters.Add("concepto", "10");
            var tipoNotaDTOList = tipoNotaService.ListarTipoNota(Parameters);
            ViewBag.TipoNotaCredito = tipoNotaDTOList.ToSelectListItem(x => x.TipoNotaId.ToString(), y => y.Descripcion, SelectListFirstElementType.SelectAny, string.Empty, false);

            // Series are limited to the current warehouse and the 07 document code. Unlike the
            // other lists, this one uses DefaultSelect and true.
            Parameters = new Dictionary<string, object>();
            Parameters.Add("almacenId", GetAlmacenId());
            Parameters.Add("codigo", "07");
            var serieDTOList = serieService.ListarSerie(Parameters);
            ViewBag.SerieList = serieDTOList.ToSelectListItem(x => x.SerieId.ToString(), y => y.NumeroSerie, SelectListFirstElementType.DefaultSelect, string.Empty, true);

            // Fixed print formats; the same three codes are the ones Reporte switches on.
            ViewBag.ListFormato = new List<System.Web.Mvc.SelectListItem>() {
                      new SelectListItem { Value = "A4", Text = "Tamaño A4" },
                      new SelectListItem { Value = "A5", Text = "Tamaño A5" },
                      new SelectListItem { Value = "TC", Text = "Tamaño Ticket" },
                  };
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public async System.Threading.Tasks.Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            OrdenDTO _pedidoDTO = new OrdenDTO();
            try
            {
                // The header and totals are parsed first, then the item rows. A conversion error
                // in either lands in the catch below and comes back as a failed message, not an
                // exception.
                _pedidoDTO = CargarPedidoDTO(collection);

                _pedidoDTO.OrderItemList = ListPedidoItem(collection);

                // EditAction "1" inserts and "2" updates; any other value saves nothing and
                // returns the message object with no text set.
                switch (collection.EditAction)
                {
                    case "1":
                        await _pedidoService.InsertarNotaCredito(_pedidoDTO);
                        jsonResultMessage.message = "Nota de credito grabado satisfactoriamente.";
                        break;
                    case "2":
                        // The message is set before the update runs; if the update throws, the
                        // catch replaces it with the error text.
                        jsonResultMessage.message = "Nota de credito actualizado satisfactoriamente.";
                        await _pedidoService.ActualizarNotaCredito(_pedidoDTO);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Every error becomes success = false with the exception message, so this action
                // always answers with JSON.
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }
            return Json(jsonResultMessage);
        }

        /// <summary>
        /// ListPedidoItem
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private List<OrdenItemDTO> ListPedidoItem(JsonHeader collection)
        {
            // Converts the Row JSON array into item DTOs, one per element, in the order posted.
            List<OrdenItemDTO> _PedidoItem = new List<OrdenItemDTO>();
            Dictionary<string, string>[] rowList = WebHelper.JsonToArrayDictionary(collection.Row);

            foreach (var objectDictionary in rowList)
            {
                // Every key must be present in each row, or the indexer throws
                // KeyNotFoundException, and Descripcion must not be null. Convert turns null into
                // 0 but throws FormatException on empty or non-numeric text. Every item is set to
                // ACTIVO. Example: a row with Cantidad "2" and ValorUnitario "10" yields 2m and
                // 10m, and ImporteTotal is taken as sent, not recomputed.
                OrdenItemDTO _PedidoItemDTO = new OrdenItemDTO()
                {
                    OrdenItemId = Convert.ToInt32(objectDictionary["OrdenItemId"]),
                    OrdenId = Convert.ToInt32(objectDictionary["OrdenId"]),
                    BienServicioId = Convert.ToInt32(objectDictionary["BienServicioId"]),
                    TipoImpuestoId = Convert.ToInt32(objectDictionary["TipoImpuestoId"]),
                    Descripcion = objectDictionary["Descripcion"].ToString(),
                    UnidadMedidaId = Convert.ToInt32(objectDictionary["UnidadMedidaId"]),
                    Cantidad = Convert.ToDecimal(objectDictionary["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(objectDictionary["ValorUnitario"]),
                    PorcentajeDescuento = Convert.ToDecimal(objectDictionary["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(objectDictionary["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(objectDictionary["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(objectDictionary["ImporteTotal"]),
                    Estado = EstadoConstante.ACTIVO
                };
                _PedidoItem.Add(_PedidoItemDTO);
            }
            return _PedidoItem;
        }

        /// <summary>
        /// CargarPedidoDTO
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private OrdenDTO CargarPedidoDTO(JsonHeader collection)
        {
            // Header carries the form fields and Detail carries the totals. Both are flat JSON
            // objects read by key, so a missing key throws KeyNotFoundException.
            var Header = WebHelper.JsonToDictionary(collection.Header);
            var Detail = WebHelper.JsonToDictionary(collection.Detail);
            OrdenDTO _pedidoDTO = new OrdenDTO();

            // OrdenId is set only when editing; a new note keeps the DTO's default value.
            if (collection.EditAction == "2")
            {
                _pedidoDTO.OrdenId = Convert.ToInt32(Header["OrdenId"]);
            }
            _pedidoDTO.SerieId = Convert.ToInt32(Header["SerieId"]);
            _pedidoDTO.Codigo = Header["Codigo"].ToString();
            _pedidoDTO.NumeroOrdenCompra = string.Empty;
            _pedidoDTO.NumeroCotizacion = string.Empty;
            _pedidoDTO.NumeroDocumento = Convert.ToString(Header["NumeroDocumento"]);
            _pedidoDTO.ClienteId = Convert.ToInt32(Header["ClienteId"]);
            _pedidoDTO.FechaEmision = Convert.ToDateTime(Header["FechaEmision"]);
            // A blank FechaEntrega falls back to FechaEmision, so the delivery date is never left
            // unset.
            if (!string.IsNullOrEmpty(Header["FechaEntrega"]))
            {
                _pedidoDTO.FechaEntrega = Convert.ToDateTime(Header["FechaEntrega"]);
            }
            else
            {
                _pedidoDTO.FechaEntrega = _pedidoDTO.FechaEmision;
            }
            // OrdenPadreId holds the reference document's id; Convert.ToInt32 makes a null value
            // 0.
            _pedidoDTO.OrdenPadreId = Convert.ToInt32(Header["OrdenPadreId"]);
            _pedidoDTO.DocumentoComercialId = Convert.ToInt32(Header["DocumentoComercialId"]);
            _pedidoDTO.MonedaId = Convert.ToInt32(Header["MonedaId"]);
            _pedidoDTO.TipoNotaId = Convert.ToInt32(Header["TipoNotaId"]);
            _pedidoDTO.FormaPagoId = Convert.ToInt32(Header["FormaPagoId"]);
            _pedidoDTO.ImpuestoId = Convert.ToInt32(Header["ImpuestoId"]);
            // Direccion and Observacion must be non-null strings; both are trimmed before saving.
            _pedidoDTO.Direccion = Header["Direccion"].ToString().Trim();
            _pedidoDTO.Observacion = Header["Observacion"].ToString().Trim();
            // Period, staff, branch and warehouse come from the session helpers, not from anything
            // in the posted header.
            _pedidoDTO.PeriodoEmpresaId = GetPeriodoEmpresaId();
            _pedidoDTO.PersonalId = GetPersonalUsuarioId();
            _pedidoDTO.SucursalId = GetSucursalId();
            _pedidoDTO.AlmacenId = GetAlmacenId();
            // Anulado is set to ACTIVO and Operacion to the credit-note concept for both insert
            // and update.
            _pedidoDTO.Anulado = EstadoConstante.ACTIVO;
            _pedidoDTO.Operacion = ConceptoConstant.NOTA_CREDITO;
            _pedidoDTO.Concepto = string.Empty;
            _pedidoDTO.Formato = Header["Formato"].ToString();
            // Totals are taken from Detail as the client computed them; nothing here checks them
            // against the item rows.
            _pedidoDTO.SubTotal = Convert.ToDecimal(Detail["SubTotal"]);
            _pedidoDTO.TotalExonerado = Convert.ToDecimal(Detail["TotalExonerado"]);
            _pedidoDTO.TotalInafecto = Convert.ToDecimal(Detail["TotalInafecto"]);
            _pedidoDTO.Descuento = Convert.ToDecimal(Detail["Descuento"]);
            _pedidoDTO.TotalImpuesto = Convert.ToDecimal(Detail["TotalImpuesto"]);
            _pedidoDTO.TotalPedido = Convert.ToDecimal(Detail["TotalPedido"]);
            // TipoCambio is read from Header, unlike the other amounts, which come from Detail.
            _pedidoDTO.TipoCambio = Convert.ToDecimal(Header["TipoCambio"]);
            // AuditDTO is applied after every other field is set, just before the DTO is returned.
            AuditDTO(_pedidoDTO);
            return _pedidoDTO;
        }

        /// <summary>
        /// Resolves an operation-type code to its id. The service result is dereferenced directly,
        /// so a null result throws NullReferenceException.
        /// </summary>
        private Int32 TipoOperacion(String codigo)
        {
            TipoOperacionDTO tipoOperacion = _tipoOperacionService.GetTipoOperacion(codigo);
            return tipoOperacion.TipoOperacionId;

        }
        #endregion

        #region For DireccionEdit

        /// <summary>
        /// Renders the DireccionEdit partial view with no model.
        /// </summary>
        [HttpGet]
        public ActionResult DireccionEdit()
        {
            return PartialView();
        }

        #endregion
        

        /// <summary>
        /// The incoming codigo is used as the tipoMovimientoId filter, and the options are keyed by
        /// each operation type's Codigo rather than its id. Errors are reported as success = false
        /// instead of being thrown.
        /// </summary>
        [HttpPost]
        public JsonResult GetTipoOperacion(string codigo)
        {
            var oJsonResult = new JsonResultMessage();
            try
            {
                var Parameters = new Dictionary<string, Object>()
                {
                    {"tipoMovimientoId", codigo }
                };
                var tipoOperacionLst = _tipoOperacionService.SearchFor(Parameters).Cast<TipoOperacionDTO>().ToList();
                oJsonResult.data = tipoOperacionLst.ToSelectListItem(x => x.Codigo.ToString(), y => y.Nombre, SelectListFirstElementType.SelectAny, string.Empty, false);
            }
            catch (Exception ex)
            {
                oJsonResult.message = ex.Message;
                oJsonResult.success = false;
            }
            return Json(oJsonResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Overwrites almacenId on the posted view model with the session warehouse, so any value
        /// sent by the client is replaced. The whole model is then passed to the service under the
        /// "bienPrecio" key.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            try
            {
                viewModel.almacenId = GetAlmacenId();
                Parameters.Add("bienPrecio", viewModel);
                var returnData = await bienPrecioService.ListarBienPrecios(Parameters);
                jsonResultMessage.data = returnData;
                // A successful call returns from inside try; only the error path reaches the final
                // return.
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
        /// Loads a reference document so the credit-note form can be prefilled: Order carries
        /// client, payment, currency, tax, warehouse and totals, and Detail carries the items.
        /// </summary>
        [HttpPost]
        public ActionResult GetDocumentos(string ordenId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // GetById's result and its ClienteDTO are used directly, so the id must exist and
                // the order must have a client. A non-numeric ordenId throws FormatException.
                OrdenDTO pedidoDTO = _pedidoService.GetById(Convert.ToInt32(ordenId));
                Dictionary<string, object> Parameters = new Dictionary<string, object>();
                Parameters.Add("ordenId", pedidoDTO.OrdenId);
                var returnDetail = _pedidoItemService.ListarOrdenItem(Parameters);
                // Convert.ToDateTime on a null FechaEntrega yields DateTime.MinValue, and ToString
                // formats the date with the server's current culture.
                var Order = new
                            {
                                ClienteId = pedidoDTO.ClienteId,
                                ClienteName = pedidoDTO.ClienteDTO.RazonSocial,
                                ClienteAddres = pedidoDTO.ClienteDTO.NombreVia,
                                NumeroDocumento = pedidoDTO.ClienteDTO.NumeroDocumento,
                                FechaEntrega = Convert.ToDateTime(pedidoDTO.FechaEntrega).ToString(),
                                Direccion = pedidoDTO.Direccion,
                                FormaPagoId = pedidoDTO.FormaPagoId,
                                MonedaId = pedidoDTO.MonedaId,
                                ImpuestoId = pedidoDTO.ImpuestoId,
                                AlmacenId = pedidoDTO.AlmacenId,
                                SubTotal = pedidoDTO.SubTotal,
                                Descuento = pedidoDTO.Descuento,
                                TotalInafecto = pedidoDTO.TotalInafecto,
                                TotalExonerado = pedidoDTO.TotalExonerado,
                                TotalImpuesto = pedidoDTO.TotalImpuesto,
                                TotalPedido = pedidoDTO.TotalPedido
                            };

                var Detail = from f in returnDetail.AsEnumerable()
                             select new
                             {
                                 // Descripcion falls back to the product's description when the
                                 // item's is empty or null, and UnidadMedidaId falls back to the
                                 // product's unit when null. The tax fields use the same
                                 // BienServicioDTO fallback as the grids above.
                                 OrdenItemId = f.OrdenItemId,
                                 OrdenId = f.OrdenId,
                                 Codigo = f.BienServicioDTO.Codigo,
                                 BienServicioId = f.BienServicioId,
                                 tipoImpuesto = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.Codigo : f.TipoImpuestoDTO?.Codigo,
                                 tipoImpuestoId = f.TipoImpuestoDTO == null ? f.BienServicioDTO?.TipoImpuestoId : f.TipoImpuestoDTO?.TipoImpuestoId,
                                 Descripcion = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                 UnidadMedidaId = f.UnidadMedidaId == null ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                 Cantidad = f.Cantidad,
                                 PesoNeto = f.PesoNeto,
                                 PesoBruto = f.PesoBruto,
                                 PorcentajeDescuento = f.PorcentajeDescuento,
                                 ValorDescuento = f.ValorDescuento,
                                 ImporteDescuento = f.ImporteDescuento,
                                 ValorUnitario = f.ValorUnitario,
                                 ImporteTotal = f.ImporteTotal
                             };
                // data holds both parts as {Order, Detail}; Detail is still a deferred query and
                // is enumerated during serialization.
                jsonResultMessage.data = new
                {
                    Order = Order,
                    Detail = Detail
                };
                return Json(jsonResultMessage);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the note's PDF. It first asks the remote file service for the file stored under
        /// requestId, and builds one locally from ordenId when the service sends an empty body or a
        /// status other than OK.
        /// </summary>
        [HttpGet]
        public async System.Threading.Tasks.Task<FileStreamResult> Reporte(string requestId, string ordenId = "", string format = "")
        {
            // Logs the start of each request together with its requestId.
            Logger.Trace("Inicio:: Reporte" + requestId);
            try
            {
                byte[] pdfBytes = null;
                Stream stream = null;
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("requestId", requestId);
                String fileName = Guid.NewGuid().ToString("N") + ".pdf";

                // ConcatParams turns the dictionary into the query parameters sent to
                // filesDownload/pdf.
                var paramsUrl = WebHelper.ConcatParams(parameters);

                var clientResult = await serviceClient.GetAsync("filesDownload/pdf", paramsUrl);
                // Only status 200 counts as a found file; any other code, even another 2xx such as
                // 204, goes to the local build in the else branch.
                if (clientResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    if (clientResult.IsSuccessStatusCode)
                    {
                        stream = await clientResult.Content.ReadAsStreamAsync();

                        // A zero-length body means no stored file, so the PDF is built locally; a
                        // non-empty stream is returned as it is.
                        if (stream?.Length <= 0)
                        {
                            // A local build needs a numeric ordenId; the default empty string
                            // makes Convert.ToInt32 throw FormatException, which is logged and
                            // rethrown below.
                            EntidadViewModel Order = _pedidoItemService.ReporteNotaCredito(Convert.ToInt32(ordenId));
                            ReportSharp reporte = new ReportSharp();

                            // All three codes produce the PDF through ReportNotaCreditoA4; A5 and
                            // TC share one case.
                            switch (format)
                            {
                                case "A4":
                                    pdfBytes = reporte.ReportNotaCreditoA4(Order);
                                    stream = new MemoryStream(pdfBytes);
                                    break;
                                case "A5":
                                case "TC":
                                    pdfBytes = reporte.ReportNotaCreditoA4(Order);
                                    stream = new MemoryStream(pdfBytes);
                                    break;
                            }
                            return File(stream, "application/pdf");
                        }
                        else
                        {
                            // FileStreamResult writes the remote stream to the response and
                            // disposes it afterwards.
                            return new FileStreamResult(stream, "application/pdf");
                        }
                    }
                }
                else
                {
                    // SI NO ENCUENTRA NINGÚN ARCHIVO HACE CRECION DE UNO NUEVO
                    EntidadViewModel model = _pedidoItemService.ReporteNotaCredito(Convert.ToInt32(ordenId));
                    // Same local build as above, used when the file service does not answer with
                    // OK.
                    ReportSharp report = new ReportSharp();

                    switch (format)
                    {
                        case "A4":
                            pdfBytes = report.ReportNotaCreditoA4(model);
                            stream = new MemoryStream(pdfBytes);
                            break;
                        case "A5":
                        case "TC":
                            pdfBytes = report.ReportNotaCreditoA4(model);
                            stream = new MemoryStream(pdfBytes);
                            break;
                    }

                    return File(stream, "application/pdf");
                }
                
                return File(stream, "application/pdf");
            }
            catch (Exception e)
            {
                // The error is logged before being rethrown, so failures appear in the NLog output
                // as well as in the MVC pipeline.
                Logger.Error(e);
                throw e;
            }
        }

    }
}
