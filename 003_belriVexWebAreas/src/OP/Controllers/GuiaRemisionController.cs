/*
 * Serves the OP area's remission-guide screens: partial views for the tray, the edit form and the
 * pickers, plus POST endpoints that return JSON for grids, pickers and cascading location lists.
 * The GET Create fills ViewBag with every drop-down and location cascade, then loads either
 * defaults (editAction "1") or a stored guide (editAction "2"). The POST Create parses the posted
 * JsonHeader into a GuiaRemisionDTO with its item list and inserts or updates it according to the
 * same EditAction value. Other actions prefill the form from orders or purchase orders, render the
 * PDF and send a stored guide through the sending service. Work is delegated to injected services,
 * and the user's warehouse, period, branch and staff ids come from AppController helpers.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using NLog;
using belriVex.Services.ITextReport;
using System.IO;
using belriVex.Services.RestClient;
using belriVex.Service;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Guiaremision
    /// </summary>
    public class GuiaRemisionController : AppController
    {
        /// <summary>
        /// One logger per class, shared by all controller instances; every action that logs writes
        /// through it.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read from app settings once, when the type is initialized, and shared by every instance
        /// afterwards.
        /// </summary>
        private static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        /// <summary>
        /// Each service field is assigned only in the constructor and never reassigned, so an
        /// action always uses the instances injected for this controller.
        /// </summary>
        private readonly IGuiaRemisionService guiaRemisionService;
        private readonly IGuiaRemisionBienService guiaRemisionBienService;
        private readonly IClienteService _clienteService;
        private readonly IDocumentoComercialService _docComercialService;
        private readonly IAlmacenService _almacenService;
        private readonly IConceptoTrasladoService conceptoTrasladoService;
        private readonly IConductorService conductorService;
        private readonly IVehiculoService vehiculoService;
        private readonly IEmpresaService empresaService;
        private readonly IOrdenCompraService ordenCompraService;
        private readonly IOrdenCompraBienServicioService ordenCompraBienServicioService;
        private readonly IUnidadMedidaService unidadMedidaService;
        private readonly IBienAlmacenService bienAlmacenService;
        private readonly IMarcaService marcaService;
        /// <summary>
        /// Written with its full namespace, as are modalidadTrasladoService and
        /// envioDocumentoService, so the compiler binds to that exact interface among the imported
        /// namespaces.
        /// </summary>
        private readonly belriVex.Services.Contratos.ISerieService serieService;
        private readonly IOrdenService ordenService;
        private readonly IOrdenItemService ordenItemService;
        private readonly IPaisService paisService;
        private readonly IDepartamentoService departamentoService;
        private readonly IProvinciaService provinciaService;
        private readonly IDistritoService distritoService;
        private readonly belriVex.Services.Contratos.IModalidadTrasladoService modalidadTrasladoService;
        private readonly IBienPrecioService bienPrecioService;
        private readonly IImpuestoService impuestoService;
        private readonly belriVex.Services.Interfaces.IEnvioDocumentoService envioDocumentoService;

        /// <summary>
        /// usuarioService is handed to the AppController base; the services that are kept are
        /// copied one by one into the readonly fields.
        /// </summary>
        public GuiaRemisionController(IGuiaRemisionService guiaRemisionService,
            IOrdenItemService pedidoItemService, IBienServicioService productoService, IClienteService clienteService,
            IDocumentoComercialService docComercialService, IUsuarioService usuarioService, IVehiculoService vehiculoService, IOrdenCompraService ordenCompraService, IOrdenCompraBienServicioService ordenCompraBienServicioService,
            IEmpresaService empresaService, IGuiaRemisionBienService guiaRemisionBienService, IConceptoTrasladoService conceptoTrasladoService, IConductorService conductorService,
            IUnidadMedidaService unidadMedidaService, IBienAlmacenService bienAlmacenService, IAlmacenService almacenService, IOrdenService ordenService,
            IOrdenItemService ordenItemService, IBienPrecioService bienPrecioService, belriVex.Services.Contratos.IModalidadTrasladoService modalidadTrasladoService,
            IMarcaService marcaService, IImpuestoService impuestoService, belriVex.Services.Contratos.ISerieService serieService, IPaisService paisService, belriVex.Services.Interfaces.IEnvioDocumentoService envioDocumentoService,
            IDepartamentoService departamentoService, IProvinciaService provinciaService, IDistritoService distritoService) : base(usuarioService)
        {
            this.guiaRemisionService = guiaRemisionService;
            this.guiaRemisionBienService = guiaRemisionBienService;
            this._clienteService = clienteService;
            this._docComercialService = docComercialService;
            this._almacenService = almacenService;
            this.impuestoService = impuestoService;
            this.bienPrecioService = bienPrecioService;
            this.ordenCompraBienServicioService = ordenCompraBienServicioService;
            this.conceptoTrasladoService = conceptoTrasladoService;
            this.conductorService = conductorService;
            this.vehiculoService = vehiculoService;
            this.empresaService = empresaService;
            this.ordenCompraService = ordenCompraService;
            this.unidadMedidaService = unidadMedidaService;
            this.bienAlmacenService = bienAlmacenService;
            this.marcaService = marcaService;
            this.serieService = serieService;
            this.ordenService = ordenService;
            this.ordenItemService = ordenItemService;
            this.paisService = paisService;
            this.departamentoService = departamentoService;
            this.provinciaService = provinciaService;
            this.distritoService = distritoService;
            this.modalidadTrasladoService = modalidadTrasladoService;
            this.envioDocumentoService = envioDocumentoService;
        }

        /// <summary>
        /// Renders the tray partial with no model and no ViewBag data; the tray's rows come from
        /// separate POST actions.
        /// </summary>
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string docComercialId)
        {
            // Each filter is added only when non-empty, so the service sees a missing key rather
            // than an empty string for any box the user left blank.
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    parametros.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    parametros.Add("fechaPedido", fechaPedido);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    parametros.Add("razonSocial", razonSocial);
                }
                if (!string.IsNullOrEmpty(docComercialId))
                {
                    parametros.Add("docComercialId", docComercialId);
                }

                // Results are always scoped to the user's warehouse and company period, whatever
                // filters the client sent, so a user never lists guides outside that scope through
                // this action.
                parametros.Add("almacenId", UsuarioAlmacenId());
                parametros.Add("periodoEmpresaId", GetPeriodoEmpresaId());
                var list = guiaRemisionService.ListarGuiaRemision(parametros);

                // The counter is incremented inside the projection; ToList runs the projection
                // once, so rows get ids 1..n in list order, e.g. three guides give ids 1, 2 and 3.
                int rowNumber = 1;

                // page and total are fixed at 1 and records is the full count, so every matching
                // guide is returned in one page and no paging happens on the server.
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = list.Count(),
                    rows = (from f in list.AsEnumerable()
                            select new
                            {
                                // The grid id is only the row position; the real key travels in
                                // the cell as GuiaRemisionId.
                                id = rowNumber++,
                                cell = new
                                {
                                    f.GuiaRemisionId,
                                    f.Codigo,
                                    f.EstadoTexto,
                                    f.EstadoLetra,
                                    f.OrdenCompra,
                                    f.ConceptoTrasladoDTO.Descripcion,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                    FechaEntrega = f.FechaEntrega.ToString("dd/MM/yyyy"),
                                    f.ClienteDTO.NumeroDocumento,
                                    f.ClienteDTO.RazonSocial,
                                    EmpresaRazonSocial = f.EmpresaDTO.RazonSocial
                                }
                            }).ToList()
                };

                // Every guide must carry ConceptoTrasladoDTO, ClienteDTO and EmpresaDTO; if one is
                // null the projection throws and the rethrow below surfaces it as a server error.
                return Json(result);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Lists orders for the picker, filtered by a fixed document code and the user's warehouse
        /// only; no client filters are accepted.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDocumento()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            try
            {
                parametros.Add("documento", "01");
                parametros.Add("almacenId", UsuarioAlmacenId());
                // ToList materializes the orders once, so Count and the projection below do not
                // query the service again.
                var list = ordenService.ListarPedido(parametros).ToList();

                int rowNumber = 1;

                var result = new
                {
                    page = 1,
                    total = 1,
                    records = list.Count(),
                    rows = (from f in list.AsEnumerable()
                            select new
                            {
                                // Optional DTOs become empty strings when null, but MonedaDTO is
                                // read directly, so every order must have one; FechaEntrega is
                                // nullable and shows empty when unset, while FechaEmision keeps
                                // the time of day.
                                id = rowNumber++,
                                cell = new
                                {
                                    f.OrdenId,
                                    f.RequestId,
                                    f.Codigo,
                                    DocumentoComercialDTO = f.DocumentoComercialDTO == null ? string.Empty : f.DocumentoComercialDTO.Nombre,
                                    TipoOperacionDTO = f.TipoOperacionDTO == null ? string.Empty : f.TipoOperacionDTO.Nombre,
                                    FormaPagoDTO = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy HH:mm:ss"),
                                    FechaEntrega = f.FechaEntrega.HasValue ? Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy") : string.Empty,
                                    ClienteDTO = f.ClienteDTO == null ? string.Empty : f.ClienteDTO.NumeroDocumento,
                                    RazonSocial = f.ClienteDTO == null ? string.Empty : f.ClienteDTO.NumeroDocumento + " " + f.ClienteDTO.RazonSocial,
                                    MonedaDTO = f.MonedaDTO.Simbolo,
                                    TotalImpuesto = f.TotalImpuesto,
                                    Cantidad = f.Cantidad,
                                    TotalOrden = f.TotalPedido,
                                }
                            }).ToList()
                };

                return Json(result);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Lists a guide's lines for display; with an empty id no filter key is passed and the
        /// service alone decides what comes back.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string guiaRemisionId)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(guiaRemisionId))
                {
                    parametros.Add("guiaRemisionId", guiaRemisionId);
                }
                var list = guiaRemisionBienService.ListarGuiaRemision(parametros);

                int rowNumber = 1;

                var result = new
                {
                    page = 1,
                    total = 1,
                    records = list.Count(),
                    rows = (from f in list.AsEnumerable()
                            select new
                            {
                                // Display columns only: product codes and description, unit
                                // abbreviation (property name as it stands), quantity, unit value
                                // and line total.
                                id = rowNumber++,
                                cell = new
                                {
                                    f.GuiaRemisionBienId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    f.BienServicioDTO.Descripcion,
                                    f.UnidadMedidaDTO.Abreaviatura,
                                    f.Cantidad,
                                    f.ValorUnitario,
                                    f.ImporteTotal
                                }
                            }).ToList()
                };

                return Json(result);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Runs the same query as ListarDetalle but returns the unit and brand ids and the discount
        /// fields, the values an edit grid needs to rebuild a line.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string guiaRemisionId)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(guiaRemisionId))
                {
                    parametros.Add("guiaRemisionId", guiaRemisionId);
                }
                var list = guiaRemisionBienService.ListarGuiaRemision(parametros);

                int rowNumber = 1;

                var result = new
                {
                    page = 1,
                    total = 1,
                    records = list.Count(),
                    rows = (from f in list.AsEnumerable()
                            select new
                            {
                                id = rowNumber++,
                                cell = new
                                {
                                    f.GuiaRemisionBienId,
                                    f.BienServicioDTO.Codigo,
                                    f.BienServicioDTO.CodigoComercial,
                                    f.BienServicioDTO.Descripcion,
                                    f.UnidadMedidaId,
                                    f.MarcaId,
                                    f.PorcentajeDescuento,
                                    f.ImporteDescuento,
                                    f.ValorDescuento,
                                    f.Cantidad,
                                    f.ValorUnitario,
                                    f.ImporteTotal
                                }
                            }).ToList()
                };

                return Json(result);
            }
            catch (Exception e)
            {
                // The error is logged here before it propagates, unlike the list actions above
                // that rethrow without logging.
                logger.Error(e);
                throw e;
            }

        }

        /// <summary>
        /// Searches warehouse stock by optional code, commercial code, brand and description; only
        /// non-empty filters are sent.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarProducto(string codigo, string codigoComercial, string marca, string descripcion)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    parametros.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    parametros.Add("codigoComercial", codigoComercial);
                }
                if (!string.IsNullOrEmpty(marca))
                {
                    parametros.Add("marca", marca);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    parametros.Add("descripcion", descripcion);
                }
                // The warehouse comes from GetAlmacenId, not the UsuarioAlmacenId used by
                // ListarBandeja; both are AppController helpers and may return different values.
                parametros.Add("almacenId", GetAlmacenId());

                var list = await this.bienAlmacenService.ListarProductos(parametros);

                int rowNumber = 1;

                var result = new
                {
                    page = 1,
                    total = 1,
                    records = list.Count(),
                    rows = (from f in list.AsEnumerable()
                            select new
                            {
                                // StockSistema is renamed StockActual in the row, so the client
                                // reads the system stock under that name.
                                id = rowNumber++,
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
                                    StockActual = f.StockSistema
                                }
                            }).ToList()
                };

                return Json(result);
            }
            catch (Exception)
            {
                throw;
            }

        }

        public ActionResult OrdenCompraEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// The parameter dictionary stays empty, so the service receives no filter and every
        /// purchase order it returns is listed.
        /// </summary>
        [HttpPost]
        public JsonResult ListarOrdenCompra()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            try
            {
                var list = ordenCompraService.ListarOrdenCompra(parametros);

                int rowNumber = 1;

                var result = new
                {
                    page = 1,
                    total = 1,
                    records = list.Count(),
                    rows = (from f in list.AsEnumerable()
                            select new
                            {
                                // The date format has no leading zero on the month: day 5 of month
                                // 3 renders as 05/3 followed by the year, unlike the dd/MM/yyyy
                                // used elsewhere.
                                id = rowNumber++,
                                cell = new
                                {
                                    f.OrdenCompraId,
                                    f.Codigo,
                                    fechaEmision = f.FechaEmision.ToString("dd/M/yyyy"),
                                    f.EstadoOperacionDTO.Nombre
                                }
                            }).ToList()
                };

                return Json(result);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Prefills the guide form from a purchase order: the header comes from the first line's
        /// OrdenCompraDTO and the items from every line.
        /// </summary>
        [HttpPost]
        public ActionResult GetOrdenCompra(string ordenCompraId)
        {
            var jsonResult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                parametros.Add("ordenCompraId", ordenCompraId);

                var ordenCompraBienServicioModel = ordenCompraBienServicioService.ListarOrdenCompra(parametros);

                // First throws InvalidOperationException when the purchase order has no lines; the
                // catch logs it and rethrows, so the client gets a server error.
                var ordenModel = ordenCompraBienServicioModel.First().OrdenCompraDTO;

                // The item query is deferred and only enumerated when Json serializes the result,
                // after this method has built the response.
                var list = from f in ordenCompraBienServicioModel.AsEnumerable()
                           select new
                           {
                               f.OrdenCompraBienId,
                               f.BienServicioId,
                               f.BienServicioDTO.Codigo,
                               f.UnidadMedidaId,
                               f.TipoImpuestoId,
                               TipoImpuestoCodigo = f.TipoImpuestoDTO.Codigo.TrimEnd(),
                               f.MarcaId,
                               f.BienServicioDTO.Descripcion,
                               f.Cantidad,
                               f.PesoNeto,
                               f.PesoBruto,
                               f.ValorUnitario,
                               f.ValorDescuento,
                               f.PorcentajeDescuento,
                               f.ImporteTotal
                           };

                // Response shape is data.data for the header fields and data.list for the items;
                // if FechaEntrega is a nullable without a value, Convert.ToDateTime gives
                // DateTime.MinValue, which prints as day 01, month 01, year 0001.
                var result = new
                {
                    data = new
                    {
                        ordenModel.ClienteId,
                        ordenModel.ClienteDTO.RazonSocial,
                        direccion = ordenModel.ClienteDTO.NombreVia,
                        ruc = ordenModel.ClienteDTO.NumeroDocumento,
                        ordenModel.ClienteDTO.Telefono,
                        ordenModel.ClienteDTO.CorreoUno,
                        FechaEntrega = Convert.ToDateTime(ordenModel.FechaEntrega).ToString("dd/MM/yyyy"),
                        ordenModel.FormaPagoId,
                        ordenModel.MonedaId,
                        ordenModel.ImpuestoId,
                        ordenModel.AlmacenId
                    },
                    list
                };

                jsonResult.data = result;

                return Json(jsonResult);
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// Prefills the guide form from a sales order, in the same response shape as
        /// GetOrdenCompra, so the client can handle both sources alike.
        /// </summary>
        [HttpPost]
        public ActionResult GetOrden(string ordenId)
        {
            var jsonResult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                parametros.Add("ordenId", ordenId);

                var ordenItemModel = ordenItemService.ListarOrdenItem(parametros);

                var ordenModel = ordenItemModel.First().OrdenDTO;

                // Unlike the purchase-order variant, the tax code is read from the product's own
                // TipoImpuestoDTO, not from the line's tax type, so it reflects the product's
                // configuration; an order with no items again makes First throw.
                var list = from f in ordenItemModel.AsEnumerable()
                           select new
                           {
                               f.OrdenItemId,
                               f.OrdenId,
                               f.BienServicioId,
                               f.BienServicioDTO.Codigo,
                               f.TipoImpuestoId,
                               TipoImpuestoCodigo = f.BienServicioDTO.TipoImpuestoDTO.Codigo.TrimEnd(),
                               f.UnidadMedidaId,
                               f.MarcaId,
                               f.BienServicioDTO.Descripcion,
                               f.Cantidad,
                               f.PesoNeto,
                               f.PesoBruto,
                               f.ValorUnitario,
                               f.ValorDescuento,
                               f.PorcentajeDescuento,
                               f.ImporteTotal
                           };

                var result = new
                {
                    data = new
                    {
                        ordenModel.ClienteId,
                        ordenModel.ClienteDTO.RazonSocial,
                        direccion = ordenModel.ClienteDTO.NombreVia,
                        ruc = ordenModel.ClienteDTO.NumeroDocumento,
                        ordenModel.ClienteDTO.Telefono,
                        ordenModel.ClienteDTO.CorreoUno,
                        FechaEntrega = Convert.ToDateTime(ordenModel.FechaEntrega).ToString("dd/MM/yyyy"),
                        ordenModel.FormaPagoId,
                        ordenModel.MonedaId,
                        ordenModel.ImpuestoId,
                        ordenModel.AlmacenId
                    },
                    list
                };

                jsonResult.data = result;

                return Json(jsonResult);
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// Builds the guide form: editAction "1" gives a new guide with defaults and "2" loads a
        /// stored one; any other value returns an empty model with only the lists filled.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public ActionResult Create(string editAction, string guiaRemisionId)
        {
            GuiaRemisionDTO guiaRemisionModel = new GuiaRemisionDTO();

            try
            {
                // IsNew starts true and the lists are filled with default cascades first; the edit
                // branch later overwrites several of these ViewBag keys.
                ViewBag.IsNew = true;
                PopulateDropList();
                ListarUbigeo();
                ListarUbigeoDest();

                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nueva Guia remision";
                        guiaRemisionModel.FechaEmision = DateTime.Now;
                        guiaRemisionModel.FechaEntrega = DateTime.Now;
                        guiaRemisionModel.EditAction = editAction;
                        // The commercial document is looked up by a fixed code, the same code
                        // PopulateDropList uses for the series list; the lookup must return a
                        // document or the dereference throws.
                        guiaRemisionModel.DocumentoComercialId = this._docComercialService.GetDocumentoComercial("09").DocumentoComercialId;
                        guiaRemisionModel.AlmacenId = GetAlmacenId();
                        // The form uses the string flag AfectaStock ("1" or "0"), while the stored
                        // DTO uses the bool AfectoStock; the two are converted in the edit branch
                        // and in CargarGuiaRemisionDTO.
                        guiaRemisionModel.AfectaStock = "1";
                        guiaRemisionModel.PaisId = 1;
                        guiaRemisionModel.PaisDestId = 1;
                        guiaRemisionModel.ValorImpuesto = ImpuestoNacional();
                        guiaRemisionModel.FlagImpuesto = "N";

                        // These ids are the same fixed values ListarUbigeo and ListarUbigeoDest
                        // use to build their cascades, so the default selections exist in the
                        // lists just built.
                        guiaRemisionModel.DepartamentoId = 15;
                        guiaRemisionModel.ProvinciaId = 128;
                        guiaRemisionModel.DistritoId = 15;
                        guiaRemisionModel.DepartamentoDestId = 15;
                        guiaRemisionModel.ProvinciaDestId = 128;
                        guiaRemisionModel.DistritoDestId = 15;

                        break;
                    case "2":
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Guia remision";

                        // Convert.ToInt32 turns a null id into 0 and throws FormatException on
                        // non-numeric text; either way the service decides what GetGuiaRemision
                        // returns.
                        guiaRemisionModel = this.guiaRemisionService.GetGuiaRemision(Convert.ToInt32(guiaRemisionId));
                        guiaRemisionModel.EditAction = editAction;

                        // Nested client, company, vehicle and driver data are copied into the flat
                        // fields the form binds to; each nested DTO must be loaded or a
                        // NullReferenceException is logged and rethrown.
                        guiaRemisionModel.NumeroRuc = guiaRemisionModel.ClienteDTO.NumeroDocumento;
                        guiaRemisionModel.Direccion = guiaRemisionModel.ClienteDTO.NombreVia;
                        guiaRemisionModel.Telefono = guiaRemisionModel.ClienteDTO.Telefono;

                        guiaRemisionModel.NumeroRucTransporte = guiaRemisionModel.EmpresaDTO.NumeroRuc;
                        guiaRemisionModel.DireccionTransporte = guiaRemisionModel.EmpresaDTO.Direccion;

                        guiaRemisionModel.Constancia = guiaRemisionModel.VehiculoDTO.Constancia;
                        guiaRemisionModel.MarcaVehiculo = guiaRemisionModel.VehiculoDTO.Marca;
                        guiaRemisionModel.LicenciaConducir = guiaRemisionModel.ConductorDTO.NumeroLicencia;

                        // The stored guide keeps only the district, so country, department and
                        // province selections are rebuilt by walking up the district's chain, for
                        // origin and destination alike.
                        guiaRemisionModel.PaisId = guiaRemisionModel.DistritoDTO.ProvinciaDTO.DepartamentoDTO.PaisId;
                        guiaRemisionModel.DepartamentoId = guiaRemisionModel.DistritoDTO.ProvinciaDTO.DepartamentoId;
                        guiaRemisionModel.ProvinciaId = guiaRemisionModel.DistritoDTO.ProvinciaDTO.ProvinciaId;
                        guiaRemisionModel.DistritoId = guiaRemisionModel.DistritoDTO.DistritoId;

                        guiaRemisionModel.PaisDestId = guiaRemisionModel.DistritoDTODest.ProvinciaDTO.DepartamentoDTO.PaisId;
                        guiaRemisionModel.DepartamentoDestId = guiaRemisionModel.DistritoDTODest.ProvinciaDTO.DepartamentoId;
                        guiaRemisionModel.ProvinciaDestId = guiaRemisionModel.DistritoDTODest.ProvinciaDTO.ProvinciaId;
                        guiaRemisionModel.DistritoDestId = guiaRemisionModel.DistritoDTODest.DistritoId;

                        // The client and company drop-downs each hold only the stored entry, so
                        // the form shows them without loading every client or company.
                        ViewBag.ListarCliente = new List<SelectListItem>() { new SelectListItem() { Text = guiaRemisionModel.ClienteDTO.RazonSocial, Value = guiaRemisionModel.ClienteId.ToString() } };
                        ViewBag.ListarEmpresa = new List<SelectListItem>() { new SelectListItem() { Text = guiaRemisionModel.EmpresaDTO.RazonSocial, Value = guiaRemisionModel.EmpresaId.ToString() } };

                        // Converts the stored bool into the form's string flag: true becomes "1"
                        // and false "0".
                        if (guiaRemisionModel.AfectoStock)
                        {
                            guiaRemisionModel.AfectaStock = "1";
                        }
                        else
                        {
                            guiaRemisionModel.AfectaStock = "0";
                        }

                        // Replaces the default location lists from ListarUbigeo and
                        // ListarUbigeoDest with lists filtered by the stored districts' chains, so
                        // each stored selection is present in its list.
                        this.ListarUbigeoOrigin(guiaRemisionModel.DistritoDTO);
                        this.ListarUbigeoDest(guiaRemisionModel.DistritoDTODest);
                        // The tax rate is refreshed to the current national rate, not read from
                        // the stored guide.
                        guiaRemisionModel.ValorImpuesto = ImpuestoNacional();
                        // IsNew ends false only for stored guides whose state letter equals
                        // EnumStatusServicio.A; for example, state "A" leaves it false and any
                        // other letter sets it back to true.
                        if (guiaRemisionModel.EstadoLetra != EnumStatusServicio.A.ToString())
                        {
                            ViewBag.IsNew = true;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw e;
            }
            return PartialView(guiaRemisionModel);
        }

        /// <summary>
        /// Fills ViewBag.ListarCliente with the clients returned by BuscarPorCodigo for the id,
        /// with a leading placeholder entry.
        /// </summary>
        private void ListarCliente(int id)
        {
            IEnumerable<ClienteDTO> list;

            list = _clienteService.BuscarPorCodigo(id);

            ViewBag.ListarCliente = list.ToSelectListItem(x => x.ClienteId.ToString(), x => x.RazonSocial, SelectListFirstElementType.Seleccione, string.Empty);
        }

        /// <summary>
        /// Builds the origin cascade; the dictionary accumulates keys, so the province query
        /// receives paisId and departamentoId and the district query receives all three keys.
        /// </summary>
        private void ListarUbigeo()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var pais = this.paisService.SearchFor(parametros);
            ViewBag.PaisList = pais.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            // Departments are filtered by the first country the service returns; an empty country
            // list makes FirstOrDefault return null and the PaisId read throws.
            parametros.Add("paisId", pais.FirstOrDefault().PaisId);

            var departamento = this.departamentoService.SearchFor(parametros);
            ViewBag.DepartamentoList = departamento.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            // Fixed department and province ids, matching the defaults set on a new guide in
            // Create, so the default provinces and districts are listed.
            parametros.Add("departamentoId", 15);

            var provincia = this.provinciaService.SearchFor(parametros);
            ViewBag.ProvinciaList = provincia.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("provinciaId", 128);

            var distrito = this.distritoService.SearchFor(parametros);
            ViewBag.DistritoList = distrito.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

        }

        /// <summary>
        /// Same cascade as ListarUbigeo but written to the destination ViewBag keys, so origin and
        /// destination lists are independent.
        /// </summary>
        private void ListarUbigeoDest()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var pais = this.paisService.SearchFor(parametros);
            ViewBag.PaisDestList = pais.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("paisId", pais.FirstOrDefault().PaisId);

            var departamento = this.departamentoService.SearchFor(parametros);
            ViewBag.DepartamentoDestList = departamento.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("departamentoId", 15);

            var provincia = this.provinciaService.SearchFor(parametros);
            ViewBag.ProvinciaDestList = provincia.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("provinciaId", 128);

            var distrito = this.distritoService.SearchFor(parametros);
            ViewBag.DistritoDestList = distrito.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
        }

        /// <summary>
        /// Origin cascade for a stored guide; the district must have
        /// ProvinciaDTO.DepartamentoDTO.PaisDTO loaded, a deeper chain than the
        /// DepartamentoDTO.PaisId that Create reads.
        /// </summary>
        private void ListarUbigeoOrigin(DistritoDTO distritoDTO)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var pais = this.paisService.SearchFor(parametros);
            ViewBag.PaisList = pais.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            // The country list stays complete and only the lower levels are filtered by the stored
            // chain, keys accumulating as in ListarUbigeo.
            parametros.Add("paisId", distritoDTO.ProvinciaDTO.DepartamentoDTO.PaisDTO.PaisId);

            var departamento = this.departamentoService.SearchFor(parametros);
            ViewBag.DepartamentoList = departamento.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("departamentoId", distritoDTO.ProvinciaDTO.DepartamentoId);


            var provincia = this.provinciaService.SearchFor(parametros);
            ViewBag.ProvinciaList = provincia.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("provinciaId", distritoDTO.ProvinciaId);

            var distrito = this.distritoService.SearchFor(parametros);
            ViewBag.DistritoList = distrito.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

        }

        /// <summary>
        /// Overload chosen when a district is passed, in edit mode; it fills the destination keys
        /// exactly as ListarUbigeoOrigin fills the origin keys.
        /// </summary>
        private void ListarUbigeoDest(DistritoDTO distritoDTO)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var pais = this.paisService.SearchFor(parametros);
            ViewBag.PaisDestList = pais.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("paisId", distritoDTO.ProvinciaDTO.DepartamentoDTO.PaisDTO.PaisId);

            var departamento = this.departamentoService.SearchFor(parametros);
            ViewBag.DepartamentoDestList = departamento.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("departamentoId", distritoDTO.ProvinciaDTO.DepartamentoId);


            var provincia = this.provinciaService.SearchFor(parametros);
            ViewBag.ProvinciaDestList = provincia.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            parametros.Add("provinciaId", distritoDTO.ProvinciaId);

            var distrito = this.distritoService.SearchFor(parametros);
            ViewBag.DistritoDestList = distrito.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
        }

        /// <summary>
        /// Autocomplete for clients; the raw query goes to ListarProveedor and each match returns
        /// Denominacion rather than RazonSocial as its display name.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                parametros.Add("query", query);

                var list = await this._clienteService.ListarProveedor(parametros);

                var result = from f in list
                             select new
                             {
                                 f.ClienteId,
                                 f.NumeroDocumento,
                                 f.Denominacion,
                                 f.NombreVia,
                                 f.CorreoUno,
                                 f.Telefono
                             };


                jsonResultMessage.data = result;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Transport-company autocomplete; the query text is passed to the service as a plain
        /// string, not in a parameter dictionary.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> ListarEmpresa(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var list = await this.empresaService.ListarEmpresa(query);

                var result = from f in list
                             select new
                             {
                                 f.EmpresaId,
                                 f.RazonSocial,
                                 f.NumeroRuc,
                                 f.Direccion
                             };


                jsonResultMessage.data = result;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Vehicle autocomplete; runs synchronously, unlike the client and company lookups, and
        /// also returns Constancia and Marca so the form can fill those fields.
        /// </summary>
        [HttpPost]
        public JsonResult ListarVehiculo(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();
                parametros.Add("query", query);

                var response = this.vehiculoService.ListarVehiculo(parametros);

                var result = from f in response
                             select new
                             {
                                 f.VehiculoId,
                                 f.NumeroPlaca,
                                 f.Constancia,
                                 f.Marca
                             };


                jsonResultMessage.data = result;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Returns one client by id; FirstOrDefault gives null data when nothing matches, so the
        /// client receives a null payload instead of an error.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                IEnumerable<ClienteDTO> list;

                list = await _clienteService.ListarProveedor(id);

                var result = from f in list
                             select new
                             {
                                 f.ClienteId,
                                 f.NumeroDocumento,
                                 f.RazonSocial,
                                 f.NombreVia,
                                 f.CorreoUno,
                                 f.Telefono
                             };

                jsonResultMessage.data = result.FirstOrDefault();

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Fills every static drop-down of the form; the first dictionary is never given a key, so
        /// each of these lookups runs unfiltered.
        /// </summary>
        private void PopulateDropList()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var almacenList = _almacenService.SearchFor(parametros).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = almacenList.ToSelectListItem(x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

            var docComerciaList = _docComercialService.SearchFor(parametros).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = docComerciaList.ToSelectListItem(x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

            var conceptoTrasladoList = conceptoTrasladoService.SearchFor(parametros).Cast<ConceptoTrasladoDTO>().ToList();
            ViewBag.ConceptoTrasladoList = conceptoTrasladoList.ToSelectListItem(x => x.ConceptoTrasladoId.ToString(), x => x.Descripcion, SelectListFirstElementType.Seleccione, string.Empty);

            var list = conductorService.ListarConductor(parametros);
            ViewBag.ConductorList = list.ToSelectListItem(x => x.ConductorId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

            var listVehiculo = vehiculoService.SearchFor(parametros).Cast<VehiculoDTO>().ToList();
            ViewBag.VehiculoList = listVehiculo.ToSelectListItem(x => x.VehiculoId.ToString(), x => x.NumeroPlaca, SelectListFirstElementType.Seleccione, string.Empty);

            var modalidadTrasList = modalidadTrasladoService.ListarModalidad(parametros);
            ViewBag.modalidadTrasLst = modalidadTrasList.ToSelectListItem(x => x.ModalidadTrasladoId.ToString(), x => x.Descripcion, SelectListFirstElementType.Seleccione, string.Empty);

            var impuestoList = impuestoService.SearchFor(parametros).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = impuestoList.ToSelectListItem(x => x.ImpuestoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

            // A new dictionary carries only the two series filters: the user's warehouse and the
            // fixed code also used in Create.
            parametros = new Dictionary<string, object>();
            parametros.Add("almacenId", GetAlmacenId());
            parametros.Add("codigo", "09");
            var serieList = serieService.ListarSerie(parametros);
            // Built with SelectListFirstElementType.None instead of Seleccione, so no placeholder
            // entry is added before the series, unlike the other lists.
            ViewBag.SerieList = serieList.ToSelectListItem(x => x.SerieId.ToString(), x => x.NumeroSerie, SelectListFirstElementType.None, string.Empty, true); 

        }

        /// <summary>
        /// Saves a guide posted as a JSON header plus JSON rows; request validation is turned off
        /// for this action, while an anti-forgery token is still required.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();

            GuiaRemisionDTO guiaRemisionModel = new GuiaRemisionDTO();
            try
            {
                // Header and rows are parsed before the switch, so malformed input fails before
                // anything is saved; any exception, in parsing or in saving, comes back as success
                // = false with its message.
                guiaRemisionModel = CargarGuiaRemisionDTO(collection);
                guiaRemisionModel.GuiaItemList = ListGuiaItem(collection);

                string action = collection.EditAction;
                // Insert is awaited while update runs synchronously; an EditAction other than "1"
                // or "2" saves nothing and returns no message.
                switch (action)
                {
                    case "1": //Inserta
                        await this.guiaRemisionService.IsertarGuiaRemision(guiaRemisionModel);
                        jsonResult.message = "Grabado exitosamente.";
                        break;
                    case "2": //Actualiza
                        this.guiaRemisionService.ActualizarGuiaRemision(guiaRemisionModel);
                        jsonResult.message = "Actualizado exitosamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);

                jsonResult.success = false;
                jsonResult.message = ex.Message;
            }

            return Json(jsonResult);

        }

        /// <summary>
        /// Maps the header JSON into a GuiaRemisionDTO; every key read with the indexer must exist
        /// or a KeyNotFoundException ends the save, and only AfectaStock is checked with
        /// ContainsKey.
        /// </summary>
        private GuiaRemisionDTO CargarGuiaRemisionDTO(JsonHeader collection)
        {
            GuiaRemisionDTO guiaRemisionModel = new GuiaRemisionDTO();

            Dictionary<string, string> jsondeserialized = WebHelper.JsonToDictionary(collection.Header);

            // GuiaRemisionId is read only when editing, so on insert it stays at its default
            // value.
            if (collection.EditAction == "2")
            {
                guiaRemisionModel.GuiaRemisionId = Convert.ToInt32(jsondeserialized["GuiaRemisionId"]);
            }
            // Convert.ToInt32 gives 0 for a null value but throws FormatException on an empty
            // string, so numeric fields must be sent as digits.
            guiaRemisionModel.SerieId = Convert.ToInt32(jsondeserialized["SerieId"]);
            guiaRemisionModel.DocumentoComercialId = Convert.ToInt32(jsondeserialized["DocumentoComercialId"]);
            // Period, staff and branch come from the user's session helpers, never from the posted
            // header.
            guiaRemisionModel.PeriodoEmpresaId = GetPeriodoEmpresaId();
            // Calling ToString on a null value throws, so Codigo, OrdenCompra and NroDocumento
            // must not be null; fields read with Convert.ToString keep null instead.
            guiaRemisionModel.Codigo = jsondeserialized["Codigo"].ToString();
            guiaRemisionModel.OrdenCompra = jsondeserialized["OrdenCompra"].ToString();
            guiaRemisionModel.NroDocumento = jsondeserialized["NroDocumento"].ToString();
            // Convert.ToDateTime parses with the server's current culture, so the client's date
            // text must follow that culture's order of day and month.
            guiaRemisionModel.FechaEmision = Convert.ToDateTime(jsondeserialized["FechaEmision"]);
            guiaRemisionModel.FechaPartida = Convert.ToDateTime(jsondeserialized["FechaPartida"]);
            guiaRemisionModel.FechaEntrega = Convert.ToDateTime(jsondeserialized["FechaEntrega"]);
            guiaRemisionModel.ClienteId = Convert.ToInt32(jsondeserialized["ClienteId"]);
            guiaRemisionModel.AlmacenId = Convert.ToInt32(jsondeserialized["AlmacenId"]);
            guiaRemisionModel.PersonalId = GetPersonalUsuarioId();
            guiaRemisionModel.SucursalId = GetSucursalId();
            guiaRemisionModel.ConductorId = Convert.ToInt32(jsondeserialized["ConductorId"]);
            guiaRemisionModel.VehiculoId = Convert.ToInt32(jsondeserialized["VehiculoId"]);
            guiaRemisionModel.ConceptoTrasladoId = Convert.ToInt32(jsondeserialized["ConceptoTrasladoId"]);
            guiaRemisionModel.ModalidadTrasladoId = Convert.ToInt32(jsondeserialized["ModalidadTrasladoId"]);
            guiaRemisionModel.Correo = Convert.ToString(jsondeserialized["Correo"]);
            guiaRemisionModel.EmpresaId = Convert.ToInt32(jsondeserialized["EmpresaId"]);
            guiaRemisionModel.DistritoId = Convert.ToInt32(jsondeserialized["DistritoId"]);
            guiaRemisionModel.LugarPartida = Convert.ToString(jsondeserialized["LugarPartida"]);
            guiaRemisionModel.DistritoDestId = Convert.ToInt32(jsondeserialized["DistritoDestId"]);
            guiaRemisionModel.LugarLlegada = Convert.ToString(jsondeserialized["LugarLlegada"]);
            guiaRemisionModel.NumeroPlaca = Convert.ToString(jsondeserialized["NumeroPlaca"]);
            // Convert.ToDecimal also uses the current culture, so the decimal separator sent must
            // match it, e.g. "12.5" versus "12,5".
            guiaRemisionModel.PesoBruto = Convert.ToDecimal(jsondeserialized["PesoBruto"]);
            // Pallet count, transshipment, contact and quantity are fixed values here, whatever
            // the form sends.
            guiaRemisionModel.NumeroPallet = 0;
            guiaRemisionModel.NumeroContenedor = Convert.ToString(jsondeserialized["NumeroContenedor"]);
            guiaRemisionModel.NumeroPuerto = Convert.ToString(jsondeserialized["NumeroPuerto"]);
            guiaRemisionModel.TrasBordo = false;
            guiaRemisionModel.Contacto = string.Empty;
            guiaRemisionModel.Cantidad = 0;
            if (jsondeserialized.ContainsKey("AfectaStock"))
            {
                // "1" means true and any other value false; when the key is absent, AfectoStock
                // keeps the DTO's default.
                guiaRemisionModel.AfectoStock = jsondeserialized["AfectaStock"] == "1" ? true : false;
            }
            // Both order ids are optional, but their keys must still be present; an empty value
            // leaves the id unset.
            if (!string.IsNullOrEmpty(jsondeserialized["OrdenCompraId"]))
            {
                guiaRemisionModel.OrdenCompraId = Convert.ToInt32(jsondeserialized["OrdenCompraId"]);
            }
            if (!string.IsNullOrEmpty(jsondeserialized["OrdenId"]))
            {
                guiaRemisionModel.OrdenId = Convert.ToInt32(jsondeserialized["OrdenId"]);
            }
            guiaRemisionModel.Observacion = Convert.ToString(jsondeserialized["Observacion"]);

            // AuditDTO from AppController is called only after every field has been set.
            AuditDTO(guiaRemisionModel);

            return guiaRemisionModel;
        }

        /// <summary>
        /// Turns the rows JSON into item DTOs; every row must carry all eight keys, and an empty
        /// array gives an empty list.
        /// </summary>
        private List<GuiaRemisionBienDTO> ListGuiaItem(JsonHeader collection)
        {

            List<GuiaRemisionBienDTO> list = new List<GuiaRemisionBienDTO>();
            Dictionary<string, string>[] rowPairs = WebHelper.JsonToArrayDictionary(collection.Row);

            foreach (Dictionary<string, string> row in rowPairs)
            {
                // Amounts are copied as sent; no quantity, discount or total is computed here, so
                // the saved lines carry the client's figures.
                GuiaRemisionBienDTO guiaRemisionBien = new GuiaRemisionBienDTO
                {
                    GuiaRemisionBienId = Convert.ToInt32(row["GuiaRemisionBienId"]),
                    BienServicioId = Convert.ToInt32(row["BienServicioId"]),
                    UnidadMedidaId = Convert.ToInt32(row["UnidadMedidaId"]),
                    Cantidad = Convert.ToDecimal(row["Cantidad"]),
                    PorcentajeDescuento = Convert.ToDecimal(row["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(row["ValorDescuento"]),
                    ValorUnitario = Convert.ToDecimal(row["ValorUnitario"]),
                    ImporteTotal = Convert.ToDecimal(row["ImporteTotal"])
                };

                list.Add(guiaRemisionBien);
            }

            return list;
        }

        [HttpGet]
        public ActionResult FacturasEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Returns all brands as value/text pairs wrapped in the standard message object.
        /// </summary>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                Dictionary<string, object> parametros = new Dictionary<string, object>();

                var result = marcaService.ListarMarca(parametros);
                var marcas = result.AsEnumerable().Select(x => new SelectListItem
                {
                    Value = x.MarcaId.ToString(),
                    Text = x.Nombre
                });

                jsonResultMessage.data = marcas;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Brand drop-down for the product editor, passing false as the final flag where the series
        /// list in PopulateDropList passes true.
        /// </summary>
        [HttpGet]
        public ActionResult ProductoEdit()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var list = marcaService.SearchFor(parametros).Cast<MarcaDTO>().ToList();
            ViewBag.MarcaList = list.ToSelectListItem(x => x.MarcaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty, false);
            return PartialView();
        }

        [HttpPost]
        public JsonResult Delete(int id)
        {
            return Json(string.Empty);
        }

        /// <summary>
        /// Returns a bare array of {id, text} pairs, not the message wrapper the other list actions
        /// use.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try { 

            Dictionary<string, object> parametros = new Dictionary<string, object>();

            IEnumerable<UnidadMedidaDTO> result = unidadMedidaService.ListarUnidadMedida(parametros);
            var data = result.AsEnumerable().Select(f => new
            {
                id = f.UnidadMedidaId,
                text = f.Nombre
            });

            return Json(data);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Cascade step for departments of one country; errors come back as success = false with
        /// the message, where GetProvincia and GetDistrito rethrow instead.
        /// </summary>
        [HttpPost]
        public JsonResult GetDepartamento(int paisId)
        {
            var jsonResult = new JsonResultMessage();
            try
            {
                // Only the parent id is sent, unlike ListarUbigeo, which accumulates every
                // higher-level key.
                var parametros = new Dictionary<string, object>
                {
                    { "paisId", paisId }
                };
                var list = this.departamentoService.SearchFor(parametros);
                jsonResult.data = list.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            }
            catch (Exception ex)
            {

                jsonResult.message = ex.Message;
                jsonResult.success = false;
            }



            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Product price lookup for guide lines; the client's almacenId is always replaced by the
        /// session warehouse before the whole view model is passed under a single key.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            var parametros = new Dictionary<string, object>();
            try
            {
                viewModel.almacenId = GetAlmacenId();
                parametros.Add("bienPrecio", viewModel);

                var list = await bienPrecioService.ListarBienGuias(parametros);
                jsonResultMessage.data = list;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // On failure the error is returned as JSON with success = false instead of being
                // thrown.
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Provinces of one department, filtered by the department id alone.
        /// </summary>
        [HttpPost]
        public JsonResult GetProvincia(int departamentoId)
        {
            var jsonResult = new JsonResultMessage();
            try
            {
                var parametros = new Dictionary<string, object>
                {
                    { "departamentoId", departamentoId }
                };
                var list = this.provinciaService.SearchFor(parametros);
                jsonResult.data = list.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            }
            catch (Exception)
            {

                throw;
            }



            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Districts of one province, filtered by the province id alone.
        /// </summary>
        [HttpPost]
        public JsonResult GetDistrito(int provinciaId)
        {
            var jsonResult = new JsonResultMessage();
            try
            {
                var parametros = new Dictionary<string, object>
                {
                    { "provinciaId", provinciaId }
                };
                var list = this.distritoService.SearchFor(parametros);
                jsonResult.data = list.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            }
            catch (Exception)
            {

                throw;
            }



            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Streams the A4 PDF of a guide; the default empty id makes Convert.ToInt32 throw
        /// FormatException, which is logged and rethrown.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string guiaRemisionId = "")
        {
            logger.Trace("Inicio:: Reporte" + guiaRemisionId);
            try
            {
                byte[] bytes = null;
                Stream stream = null;

                // Report data is loaded through the item service and handed to ReportSharp, which
                // returns the PDF as a byte array.
                var entidadViewModel = guiaRemisionBienService.ReporteGuiaRemision(Convert.ToInt32(guiaRemisionId));

                ReportSharp reportSharp = new ReportSharp();

                bytes = reportSharp.ReporGuiaRemisionA4(entidadViewModel);

                // FileStreamResult writes the stream to the response and disposes it afterwards,
                // so the MemoryStream is not closed here.
                stream = new MemoryStream(bytes);

                return new FileStreamResult(stream, "application/pdf");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends a stored guide through EnviarGuiaRemision; the id travels as the raw string in the
        /// parameter dictionary.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> EnviarSunatAsync(string guiaRemisionId)
        {
            var jsonResult = new JsonResultMessage();
            try
            {
                var parametros = new Dictionary<string, object>
                {
                    {"guiaRemisionId", guiaRemisionId}
                };

                ServiceResult result = await this.envioDocumentoService.EnviarGuiaRemision(parametros);

                // The returned ServiceResult is not examined; the success message depends only on
                // the call completing without an exception.
                jsonResult.message = "El documento se envio a SUNAT correctamente.";
            }
            catch (Exception ex)
            {
                jsonResult.success = false;
                jsonResult.message = ex.Message;
                logger.Error(ex);
            }
            return Json(jsonResult);
        }

        /// <summary>
        /// Deletes one guide line by id; Convert.ToInt32 gives 0 for null, and non-numeric text
        /// throws FormatException, which is returned as the error message.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteItem(string id)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                var documentoDetalle = this.guiaRemisionBienService.DeleteItem(Convert.ToInt32(id));

                jsonResult.message = "Se elimino exitosamente";
            }
            catch (Exception ex)
            {
                jsonResult.success = false;
                jsonResult.message = ex.Message;
            }
            return Json(jsonResult);

        }
    }
}
