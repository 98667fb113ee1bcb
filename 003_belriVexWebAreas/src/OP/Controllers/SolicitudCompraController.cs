/*
 * Serves the screens for purchase-order requests: a tray listing, a create/edit form with its
 * lookup popups, a save endpoint and a PDF report. Grid endpoints build a filter dictionary, call
 * a service and reshape the DTOs into a single-page JSON grid of numbered rows, while lookup
 * endpoints return JsonResultMessage payloads or plain arrays for dropdowns and autocompletes. The
 * GET Create opens the form: it fills ViewBag through PopulateDropList and seeds either defaults
 * or a loaded order, depending on editAction. The client later posts a JsonHeader whose Header,
 * Form and Row JSON parts are turned by CargarPedidoDTO and ListPedidoItem into an OrdenCompraDTO
 * with its lines, which the POST Create then inserts or updates. The almacen, period, personal and
 * sucursal of the current user come from inherited helpers, and the literal operation type "C"
 * ties saved orders to the tray query.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Infra.Factory;
using belriVex.Service;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Services.ITextReport;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Web.Mvc;
using System.IO;
using NLog;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// MVC controller whose services are all injected through the constructor and held in readonly
    /// fields, so the controller keeps no per-request state of its own beyond ViewBag and locals.
    /// </summary>
    public class SolicitudCompraController : AppController
    {
        private readonly ICotizacionRequerimientoService cotizacionRequerimientoService;
        private readonly IOrdenCompraService ordenCompraService;
        private readonly IOrdenCompraBienServicioService ordenCompraBienServicioService;
        private readonly IFormaPagoService _formaPagoService;
        private readonly IClienteService _clienteService;
        private readonly IMonedaService _monedaService;
        private readonly IAlmacenService _almacenService;
        private readonly IImpuestoService _impuestoService;
        private readonly IEstadoOperacionService _estadoOperacionService;
        private readonly IFormaVentaService _formaVentaService;
        private readonly IBienAlmacenService bienAlmacenService;
        private readonly ICotizacionRequerimientoBienService cotizacionRequerimientoBienService;
        private readonly IUnidadMedidaService unidadMedidaService;
        private readonly IBienPrecioService bienPrecioService;
        private readonly IDireccionService direccionService;
        private readonly IMarcaService marcaService;
        private readonly IDocumentoComercialService documentoComercialService;
        private readonly ISerieService serieService;
        private readonly IParametroSistemaService _parametroSistemaService;
        /// <summary>
        /// Static logger shared by all requests; only Reporte writes to it.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read from AppSettings once per application domain, when the type is first used. Create
        /// uses it as the moneda codigo that picks a new order's default currency.
        /// </summary>
        private static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        /// <summary>
        /// Only usuarioService is handed to AppController; every other service is kept in a field
        /// here, and the underscore prefix on some fields makes no difference to how they are used.
        /// </summary>
        public SolicitudCompraController(
            IOrdenCompraService ordenCompraService,
            ICotizacionRequerimientoService cotizacionRequerimientoService,
            IOrdenCompraBienServicioService ordenCompraBienServicioService,
            IFormaVentaService formaVentaService,
            ICotizacionRequerimientoBienService cotizacionRequerimientoBienService,
            IFormaPagoService formaPagoService,
            IClienteService clienteService,
            IUsuarioService usuarioService,
            IImpuestoService impuestoService,
            IMonedaService monedaService,
            IBienAlmacenService bienAlmacenService,
            IUnidadMedidaService unidadMedidaService,
            IAlmacenService almacenService,
            IParametroSistemaService parametroSistemaService,
            IEstadoOperacionService estadoOperacionService,
            IDireccionService direccionService,
            IBienPrecioService bienPrecioService,
            IMarcaService marcaService,
            IDocumentoComercialService documentoComercialService,
            ISerieService serieService) : base(usuarioService)
        {
            this.ordenCompraService = ordenCompraService;
            this.ordenCompraBienServicioService = ordenCompraBienServicioService;
            this.bienAlmacenService = bienAlmacenService;
            this.cotizacionRequerimientoService = cotizacionRequerimientoService;
            this.cotizacionRequerimientoBienService = cotizacionRequerimientoBienService;
            this.unidadMedidaService = unidadMedidaService;
            this.bienPrecioService = bienPrecioService;
            this.direccionService = direccionService;
            this.documentoComercialService = documentoComercialService;
            this.marcaService = marcaService;
            this.serieService = serieService;

            this._formaPagoService = formaPagoService;
            this._formaVentaService = formaVentaService;
            this._clienteService = clienteService;
            this._monedaService = monedaService;
            this._almacenService = almacenService;
            this._impuestoService = impuestoService;
            this._estadoOperacionService = estadoOperacionService;
            this._parametroSistemaService = parametroSistemaService;
        }


        /// <summary>
        /// Fills the dropdown ViewBag entries before rendering the tray partial, so its filter
        /// controls have options.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            PopulateDropList();
            return PartialView();
        }

        /// <summary>
        /// Each text filter is added only when non-empty, so an omitted filter means the key is
        /// simply absent from the dictionary. The estado filter arrives as estadoOperacionId but is
        /// stored under the key estadoOperacion, and its values are the trimmed codes
        /// PopulateDropList puts in the dropdown.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string estadoOperacionId)
        {
            Dictionary<string, object> Parametros = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    Parametros.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    Parametros.Add("fechaPedido", fechaPedido);
                }

                if (!string.IsNullOrEmpty(razonSocial))
                {
                    Parametros.Add("razonSocial", razonSocial);
                }

                if (!string.IsNullOrEmpty(estadoOperacionId))
                {
                    Parametros.Add("estadoOperacion", estadoOperacionId);
                }

                // These two keys are always sent: the user's almacen and operation type "C".
                // CargarPedidoDTO stamps the same "C" on every saved order, so orders saved
                // through this controller match this query.
                Parametros.Add("almacenId", GetAlmacenId());
                Parametros.Add("tipoOperacion", "C");
                IEnumerable<OrdenCompraDTO> Resultado = ordenCompraService.ListarOrdenCompra(Parametros);
                // Row ids come from a counter captured by the query. ToArray runs the projection
                // once, so ids run 1..n in result order; three orders get ids 1, 2 and 3. They are
                // grid row numbers, not OrdenCompraId values.
                int index = 1;
                // page and total are fixed at 1, so the whole result goes out as one page and
                // records carries the count. Estado codes are trimmed to compare with the dropdown
                // values, a null FormaPagoDTO yields an empty name, and dates use dd/M/yyyy, which
                // pads the day to two digits but not the month.
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = Resultado.Count(),
                    rows = (from dr in Resultado.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    OrdenCompraId = dr.OrdenCompraId,
                                    Codigo = dr.Codigo,
                                    EstadoOperacion = dr.EstadoOperacionDTO.Codigo.Trim(),
                                    EstadoOperacionNombre = dr.EstadoOperacionDTO.Nombre,
                                    FormaPago = dr.FormaPagoDTO == null ? string.Empty : dr.FormaPagoDTO.Nombre,
                                    FechaEmision = dr.FechaEmision.ToString("dd/M/yyyy"),
                                    FechaEntrega = Convert.ToDateTime(dr.FechaEntrega).ToString("dd/M/yyyy"),
                                    RUC = dr.ClienteDTO.NumeroDocumento,
                                    Razonsocial = dr.ClienteDTO.RazonSocial,
                                    MonedaSimbolo = dr.MonedaDTO.Simbolo,
                                    Cantidad = dr.Cantidad,
                                    SubTotal = dr.SubTotal,
                                    ImpuestoTotal = dr.TotalImpuesto,
                                    MontoTotal = dr.MontoTotal
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                // Errors leave the action as exceptions instead of being turned into a
                // JsonResultMessage, unlike ListarBienPrecio.
                throw ex;
            }
        }

        /// <summary>
        /// Lists the lines of one order for a detail grid. Without ordenCompraId the dictionary
        /// stays empty and the service gets no order key. Compared with ListarItem, it adds the
        /// unit name and drops the discount fields and the ids needed to re-save a line.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenCompraId)
        {
            Dictionary<string, object> Parametros = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenCompraId))
                {
                    Parametros.Add("ordenCompraId", ordenCompraId);
                }

                // Uses the same single-key dictionary shape that ListarItem sends to the same
                // service method.
                IEnumerable<OrdenCompraBienServicioDTO> Resultado = ordenCompraBienServicioService.ListarOrdenCompra(Parametros);
                int index = 1;
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = Resultado.Count(),
                    rows = (from dr in Resultado.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    OrdenCompraBienId = dr.OrdenCompraBienId,
                                    Codigo = dr.BienServicioDTO.Codigo,
                                    CodigoComercial = dr.BienServicioDTO.CodigoComercial,
                                    Descripcion = dr.BienServicioDTO.Descripcion,
                                    TipoImpuesto = dr.BienServicioDTO.TipoImpuestoDTO.Codigo,
                                    UnidadMedidaId = dr.UnidadMedidaId,
                                    UnidadMedida = dr.UnidadMedidaDTO.Nombre,
                                    Cantidad = dr.Cantidad,
                                    PesoBruto = dr.PesoBruto,
                                    PesoNeto = dr.PesoNeto,
                                    ValorUnitario = dr.ValorUnitario,
                                    ImporteTotal = dr.ImporteTotal
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// An empty ClienteId is sent as the integer 0 rather than left out, so the service always
        /// receives the key. Note that the value's type differs: it is the posted string otherwise
        /// and an int when empty.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDireccion(string ClienteId)
        {
            Dictionary<string, object> Parametros = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ClienteId))
                {
                    Parametros.Add("ClienteId", ClienteId);
                }
                else
                {
                    Parametros.Add("ClienteId", 0);
                }

                // SearchFor results are cast to DireccionClienteDTO; an element of any other type
                // would make Cast throw InvalidCastException while ToList enumerates.
                var Resultado = direccionService.SearchFor(Parametros)
                                             .Cast<DireccionClienteDTO>().ToList();
                int index = 1;
                // The null-conditional sits only on DistritoDTO, so an address with no district
                // yields null for all four geography columns.
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = Resultado.Count(),
                    rows = (from dr in Resultado
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    DireccionId = dr.DireccionId,
                                    NombreDireccion = dr.NombreDireccion,
                                    Referencia = dr.Referencia,
                                    DistritoId = dr.DistritoId,
                                    Pais = dr.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.PaisDTO.Nombre,
                                    Departamento = dr.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.Nombre,
                                    Provincia = dr.DistritoDTO?.ProvinciaDTO.Nombre,
                                    Distrito = dr.DistritoDTO?.Nombre,
                                }
                            }).ToArray()
                };
                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The empty dictionary sends no filters. Each marca becomes a SelectListItem with MarcaId
        /// as value and Nombre as text, placed in JsonResultMessage.data. The Select is deferred
        /// and runs when the JSON serializer enumerates it.
        /// </summary>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            var response = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                var result = marcaService.ListarMarca(parametros);
                var responseResult = result.AsEnumerable()
                                         .Select(x => new SelectListItem()
                                         {
                                             Value = x.MarcaId.ToString(),
                                             Text = x.Nombre
                                         });
                response.data = responseResult;

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The posted view model's almacenId is overwritten with the user's almacen, so a client
        /// value is ignored, and the whole model is passed under the single key bienPrecio. Unlike
        /// most actions here, a failure is caught and reported as a JsonResultMessage with success
        /// false and the exception message.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage response = new JsonResultMessage();
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            try
            {
                viewModel.almacenId = GetAlmacenId();
                parametros.Add("bienPrecio", viewModel);
                var result = await bienPrecioService.ListarBienPrecioCompra(parametros);
                response.data = result;

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                response.message = ex.Message;
                response.success = false;
            }
            // Reached only from the catch block, because the success path returns inside try.
            return Json(response);
        }

        /// <summary>
        /// Returns an order's lines in the shape the edit form needs to re-save them. It carries
        /// OrdenCompraBienId, OrdenCompraId, BienServicioId, UnidadMedidaId, MarcaId, the discount
        /// fields and ImporteTotal, which ListPedidoItem later reads back from each Row entry.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenCompraId)
        {
            Dictionary<string, object> Parametros = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ordenCompraId))
                {
                    Parametros.Add("ordenCompraId", ordenCompraId);
                }

                IEnumerable<OrdenCompraBienServicioDTO> Resultado = ordenCompraBienServicioService.ListarOrdenCompra(Parametros);
                int index = 1;
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = Resultado.Count(),
                    rows = (from dr in Resultado.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    OrdenCompraId = dr.OrdenCompraId,
                                    OrdenCompraBienId = dr.OrdenCompraBienId,
                                    BienServicioId = dr.BienServicioId,
                                    Codigo = dr.BienServicioDTO.Codigo,
                                    CodigoComercial = dr.BienServicioDTO.CodigoComercial,
                                    Descripcion = dr.BienServicioDTO.Descripcion,
                                    UnidadMedidaId = dr.UnidadMedidaDTO.UnidadMedidaId,
                                    TipoImpuestoCodigo = dr.BienServicioDTO.TipoImpuestoDTO.Codigo,
                                    MarcaId = dr.MarcaId,
                                    Cantidad = dr.Cantidad,
                                    PorcentajeDescuento = dr.PorcentajeDescuento,
                                    PesoBruto = dr.PesoBruto,
                                    PesoNeto = dr.PesoNeto,
                                    ValorUnitario = dr.ValorUnitario,
                                    ValorDescuento = dr.ValorDescuento,
                                    ImporteDescuento = dr.ImporteDescuento,
                                    ImporteTotal = dr.ImporteTotal
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Product search for the item picker. The four text filters are optional and added only
        /// when non-empty, while almacenId is always added, so every search is scoped by the user's
        /// almacen.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarProducto(
            string codigo,
            string codigoComercial,
            string marca,
            string descripcion)
        {
            Dictionary<string, object> Parametros = new Dictionary<string, object>();
            try
            {

                if (!string.IsNullOrEmpty(codigo))
                {
                    Parametros.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    Parametros.Add("codigoComercial", codigoComercial);
                }

                if (!string.IsNullOrEmpty(marca))
                {
                    Parametros.Add("marca", marca);
                }

                if (!string.IsNullOrEmpty(descripcion))
                {
                    Parametros.Add("descripcion", descripcion);
                }
                Parametros.Add("almacenId", GetAlmacenId());

                IEnumerable<BienServicioStoreDTO> Resultado = await bienAlmacenService.ListarProductos(Parametros);
                int index = 1;
                // The JSON key StockeMinimo keeps that spelling; renaming the property changes the
                // key every caller reads.
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = Resultado.Count(),
                    rows = (from dr in Resultado.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    BienAlmacenId = dr.BienAlmacenId,
                                    BienServicioId = dr.BienServicioId,
                                    Codigo = dr.Codigo,
                                    CodigoComercial = dr.CodigoComercial,
                                    Descripcion = dr.Descripcion,
                                    Marca = dr.Marca,
                                    MarcaId = dr.MarcaId,
                                    UnidadMedidaId = dr.UnidadMedidaId,
                                    UnidadMedida = dr.UnidadMedida,
                                    StockeMinimo = dr.StockMinimo
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The dictionary is sent empty, so this list gets no filter at all, not even almacen.
        /// </summary>
        [HttpPost]
        public ActionResult ListarCotizacion()
        {
            Dictionary<string, object> Parametros = new Dictionary<string, object>();
            try
            {
                IEnumerable<CotizacionRequerimientoDTO> Resultado = cotizacionRequerimientoService.ListarCotizacion(Parametros);
                int index = 1;
                // FechaEntrega is nullable, so the null-conditional leaves it null instead of
                // formatting it, while FechaEmision is always formatted as dd/M/yyyy.
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = Resultado.Count(),
                    rows = (from dr in Resultado.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    CotizacionRequerimientoId = dr.CotizacionRequerimientoId,
                                    Codigo = dr.Codigo,
                                    FechaEmision = dr.FechaEmision.ToString("dd/M/yyyy"),
                                    FechaEntrega = dr.FechaEntrega?.ToString("dd/M/yyyy")
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Returns the partial with no model and no ViewBag data.
        /// </summary>
        [HttpGet]
        public ActionResult DireccionEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// editAction picks the mode: "1" seeds a new order with defaults, and "2" loads an
        /// existing one by ordenCompraId. Any other value falls through and renders an empty
        /// OrdenCompraDTO with IsNew true. ViewBag.Estado starts false and can become true only in
        /// edit mode.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public ActionResult Create(string editAction, string ordenCompraId)
        {
            Dictionary<string, object> Parametros = new Dictionary<string, object>();
            OrdenCompraDTO ordenCompraDTO = new OrdenCompraDTO();
            try
            {
                PopulateDropList();
                ViewBag.IsNew = true;
                ViewBag.Estado = false;
                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nueva Solicitud de Orden Compra";
                        ordenCompraDTO.FechaEmision = DateTime.Now;
                        ordenCompraDTO.FechaEntrega = DateTime.Now;
                        ordenCompraDTO.EditAction = editAction;
                        // The default currency is the one whose codigo equals the TipoMoneda
                        // setting. If GetMoneda returns null, reading MonedaId throws
                        // NullReferenceException, which the catch rethrows.
                        Parametros.Add("codigo", _tipoMoneda);
                        ordenCompraDTO.MonedaId = _monedaService.GetMoneda(Parametros).MonedaId;
                        // Each lookup gets a fresh dictionary holding only its own codigo. Reusing
                        // the old one would make Add throw ArgumentException on the duplicate
                        // codigo key.
                        Parametros = new Dictionary<string, object>();
                        // The tax lookup uses the literal "N", and FlagImpuesto is set to the same
                        // "N" below, so the flag matches the default tax. In edit mode the flag is
                        // taken from the loaded ImpuestoDTO.Codigo instead.
                        Parametros.Add("codigo", "N");
                        ordenCompraDTO.ImpuestoId = _impuestoService.GetImpuesto(Parametros).ImpuestoId;
                        // The default forma de pago is looked up by code "008". AlmacenId comes
                        // from the user's session, not from a dropdown choice.
                        ordenCompraDTO.FormaPagoId = _formaPagoService.GetFormaPago("008").FormaPagoId;
                        ordenCompraDTO.AlmacenId = GetAlmacenId();
                        // ValorImpuesto is filled from ImpuestoNacional in both modes, so the form
                        // always has the current rate.
                        ordenCompraDTO.ValorImpuesto = ImpuestoNacional();
                        ordenCompraDTO.FlagImpuesto = "N";
                        // Aprobacion is set only for new orders; an edited order keeps whatever
                        // the service loaded.
                        ordenCompraDTO.Aprobacion = "1";
                        Parametros = new Dictionary<string, object>();
                        // The default TipoCambio is the ValorNumerico of system parameter "0002";
                        // CargarPedidoDTO later reads the value the user posts back.
                        Parametros.Add("codigo", "0002");
                        ordenCompraDTO.TipoCambio = _parametroSistemaService.GetParametroSistema(Parametros).ValorNumerico;
                        break;
                    case "2":
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Solicitud de Orden Compra";
                        // Convert.ToInt32 of a null ordenCompraId gives 0, and a non-numeric one
                        // throws FormatException, which the catch rethrows.
                        ordenCompraDTO = ordenCompraService.OrdenCompraGetById(Convert.ToInt32(ordenCompraId));
                        // NumeroRuc and Direccion are copied from the loaded client so the form
                        // can show them without another lookup.
                        ordenCompraDTO.NumeroRuc = ordenCompraDTO.ClienteDTO.NumeroDocumento;
                        ordenCompraDTO.Direccion = ordenCompraDTO.ClienteDTO.NombreVia;
                        ordenCompraDTO.EditAction = editAction;
                        // AfectoAlmacen is the form-side flag, set to "1" only when AfectaStock is
                        // true. On save, CargarPedidoDTO turns the presence of that field back
                        // into AfectaStock.
                        if (ordenCompraDTO.AfectaStock)
                        {
                            ordenCompraDTO.AfectoAlmacen = "1";
                        }
                        ordenCompraDTO.ValorImpuesto = ImpuestoNacional();
                        // Trim allows for padded codes, and the null-conditional makes a null code
                        // compare false. ViewBag.Estado becomes true only when the trimmed code is
                        // "A".
                        if (ordenCompraDTO.EstadoOperacionDTO.Codigo?.Trim() == "A")
                        {
                            ViewBag.Estado = true;
                        }
                        // Puts only this order's client into ViewBag.ListarCliente, so the client
                        // dropdown is built around the saved ClienteId.
                        ListarCliente(Convert.ToInt32(ordenCompraDTO.ClienteId));
                        // TrimEnd strips trailing padding, so the flag holds the bare tax code.
                        ordenCompraDTO.FlagImpuesto = ordenCompraDTO.ImpuestoDTO.Codigo.TrimEnd();
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return PartialView(ordenCompraDTO);
        }

        /// <summary>
        /// Builds ViewBag.ListarCliente from whatever BuscarPorCodigo returns for the id, using
        /// ClienteId as value and RazonSocial as text, preceded by the SELECCIONE first item.
        /// </summary>
        private void ListarCliente(int id)
        {
            var result = _clienteService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = WebHelper.ToSelectListItem<ClienteDTO>(result,
                                        x => x.ClienteId.ToString(),
                                        x => x.RazonSocial,
                                        SelectListFirstElementType.SELECCIONE);
        }

        [HttpGet]
        public ActionResult ProductoEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Autocomplete lookup: the text goes to ListarProveedor under the key query. Each match
        /// becomes a lowercase-keyed clienteid/razonsocial pair, with razonsocial taken from
        /// Denominacion rather than from RazonSocial.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage responseresult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                parametros.Add("query", query);

                var result = await _clienteService.ListarProveedor(parametros);

                var responseResult = result.Select(f => new
                {
                    clienteid = f.ClienteId,
                    razonsocial = f.Denominacion
                });
                responseresult.data = responseResult;

                return Json(responseresult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns only the first client matching the RUC. With no match, FirstOrDefault gives null
        /// and data is null, so the caller gets an empty payload rather than an error.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage responseresult = new JsonResultMessage();
            try
            {
                var result = await _clienteService.BuscarPorRuc(numeroRuc);
                var responseResult = result.Select(f => new
                {
                    clienteId = f.ClienteId,
                    numeroDocumento = f.NumeroDocumento,
                    razonSocial = f.RazonSocial,
                    nombreVia = f.NombreVia,
                }).FirstOrDefault();
                responseresult.data = responseResult;
                return Json(responseresult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the int overload of ListarProveedor and returns the same four-field shape as
        /// BuscarPorRuc, again only the first item or null.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage responseresult = new JsonResultMessage();
            try
            {
                var result = await _clienteService.ListarProveedor(id);
                var responseResult = result.Select(f => new
                {
                    clienteId = f.ClienteId,
                    numeroDocumento = f.NumeroDocumento,
                    razonSocial = f.RazonSocial,
                    nombreVia = f.NombreVia,
                }).FirstOrDefault();
                responseresult.data = responseResult;
                return Json(responseresult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fills every dropdown of the tray and the form. One dictionary holding estado = ACTIVO is
        /// shared by the first six lookups, so each service receives the same single key. It is
        /// replaced before the series lookup, which needs a different set of keys.
        /// </summary>
        private void PopulateDropList()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            parametros.Add("estado", EstadoConstante.ACTIVO);
            var resultformaPago = _formaPagoService.ListarFormaPago(parametros);
            ViewBag.FormaPago = WebHelper.ToSelectListItem<FormaPagoDTO>(resultformaPago,
                    x => x.FormaPagoId.ToString(),
                    x => x.Nombre,
                    SelectListFirstElementType.SELECCIONE);

            // SearchFor results are cast to DocumentoComercialDTO, and ToList materializes them
            // before the select list is built.
            var docComerciallist = documentoComercialService.SearchFor(parametros).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = WebHelper.ToSelectListItem<DocumentoComercialDTO>(docComerciallist,
                    x => x.DocumentoComercialId.ToString(),
                    x => x.Nombre,
                    SelectListFirstElementType.SELECCIONE);


            var resultAlmacenProducto = _almacenService.SearchFor(parametros).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem<AlmacenDTO>(resultAlmacenProducto,
                x => x.AlmacenId.ToString(),
                x => x.Nombre,
                SelectListFirstElementType.SELECCIONE);

            // Reuses the almacen list from above but shows Direccion as the text, giving a second
            // dropdown keyed by the same AlmacenId values.
            ViewBag.almacenDirecList = WebHelper.ToSelectListItem<AlmacenDTO>(resultAlmacenProducto,
                x => x.AlmacenId.ToString(),
                x => x.Direccion,
                SelectListFirstElementType.SELECCIONE);

            var resultMonedaList = _monedaService.SearchFor(parametros).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem<MonedaDTO>(resultMonedaList,
                x => x.MonedaId.ToString(),
                x => x.Nombre,
                SelectListFirstElementType.SELECCIONE);

            var resultImpuestoList = _impuestoService.SearchFor(parametros).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem<ImpuestoDTO>(resultImpuestoList,
                x => x.ImpuestoId.ToString(),
                x => x.Nombre,
                SelectListFirstElementType.SELECCIONE);

            var resultEstadoOperacionList = _estadoOperacionService.SearchFor(parametros).Cast<EstadoOperacionDTO>().ToList();
            // The values are trimmed Codigo strings, not ids. They match the trimmed
            // EstadoOperacion column ListarBandeja returns, and the tray posts one of these codes
            // as estadoOperacionId.
            ViewBag.EstadoOperacionList = WebHelper.ToSelectListItem<EstadoOperacionDTO>(resultEstadoOperacionList,
                x => x.Codigo.Trim(),
                x => x.Nombre,
                SelectListFirstElementType.SELECCIONE);


            // Series are looked up with the user's almacen and codigo "203", the same code
            // CargarPedidoDTO uses to resolve DocumentoComercialId, so both lookups share that
            // code.
            parametros = new Dictionary<string, object>();
            parametros.Add("almacenId", GetAlmacenId());
            parametros.Add("codigo", "203");
            var resultserie = serieService.ListarSerie(parametros);
            // With NONE the list gets no leading placeholder, so the dropdown holds only the
            // returned series.
            ViewBag.SerieList = WebHelper.ToSelectListItem<SerieDTO>(resultserie,
            x => x.SerieId.ToString(),
            x => x.NumeroSerie,
            SelectListFirstElementType.NONE, string.Empty, true);
        }

        /// <summary>
        /// Save endpoint for the form's JsonHeader payload. The header DTO is built first and the
        /// line list is attached to it, so one service call receives both. EditAction "1" inserts
        /// and "2" updates; any other value saves nothing and returns no message. Any exception,
        /// such as a missing JSON key or an unparsable number, becomes success false with the
        /// exception's message. ValidateInput(false) lets markup through in posted fields, and the
        /// request must carry the antiforgery token.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage responseresult = new JsonResultMessage();
            OrdenCompraDTO ordenCompraDTO = new OrdenCompraDTO();
            try
            {
                ordenCompraDTO = CargarPedidoDTO(collection);
                // Lines come from the separate Row JSON, independent of the Form totals copied by
                // CargarPedidoDTO.
                ordenCompraDTO.OrdenCompraBienServicioList = ListPedidoItem(collection);

                switch (collection.EditAction)
                {
                    case "1":
                        await ordenCompraService.InsertarOrdenCompra(ordenCompraDTO);
                        responseresult.message = "Grabado satisfactoriamente.";
                        break;
                    case "2":
                        await ordenCompraService.ActualizarOrdenCompra(ordenCompraDTO);
                        responseresult.message = "Actualizado satisfactoriamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                responseresult.success = false;
                responseresult.message = ex.Message;
            }
            return Json(responseresult);
        }

        /// <summary>
        /// Reads payment-term values from collection.Detail. Every field must be present and
        /// convertible: a missing key throws KeyNotFoundException, and an empty NumeroDias makes
        /// Convert.ToDecimal throw FormatException.
        /// </summary>
        private FormaCancelacionDTO FormaPagoDTO(JsonHeader collection)
        {
            Dictionary<string, string> fields = WebHelper.JsonToDictionary(collection.Detail);
            FormaCancelacionDTO formaCancelacion = new FormaCancelacionDTO()
            {
                FormaVentaId = Convert.ToInt32(fields["FormaVentaId"]),
                FechaVencimiento = Convert.ToDateTime(fields["FechaVencimiento"]),
                NumeroDias = Convert.ToDecimal(fields["NumeroDias"]),
                ValorTotal = Convert.ToDecimal(fields["ValorTotal"]),
                MontoPago = Convert.ToDecimal(fields["MontoPago"]),
                MontoVuelto = Convert.ToDecimal(fields["MontoVuelto"])
            };
            return formaCancelacion;
        }
        /// <summary>
        /// Maps the Header and Form JSON onto a new OrdenCompraDTO. Header carries identity and
        /// user choices, while Form carries the totals the client computed. Every key read with the
        /// indexer must exist, otherwise KeyNotFoundException reaches the catch in Create.
        /// </summary>
        private OrdenCompraDTO CargarPedidoDTO(JsonHeader collection)
        {
            OrdenCompraDTO ordenCompraDTO = new OrdenCompraDTO();
            Dictionary<string, string> header = WebHelper.JsonToDictionary(collection.Header);
            Dictionary<string, string> form = WebHelper.JsonToDictionary(collection.Form);

            // OrdenCompraId is read only in edit mode; for an insert it keeps the type's default
            // value.
            if (collection.EditAction == "2")
            {
                ordenCompraDTO.OrdenCompraId = Convert.ToInt32(header["OrdenCompraId"]);
            }
            ordenCompraDTO.Codigo = header["Codigo"].ToString();
            // Every order saved here is stamped with "C", the operation type ListarBandeja filters
            // on.
            ordenCompraDTO.TipoOperacion = "C";
            ordenCompraDTO.SerieId = Convert.ToInt32(header["SerieId"]);
            ordenCompraDTO.AlmacenId = Convert.ToInt32(header["AlmacenId"]);
            // DocumentoComercialId is never taken from the client; it is looked up by code "203",
            // the code also used for the series list.
            ordenCompraDTO.DocumentoComercialId = documentoComercialService
                                                            .GetDocumentoComercial("203")
                                                            .DocumentoComercialId;

            // LugarEntregaId is optional: an empty value leaves it unset instead of failing in
            // Convert.ToInt32. The key itself must still exist, and every other numeric header
            // field must be present and numeric.
            if (!string.IsNullOrEmpty(header["LugarEntregaId"]))
            {
                ordenCompraDTO.LugarEntregaId = Convert.ToInt32(header["LugarEntregaId"]);
            }
            ordenCompraDTO.NumeroCotizacion = header["NumeroCotizacion"].ToString();
            ordenCompraDTO.AlmacenId = Convert.ToInt32(header["AlmacenId"]);
            // Convert.ToDateTime parses the posted dates with the server's current culture, so the
            // client's date format must match it.
            ordenCompraDTO.FechaEmision = Convert.ToDateTime(header["FechaEmision"]);
            ordenCompraDTO.FechaEntrega = Convert.ToDateTime(header["FechaEntrega"]);
            ordenCompraDTO.FormaPagoId = Convert.ToInt32(header["FormaPagoId"]);
            ordenCompraDTO.ClienteId = Convert.ToInt32(header["ClienteId"]);
            ordenCompraDTO.MonedaId = Convert.ToInt32(header["MonedaId"]);
            ordenCompraDTO.ImpuestoId = Convert.ToInt32(header["ImpuestoId"]);
            ordenCompraDTO.Observacion = header["Observacion"].ToString().Trim();
            // Every save, whether insert or update, sets the state to the PENDIENTE one and Estado
            // to ACTIVO, whatever the order had before.
            ordenCompraDTO.EstadoOperacionId = EstadoOperacion(EstadoOperacionConstant.PENDIENTE);
            ordenCompraDTO.Estado = EstadoConstante.ACTIVO;
            // Period, personal and sucursal come from the signed-in user, never from posted
            // fields.
            ordenCompraDTO.PeriodoEmpresaId = GetPeriodoEmpresaId();
            ordenCompraDTO.PersonalId = GetPersonalUsuarioId();
            ordenCompraDTO.SucursalId = GetSucursalId();

            // Only the presence of the AfectoAlmacen key matters and its value is ignored. When
            // the key is absent, AfectaStock keeps its default of false.
            if (header.ContainsKey("AfectoAlmacen"))
            {
                ordenCompraDTO.AfectaStock = true;
            }

            // Reference fields are reset on every save; ConceptoMovimientoId is cleared to null
            // and both reference numbers to empty strings.
            ordenCompraDTO.ConceptoMovimientoId = null;
            ordenCompraDTO.NumeroDocReferencia = string.Empty; ;
            ordenCompraDTO.NumeroOrdenCompra = string.Empty;

            // Totals are copied as posted, not recalculated from the lines. A Form with SubTotal
            // 100 and TotalImpuesto 18 stores whatever MontoTotal was sent, even if it is not 118.
            ordenCompraDTO.SubTotal = Convert.ToDecimal(form["SubTotal"]);
            ordenCompraDTO.TotalExonerado = Convert.ToDecimal(form["TotalExonerado"]);
            ordenCompraDTO.TotalInafecto = Convert.ToDecimal(form["TotalInafecto"]);
            ordenCompraDTO.Descuento = Convert.ToDecimal(form["Descuento"]);
            ordenCompraDTO.TotalImpuesto = Convert.ToDecimal(form["TotalImpuesto"]);
            ordenCompraDTO.MontoTotal = Convert.ToDecimal(form["MontoTotal"]);
            // TipoCambio comes from the header, not from the form totals.
            ordenCompraDTO.TipoCambio = Convert.ToDecimal(header["TipoCambio"]);

            // AuditDTO runs on the fully filled DTO, and ListPedidoItem calls it on each line as
            // well.
            AuditDTO(ordenCompraDTO);
            return ordenCompraDTO;
        }

        /// <summary>
        /// Resolves an estado code to its id. If the service returns null, reading
        /// EstadoOperacionId throws NullReferenceException.
        /// </summary>
        private int EstadoOperacion(string codigo)
        {
            EstadoOperacionDTO estadoOperacionDTO = _estadoOperacionService.EstadoOperacion(codigo);
            return estadoOperacionDTO.EstadoOperacionId;
        }

        /// <summary>
        /// Turns the Row JSON array into one line DTO per element, in posted order, and an empty
        /// array yields an empty list. Each row must hold every listed key with a convertible
        /// value, so one row with an empty Cantidad fails the whole save. OrdenCompraBienId and
        /// OrdenCompraId are taken from the row, so edited lines keep the ids ListarItem sent out.
        /// </summary>
        private List<OrdenCompraBienServicioDTO> ListPedidoItem(JsonHeader collection)
        {
            List<OrdenCompraBienServicioDTO> listaPedido = new List<OrdenCompraBienServicioDTO>();
            Dictionary<string, string>[] rowsdetail = WebHelper.JsonToArrayDictionary(collection.Row);
            foreach (var item in rowsdetail)
            {
                OrdenCompraBienServicioDTO ordenDTO = new OrdenCompraBienServicioDTO
                {
                    OrdenCompraBienId = Convert.ToInt32(item["OrdenCompraBienId"]),
                    OrdenCompraId = Convert.ToInt32(item["OrdenCompraId"]),
                    BienServicioId = Convert.ToInt32(item["BienServicioId"]),
                    Descripcion = Convert.ToString(item["Descripcion"]),
                    UnidadMedidaId = Convert.ToInt32(item["UnidadMedidaId"]),
                    MarcaId = Convert.ToInt32(item["MarcaId"]),
                    TipoImpuestoId = Convert.ToInt32(item["TipoImpuestoId"]),
                    Cantidad = Convert.ToDecimal(item["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(item["ValorUnitario"]),
                    PorcentajeDescuento = Convert.ToDecimal(item["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(item["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(item["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(item["ImporteTotal"]),
                    Estado = EstadoConstante.ACTIVO
                };
                // Each line is set ACTIVO and audited individually before being added.
                AuditDTO(ordenDTO);
                listaPedido.Add(ordenDTO);
            }
            return listaPedido;
        }


        /// <summary>
        /// Returns a bare array of unidadmedidaId/unidadmedidaNombre objects, not wrapped in
        /// JsonResultMessage the way ListarMarca is. The empty dictionary sends no filters.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage response = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                var result = unidadMedidaService.ListarUnidadMedida(parametros);
                var responseResult = result.AsEnumerable()
                                          .Select(f => new
                                          {
                                              unidadmedidaId = f.UnidadMedidaId,
                                              unidadmedidaNombre = f.Nombre
                                          });
                return Json(responseResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Prepares the payment-term popup. The model starts with FechaVencimiento set to now, and
        /// ViewBag.FormaPagoList is built from every FormaVenta returned by an empty-filter
        /// SearchFor.
        /// </summary>
        [HttpGet]
        public ActionResult FormaPagoEdit()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            FormaCancelacionDTO formaCancelacionDTO = new FormaCancelacionDTO()
            {
                FechaVencimiento = DateTime.Now
            };
            var formaVenta = _formaVentaService.SearchFor(parametros);
            ViewBag.FormaPagoList = WebHelper.ToSelectListItem<FormaVentaDTO>(formaVenta,
                    x => x.FormaVentaId.ToString(),
                    x => x.Nombre,
                    SelectListFirstElementType.SELECCIONE);

            return PartialView(formaCancelacionDTO);
        }

        /// <summary>
        /// Loads a quotation's lines and returns them with a header taken from the first line's
        /// CotizacionRequerimientoDTO. First throws InvalidOperationException when the quotation
        /// has no lines, and the catch rethrows it.
        /// </summary>
        [HttpPost]
        public ActionResult GetCotizacion(string cotizacionRequerimientoId)
        {
            JsonResultMessage responseresult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                parametros.Add("cotizacionRequerimientoId", cotizacionRequerimientoId);
                var cotizacionList = cotizacionRequerimientoBienService.SearchFor(parametros).Cast<CotizacionRequerimientoBienDTO>().ToList();
                var cotizacionheader = cotizacionList.First().CotizacionRequerimientoDTO;
                // FechaAprobacion is filled from FechaEntrega; a null FechaEntrega reaches
                // Convert.ToDateTime as a null object, becomes DateTime.MinValue and is formatted
                // as that minimum date. Each line's UnidadMedidaId is the good's own unit from
                // BienServicioDTO, not one stored on the quotation line.
                var result = new
                {
                    header = new
                    {
                        ClienteId = cotizacionheader.ClienteId,
                        ClienteDenominacion = cotizacionheader.ClienteDTO.RazonSocial,
                        ClienteNombreVia = cotizacionheader.ClienteDTO.NombreVia,
                        ClienteRuc = cotizacionheader.ClienteDTO.NumeroDocumento,
                        FechaAprobacion = Convert.ToDateTime(cotizacionheader.FechaEntrega).ToString("dd/M/yyyy"),
                        FormaPagoId = cotizacionheader.FormaPagoId,
                        MonedaId = cotizacionheader.MonedaId,
                        ImpuestoId = cotizacionheader.ImpuestoId,
                        AlmacenId = cotizacionheader.AlmacenId
                    },
                    response = cotizacionList.AsEnumerable().Select(f => new
                    {
                        cotizacionRequerimientoId = f.CotizacionRequerimientoId,
                        Codigo = f.BienServicioDTO.Codigo,
                        CodigoComercial = f.BienServicioDTO.CodigoComercial,
                        BienServicioId = f.BienServicioId,
                        Descripcion = f.BienServicioDTO.Descripcion,
                        UnidadMedidaId = f.BienServicioDTO.UnidadMedidaId,
                        PesoNeto = f.PesoNeto,
                        PesoBruto = f.PesoBruto,
                        Cantidad = f.Cantidad,
                        ValorUnitario = f.ValorUnitario,
                        ImporteTotal = f.ImporteTotal,
                    })
                };
                responseresult.data = result;
                return Json(responseresult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the quotation-picker partial with no model and no ViewBag data.
        /// </summary>
        [HttpGet]
        public ActionResult CotizacionEdit()
        {
            return PartialView();
        }


        [HttpPost]
        public JsonResult Delete(int id)
        {
            return Json(string.Empty);
        }

        /// <summary>
        /// Builds the purchase-order PDF: loads report data by id, renders it with ReportSharp's A4
        /// layout and streams the bytes back as application/pdf. With the default empty id,
        /// Convert.ToInt32 throws FormatException. That and any other error is logged through NLog
        /// before being rethrown.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string ordenCompraId = "")
        {
            logger.Trace("Inicio:: Reporte" + ordenCompraId);
            try
            {
                byte[] bytes = null;
                Stream stream = null;
                var entidad = ordenCompraService.ReporteOrdenCompra(Convert.ToInt32(ordenCompraId));
                ReportSharp reportSharp = new ReportSharp();
                string tamanioPapel = "A4";
                bytes = reportSharp.ReportOrdenCompraA4(entidad);
                // The MemoryStream wraps the rendered byte array, and FileStreamResult writes it
                // to the response.
                stream = new MemoryStream(bytes);
                return new FileStreamResult(stream, "application/pdf");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
    }

}
