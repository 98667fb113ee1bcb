/*
 * Serves the purchase-registration screens: it returns partial views, feeds their grids and
 * dropdowns with JSON, and saves or updates purchase records. Grid actions query a service with a
 * dictionary of filters and reshape the results into one fixed layout: total and page set to 1, a
 * record count, and rows of id plus cell. A record is edited in three steps. The GET Create
 * pre-fills an OrdenCompraDTO with defaults or loads an existing one. The client posts back a
 * JsonHeader whose Header, Form and Row strings are parsed by CargarPedidoDTO, ListPedidoItem and
 * ListarControl. The POST Create then sends the result to insert or update according to
 * EditAction. All instances share the static logger and the currency code read once from app
 * settings.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Services.ITextReport;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Web.Mvc;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Controller for the OP area's purchase registration. The current warehouse, period, branch,
    /// company, personnel and audit helpers it calls (GetAlmacenId, GetPeriodoEmpresaId,
    /// GetSucursalId, GetEmpresaId, GetPersonalUsuarioId, UsuarioAlmacenId, AuditDTO) are inherited
    /// from AppController, so their values depend on the signed-in user's context rather than on
    /// request input.
    /// </summary>
    public class ComprasController : AppController
    {
        /// <summary>
        /// Injected services, assigned once in the constructor and never reassigned; each action
        /// uses only the few it needs.
        /// </summary>
        private readonly ICotizacionRequerimientoService cotizacionRequerimientoService;
        private readonly IMovimientoAlmacenBienService movimientoAlmacenBienService;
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
        private readonly IConceptoMovimientoService conceptoMovimientoService;
        private readonly IParametroSistemaService _parametroSistemaService;
        private readonly IBienServicioService _bienServicioService;
        private readonly IBienControlService _bienControlService;
        /// <summary>
        /// One NLog logger shared by every instance; each catch block that logs writes here before
        /// rethrowing or reporting the error.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Read from the TipoMoneda app setting once, when the class is first used, and not re-read
        /// afterwards. Create uses it as the "codigo" filter to pick the default currency, so a
        /// missing setting passes null to that lookup.
        /// </summary>
        private static string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];

        /// <summary>
        /// All dependencies arrive through the constructor; usuarioService goes only to the
        /// AppController base and is not kept in a field here.
        /// </summary>
        public ComprasController(IOrdenCompraService ordenCompraService,
                                     ICotizacionRequerimientoService cotizacionRequerimientoService,
                                     IOrdenCompraBienServicioService ordenCompraBienServicioService,
                                     IFormaVentaService formaVentaService,
                                     IBienControlService bienControlService,
                                     ICotizacionRequerimientoBienService cotizacionRequerimientoBienService,
                                     IFormaPagoService formaPagoService,
                                     IClienteService clienteService,
                                     IUsuarioService usuarioService,
                                     IImpuestoService impuestoService,
                                     IMonedaService monedaService,
                                     IMovimientoAlmacenBienService movimientoAlmacenBienService,
                                     IBienAlmacenService bienAlmacenService,
                                     IUnidadMedidaService unidadMedidaService,
                                     IAlmacenService almacenService,
                                     IConceptoMovimientoService conceptoMovimientoService,
                                     IEstadoOperacionService estadoOperacionService,
                                     IDireccionService direccionService,
                                     IBienPrecioService bienPrecioService,
                                     IMarcaService marcaService,
                                     IDocumentoComercialService documentoComercialService,
                                     ISerieService serieService,
                                     IParametroSistemaService parametroSistemaService,
                                     IBienServicioService bienServicioService) : base(usuarioService)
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
            this.conceptoMovimientoService = conceptoMovimientoService;
            this.movimientoAlmacenBienService = movimientoAlmacenBienService;
            this._formaPagoService = formaPagoService;
            this._formaVentaService = formaVentaService;
            this._clienteService = clienteService;
            this._monedaService = monedaService;
            this._almacenService = almacenService;
            this._impuestoService = impuestoService;
            this._estadoOperacionService = estadoOperacionService;
            this._parametroSistemaService = parametroSistemaService;
            this._bienServicioService = bienServicioService;
            this._bienControlService = bienControlService;
        }

        #region [ Registro de Compra ]

        /// <summary>
        /// Fills the ViewBag dropdowns first, because the tray view reads them while it renders.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            PopulateDropList();
            return PartialView();
        }

        /// <summary>
        /// Lists purchase registrations for the tray grid. Only filters the user actually filled in
        /// are added, so an empty search returns everything for the current warehouse and period.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaPedido, string razonSocial, string estadoOperacionId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    param.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(fechaPedido))
                {
                    param.Add("fechaPedido", fechaPedido);
                }

                if (!string.IsNullOrEmpty(razonSocial))
                {
                    param.Add("razonSocial", razonSocial);
                }

                if (!string.IsNullOrEmpty(estadoOperacionId))
                {
                    // The key sent to the service is "estadoOperacion", not the parameter name.
                    // The value is a trimmed state code, matching the values PopulateDropList puts
                    // in EstadoOperacionList.
                    param.Add("estadoOperacion", estadoOperacionId);
                }

                param.Add("almacenId", GetAlmacenId());
                // "R" is the same TipoOperacion that CargarPedidoDTO stamps on every saved record,
                // so records saved through Create show up in this tray.
                param.Add("tipoOperacion", "R");
                param.Add("periodoEmpresaId", GetPeriodoEmpresaId());

                var listCotizacion = ordenCompraService.ListarOrdenCompra(param);
                // The counter is captured by the Select lambda and advances only when the rows are
                // enumerated during JSON serialization, giving row ids 1, 2, 3 for three records.
                var index = 1;

                // Everything is returned as a single page: total and page are fixed at 1 and
                // records is the full count.
                var jsonList = new
                {
                    total = 1,
                    page = 1,
                    records = listCotizacion.Count(),
                    rows = listCotizacion.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.OrdenCompraId,
                            f.Codigo,
                            estado = f.EstadoOperacionDTO.Codigo.Trim(),
                            f.EstadoOperacionDTO.Nombre,
                            formaPago = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                            FechaEmision = f.FechaEmision.ToString("dd/M/yyyy"),
                            FechaEntrega = Convert.ToDateTime(f.FechaEntrega).ToString("dd/M/yyyy"),
                            f.ClienteDTO.NumeroDocumento,
                            RazonSocialCliente = f.ClienteDTO.RazonSocial,
                            f.MonedaDTO.Simbolo,
                            PrecioUnitario = f.Cantidad,
                            SubTotal = f.SubTotal,
                            PrecioTotal = f.TotalImpuesto,
                            f.MontoTotal
                        }
                    })
                };
                return Json(jsonList);
            }
            catch (Exception exception)
            {
                // The exception is logged and then thrown again, so the client receives an error
                // response rather than a JSON body.
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Lists orders for selection with fixed filters: tipoOperacion "C", state code "A" and the
        /// current warehouse. Unlike the tray, there is no period filter and no user input.
        /// </summary>
        [HttpPost]
        public ActionResult ListarOrdenCompra()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {
                param.Add("tipoOperacion", "C");
                param.Add("almacenId", GetAlmacenId());
                param.Add("estadoOperacion", "A");

                var listCotizacion = ordenCompraService.ListarOrdenCompra(param);
                var index = 1;

                var jsonList = new
                {
                    total = 1,
                    page = 1,
                    records = listCotizacion.Count(),
                    rows = listCotizacion.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.OrdenCompraId,
                            f.Codigo,
                            NumeroOrden = f.Codigo,
                            estado = f.EstadoOperacionDTO.Codigo.Trim(),
                            f.EstadoOperacionDTO.Nombre,
                            formaPago = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                            FechaEmision = f.FechaEmision.ToString("dd/M/yyyy"),
                            FechaEntrega = Convert.ToDateTime(f.FechaEntrega).ToString("dd/M/yyyy"),
                            f.ClienteDTO.NumeroDocumento,
                            RazonSocialCliente = f.ClienteDTO.RazonSocial,
                            f.MonedaDTO.Simbolo,
                            f.Cantidad,
                            f.TotalImpuesto,
                            f.MontoTotal,
                        }
                    })
                };

                return Json(jsonList);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        [HttpGet]
        public ActionResult OrdenCompraEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Lists the lines of one order for a read-only grid. When ordenCompraId is empty, no
        /// filter is added and the service receives an empty dictionary.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenCompraId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(ordenCompraId))
                {
                    param.Add("ordenCompraId", ordenCompraId);
                }

                var listCotizacion = ordenCompraBienServicioService.ListarOrdenCompra(param);
                var index = 1;

                var jsonList = new
                {
                    total = 1,
                    page = 1,
                    records = listCotizacion.Count(),
                    rows = listCotizacion.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.OrdenCompraBienId,
                            f.BienServicioDTO.Codigo,
                            CodigoComercial = f.BienServicioDTO.CodigoComercial,
                            tipoImpuesto = f.BienServicioDTO.TipoImpuestoDTO.Codigo.TrimEnd(),
                            f.BienServicioDTO.Descripcion,
                            f.UnidadMedidaId,
                            f.UnidadMedidaDTO.Nombre,
                            f.Cantidad,
                            f.PesoNeto,
                            f.PesoBruto,
                            f.ValorUnitario,
                            PrecioVenta = f.ImporteTotal
                        }
                    })
                };
                return Json(jsonList);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Lists a client's addresses. An empty ClienteId becomes 0 instead of being omitted, so
        /// the service always receives a ClienteId filter.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDireccion(string ClienteId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(ClienteId))
                {
                    param.Add("ClienteId", ClienteId);
                }
                else
                {
                    param.Add("ClienteId", 0);
                }

                // SearchFor results are cast element by element. Cast throws InvalidCastException
                // if the service returns items that are not DireccionClienteDTO.
                var direccion = direccionService.SearchFor(param, string.Empty).Cast<DireccionClienteDTO>().ToList();
                var index = 1;
                var jsonList = new
                {
                    total = 1,
                    page = 1,
                    records = direccion.Count,
                    rows = direccion.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.DireccionId,
                            f.NombreDireccion,
                            f.Referencia,
                            f.DistritoId,
                            pais = f.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.PaisDTO.Nombre,
                            departamento = f.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.Nombre,
                            provincia = f.DistritoDTO?.ProvinciaDTO.Nombre,
                            distrito = f.DistritoDTO?.Nombre
                        }
                    })
                };
                return Json(jsonList);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Builds value/text pairs for every brand, with no filter, and returns them in the data
        /// field of a JsonResultMessage.
        /// </summary>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            JsonResultMessage jsonSave = new JsonResultMessage();
            try
            {
                var param = new Dictionary<string, object>();
                var listmarca = marcaService.ListarMarca(param);
                var listMarca = listmarca.AsEnumerable().Select(x => new SelectListItem
                {
                    Value = x.MarcaId.ToString(),
                    Text = x.Nombre
                });
                jsonSave.data = listMarca;

                return Json(jsonSave, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Looks up purchase prices for the items described by the posted view model. Failures are
        /// reported in the message rather than thrown.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();
            var param = new Dictionary<string, object>();
            try
            {
                // The warehouse id is always overwritten with the session's warehouse, so whatever
                // the client sent for almacenId is ignored.
                viewModel.almacenId = GetAlmacenId();
                // The whole view model travels to the service under the single key "bienPrecio"
                // instead of as separate filters.
                param.Add("bienPrecio", viewModel);

                var list = await bienPrecioService.ListarBienPrecioCompra(param);

                jsonSave.data = list;

                return Json(jsonSave, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                jsonSave.message = ex.Message;
                jsonSave.success = false;
            }

            // Reached only after the catch has set success to false and copied the exception
            // message.
            return Json(jsonSave);
        }

        /// <summary>
        /// Same line query as ListarDetalle, but it returns the ids and discount fields the edit
        /// grid needs. These names match the keys ListPedidoItem reads back when the grid is posted
        /// to Create.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenCompraId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(ordenCompraId))
                {
                    param.Add("ordenCompraId", ordenCompraId);
                }

                var listCotizacion = ordenCompraBienServicioService.ListarOrdenCompra(param);
                var index = 1;

                var jsonList = new
                {
                    total = 1,
                    page = 1,
                    records = listCotizacion.Count(),
                    rows = listCotizacion.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            id = index++,
                            f.OrdenCompraBienId,
                            f.OrdenCompraId,
                            f.BienServicioId,
                            f.BienServicioDTO.Codigo,
                            f.BienServicioDTO.CodigoComercial,
                            f.BienServicioDTO.Descripcion,
                            f.UnidadMedidaDTO.UnidadMedidaId,
                            TipoImpuesto = f.BienServicioDTO.TipoImpuestoDTO.Codigo,
                            f.MarcaId,
                            f.Cantidad,
                            f.PorcentajeDescuento,
                            f.PesoNeto,
                            f.PesoBruto,
                            f.ValorUnitario,
                            f.ValorDescuento,
                            f.ImporteDescuento,
                            ImporteTotal = f.ImporteTotal
                        }
                    })
                };
                return Json(jsonList);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Searches the current warehouse's stock items by code, brand and description; only
        /// non-empty filters are added.
        /// </summary>
        [HttpPost]
        public ActionResult ListarProducto(string codigo, string marca, string descripcion)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    param.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(marca))
                {
                    param.Add("marca", marca);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    param.Add("descripcion", descripcion);
                }

                param.Add("almacenId", GetAlmacenId());

                var listBien = bienAlmacenService.ListarBienAlmacen(param);
                var index = 1;

                var jsonList = new
                {
                    total = 1,
                    page = 1,
                    records = listBien.Count(),
                    rows = listBien.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.BienAlmacenId,
                            f.BienServicioId,
                            f.BienServicioDTO.Codigo,
                            Nombre = f.BienServicioDTO.Descripcion,
                            marcaName = f.BienServicioDTO.MarcaDTO?.Nombre,
                            f.BienServicioDTO.MarcaId,
                            f.BienServicioDTO.UnidadMedidaDTO.Abreaviatura,
                            f.BienServicioDTO.UnidadMedidaDTO.UnidadMedidaId,
                            PrecioCompraSinIGV = f.PrecioCompraSn,
                            PrecioCompraIGV = f.PrecioCompraInc
                        }
                    })
                };
                return Json(jsonList);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Lists quotations with an empty filter dictionary, so the result is whatever the service
        /// returns unfiltered.
        /// </summary>
        [HttpPost]
        public ActionResult ListarCotizacion()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {
                var listCotizacion = cotizacionRequerimientoService.ListarCotizacion(param);
                var index = 1;
                var jsonList = new
                {
                    total = 1,
                    page = 1,
                    records = listCotizacion.Count(),
                    rows = listCotizacion.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.CotizacionRequerimientoId,
                            f.Codigo,
                            FechaEmision = f.FechaEmision.ToString("dd/M/yyyy"),
                            FechaEntrega = f.FechaEntrega?.ToString("dd/M/yyyy")
                        }
                    })
                };
                return Json(jsonList);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        [HttpGet]
        public ActionResult DireccionEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Prepares the form model. editAction "1" builds a new record with defaults, "2" loads an
        /// existing one, and any other value renders an empty OrdenCompraDTO.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public ActionResult Create(string editAction, string ordenCompraId)
        {
            var param = new Dictionary<string, object>();
            OrdenCompraDTO orden = new OrdenCompraDTO();

            try
            {
                // The dropdowns are filled before the switch so they exist in every branch,
                // including the default one.
                PopulateDropList();
                ViewBag.IsNew = true;
                ViewBag.Estado = false;


                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Registro de  Compras";

                        orden.FechaEmision = System.DateTime.Now;
                        orden.FechaEntrega = System.DateTime.Now;
                        orden.EditAction = editAction;
                        // The currency default comes from the TipoMoneda app setting, used as the
                        // lookup code.
                        param.Add("codigo", _tipoMoneda);
                        orden.MonedaId = _monedaService.GetMoneda(param).MonedaId;

                        // The dictionary is replaced before each new lookup. Adding "codigo" again
                        // to the old one would throw ArgumentException for a duplicate key, and it
                        // would also carry the currency code into the tax lookup.
                        param = new Dictionary<string, object>();
                        param.Add("codigo", "N");
                        // The document type is looked up by the fixed code "206", the same code
                        // PopulateDropList uses to filter the series list, so the default document
                        // matches the offered series.
                        orden.DocumentoComercialId = documentoComercialService.GetDocumentoComercial("206").DocumentoComercialId;

                        // Looks up the tax with code "N"; FlagImpuesto is set to the same "N" a
                        // few lines below, so both describe the same default.
                        orden.ImpuestoId = _impuestoService.GetImpuesto(param).ImpuestoId;
                        orden.FormaPagoId = _formaPagoService.GetFormaPago("008").FormaPagoId;
                        orden.AlmacenId = GetAlmacenId();
                        orden.ValorImpuesto = ImpuestoNacional();
                        orden.FlagImpuesto = "N";
                        orden.AfectoAlmacen = "1";

                        param = new Dictionary<string, object>();
                        param.Add("codigo", "0002");
                        // The default exchange rate is the numeric value of system parameter
                        // "0002".
                        orden.TipoCambio = _parametroSistemaService.GetParametroSistema(param).ValorNumerico;
                        break;

                    case "2":
                        //Actualizar data reistro
                        ViewBag.IsNew = true;
                        ViewBag.Title = "Editar Registro Compras ";
                        // ordenCompraId goes through Convert.ToInt32. A null string becomes 0,
                        // while an empty or non-numeric one throws FormatException, which the
                        // catch logs and rethrows.
                        orden = ordenCompraService.OrdenCompraGetById(Convert.ToInt32(ordenCompraId));
                        // The RUC and address fields shown on the form are copied from the loaded
                        // client, because the form binds to these top-level properties.
                        orden.NumeroRuc = orden.ClienteDTO.NumeroDocumento;
                        orden.Direccion = orden.ClienteDTO.NombreVia;
                        orden.EditAction = editAction;

                        // AfectoAlmacen is set only when the stored record affects stock.
                        // Otherwise it keeps whatever value the loaded DTO already holds.
                        if (orden.AfectaStock)
                        { orden.AfectoAlmacen = "1"; }

                        orden.ValorImpuesto = ImpuestoNacional();

                        // ViewBag.Estado turns true only for state code "A"; it stays false for
                        // every other state, including new records.
                        if (orden.EstadoOperacionDTO.Codigo.Trim() == "A")
                        {
                            ViewBag.Estado = true;
                        }

                        // Fills ViewBag.ListarCliente with the record's client so the dropdown can
                        // show the current selection.
                        ListarCliente(Convert.ToInt32(orden.ClienteId));
                        orden.FlagImpuesto = orden.ImpuestoDTO.Codigo.TrimEnd();
                        orden.EstadoLetra = orden.EstadoOperacionDTO.Codigo.TrimEnd();
                        break;

                    default:
                        break;
                }

                return PartialView(orden);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Builds the client select list for one client id, with a message item first, and stores
        /// it in ViewBag for the Create view.
        /// </summary>
        private void ListarCliente(int id)
        {
            var list = _clienteService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = WebHelper.ToSelectListItem<ClienteDTO>(list, p => p.ClienteId.ToString(), p => p.RazonSocial, SelectListFirstElementType.Message);
        }

        [HttpGet]
        public ActionResult ProductoEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Searches clients matching the typed text, restricted by tipoProveedor "P". It returns
        /// only id and display name pairs.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();
            try
            {
                var param = new Dictionary<string, object>();
                param.Add("query", query);
                param.Add("tipoProveedor", "P");

                var list = await _clienteService.ListarProveedor(param);
                var listPesona = list.Select(f => new
                {
                    f.ClienteId,
                    f.Denominacion
                });

                jsonSave.data = listPesona;

                return Json(jsonSave, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Returns the first client found for the RUC. When none match, FirstOrDefault yields null
        /// and data is sent as null.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();
            try
            {
                var list = await _clienteService.BuscarPorRuc(numeroRuc);

                var listPersona = list.Select(f => new
                {
                    f.ClienteId,
                    numeroRuc = f.NumeroDocumento,
                    f.RazonSocial,
                    f.NombreVia
                });

                jsonSave.data = listPersona.FirstOrDefault();

                return Json(jsonSave, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Loads one supplier by id through the int overload of ListarProveedor. Its addresses are
        /// turned into a select list, with a message item first, for the client's address dropdown.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();
            try
            {
                var list = await _clienteService.ListarProveedor(id);

                var select = list.Select(f => new
                {
                    f.ClienteId,
                    numeroRuc = f.NumeroDocumento,
                    f.RazonSocial,
                    f.NombreVia,
                    direccion = WebHelper.ToSelectListItem<DireccionClienteDTO>(f.DireccionDTOList, p => p.DireccionId.ToString(), p => p.NombreDireccion, SelectListFirstElementType.Message, string.Empty, false)
                });

                jsonSave.data = select.FirstOrDefault();

                return Json(jsonSave, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Fills every dropdown the purchase views read from ViewBag. The same estado-ACTIVO
        /// dictionary is reused for the first seven lookups; none of them adds to it.
        /// </summary>
        private void PopulateDropList()
        {
            var param = new Dictionary<string, object>();
            param.Add("estado", EstadoConstante.ACTIVO);
            var listFormaPago = _formaPagoService.ListarFormaPago(param);
            ViewBag.FormaPago = WebHelper.ToSelectListItem<FormaPagoDTO>(listFormaPago, p => p.FormaPagoId.ToString(), p => p.Nombre, SelectListFirstElementType.Message);

            var doc = documentoComercialService.SearchFor(param, string.Empty).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = WebHelper.ToSelectListItem<DocumentoComercialDTO>(doc, p => p.DocumentoComercialId.ToString(), p => p.Nombre, SelectListFirstElementType.Message);

            var almacen = _almacenService.SearchFor(param, string.Empty).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem<AlmacenDTO>(almacen, p => p.AlmacenId.ToString(), p => p.Nombre, SelectListFirstElementType.Message);

            var moeda = _monedaService.SearchFor(param, string.Empty).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem<MonedaDTO>(moeda, p => p.MonedaId.ToString(), p => p.Nombre, SelectListFirstElementType.Message);

            var impuesto = _impuestoService.SearchFor(param, string.Empty).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem<ImpuestoDTO>(impuesto, p => p.ImpuestoId.ToString(), p => p.Nombre, SelectListFirstElementType.Message);

            var estadoOperacion = _estadoOperacionService.SearchFor(param, string.Empty).Cast<EstadoOperacionDTO>().ToList();
            // The state list uses the trimmed Codigo as its value, not the id, because
            // ListarBandeja forwards that code to the service as "estadoOperacion".
            ViewBag.EstadoOperacionList = WebHelper.ToSelectListItem<EstadoOperacionDTO>(estadoOperacion, p => p.Codigo.Trim(), p => p.Nombre, SelectListFirstElementType.Message);

            var conceptoMovi = conceptoMovimientoService.ListConceptoMovimiento(param);
            ViewBag.conceptoMoviList = WebHelper.ToSelectListItem<ConceptoMovimientoDTO>(conceptoMovi, p => p.ConceptoMovimientoId.ToString(), p => p.Nombre, SelectListFirstElementType.Message);

            // Series get their own dictionary, limited to the current warehouse and document code
            // "206". The list is built with the Nothing first-element type, unlike the other
            // dropdowns.
            var param7 = new Dictionary<string, object>();
            param7.Add("almacenId", GetAlmacenId());
            param7.Add("codigo", "206");
            var serie = serieService.ListarSerie(param7);
            ViewBag.SerieList = WebHelper.ToSelectListItem<SerieDTO>(serie, p => p.SerieId.ToString(), p => p.NumeroSerie, SelectListFirstElementType.Nothing, string.Empty, true);
        }

        /// <summary>
        /// Saves the form posted from Create. Request validation is switched off for this action,
        /// so posted JSON strings can contain markup, and an anti-forgery token must accompany the
        /// post.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();
            OrdenCompraDTO orden = new OrdenCompraDTO();

            try
            {
                // The header is built first, then the lines, then the lot/serial controls. Each
                // reads a different part of the JsonHeader: Header and Form for the header, Row
                // for both lists.
                OrdenCompraDTO entity = CargarPedidoDTO(collection);
                entity.OrdenCompraBienServicioList = ListPedidoItem(collection);
                entity.BienControlDTOs = ListarControl(collection);

                // Only "1" inserts and "2" updates. Any other EditAction makes no service call and
                // returns the JsonResultMessage with its default values.
                switch (collection.EditAction)
                {
                    case "1":
                        await ordenCompraService.InsertarCompraGasto(entity);
                        jsonSave.message = "Grabado exitosamente.";
                        break;

                    case "2":
                        await ordenCompraService.ActualizarOrdenCompra(entity);
                        jsonSave.message = "Actualizado exitosamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                jsonSave.success = false;
                jsonSave.message = ex.Message;
            }

            return Json(jsonSave);
        }

        /// <summary>
        /// Collects lot/serial control records from every posted row. Each row's RowsLst field
        /// holds a JSON array of BienControlDTO; rows whose field is empty are skipped, and the
        /// rest are flattened into one list in row order.
        /// </summary>
        private List<BienControlDTO> ListarControl(JsonHeader collection)
        {
            List<BienControlDTO> controlDTOs = new List<BienControlDTO>();
            var itemlist = WebHelper.JsonToArrayDictionary(collection.Row);
            {
                foreach (var dictionary in itemlist)
                {
                    if (!string.IsNullOrEmpty(dictionary["RowsLst"]))
                    {
                        var data = dictionary["RowsLst"];
                        // Newtonsoft.Json turns the row's JSON array string into DTOs. Malformed
                        // JSON throws here and ends up in Create's catch.
                        var entities = JsonConvert.DeserializeObject<List<BienControlDTO>>(data);
                        entities.ForEach(
                            d =>
                            {
                                // Each control record is stamped with the audit fields before
                                // being added, as the header and the line items are.
                                AuditDTO(d);
                                controlDTOs.Add(d);
                            });
                 }
                }
            };
            return controlDTOs;
        }

        /// <summary>
        /// Builds a payment-cancellation DTO from the JSON in collection.Detail. All six keys are
        /// converted without checks, so each must be present and parse as a date or number.
        /// </summary>
        private FormaCancelacionDTO FormaPagoDTO(JsonHeader collection)
        {
            var objHeader = WebHelper.JsonToDictionary(collection.Detail);

            FormaCancelacionDTO formaPagoDTO = new FormaCancelacionDTO()
            {
                FormaVentaId = Convert.ToInt32(objHeader["FormaVentaId"]),
                FechaVencimiento = Convert.ToDateTime(objHeader["FechaVencimiento"]),
                NumeroDias = Convert.ToDecimal(objHeader["NumeroDias"]),
                ValorTotal = Convert.ToDecimal(objHeader["ValorTotal"]),
                MontoPago = Convert.ToDecimal(objHeader["MontoPago"]),
                MontoVuelto = Convert.ToDecimal(objHeader["MontoVuelto"]),
            };

            return formaPagoDTO;
        }

        /// <summary>
        /// Maps the posted Header and Form JSON onto an OrdenCompraDTO. Every key read here must be
        /// present in the posted dictionaries.
        /// </summary>
        private OrdenCompraDTO CargarPedidoDTO(JsonHeader collection)
        {
            var entity = new OrdenCompraDTO();
            var objHeader = WebHelper.JsonToDictionary(collection.Header);
            var objForm = WebHelper.JsonToDictionary(collection.Form);

            // OrdenCompraId is read only when editing, so a new record keeps the default id of 0.
            if (collection.EditAction == "2") { entity.OrdenCompraId = Convert.ToInt32(objHeader["OrdenCompraId"]); }
            entity.Codigo = objHeader["Codigo"].ToString();
            entity.SerieId = Convert.ToInt32(objHeader["SerieId"]);
            entity.AlmacenId = Convert.ToInt32(objHeader["AlmacenId"]);
            entity.DocumentoComercialId = Convert.ToInt32(objHeader["DocumentoComercialId"]);
            entity.ConceptoMovimientoId = Convert.ToInt32(objHeader["ConceptoMovimientoId"]);
            entity.NumeroCotizacion = objHeader["NumeroCotizacion"].ToString();
            entity.NumeroDocReferencia = objHeader["NumeroDocReferencia"].ToString();
            entity.NumeroOrdenCompra = objHeader["NumeroOrdenCompra"].ToString();
            entity.AlmacenId = Convert.ToInt32(objHeader["AlmacenId"]);
            entity.FechaEmision = Convert.ToDateTime(objHeader["FechaEmision"]);
            entity.FechaEntrega = Convert.ToDateTime(objHeader["FechaEntrega"]);
            entity.FormaPagoId = Convert.ToInt32(objHeader["FormaPagoId"]);
            entity.ClienteId = Convert.ToInt32(objHeader["ClienteId"]);
            entity.MonedaId = Convert.ToInt32(objHeader["MonedaId"]);
            entity.ImpuestoId = Convert.ToInt32(objHeader["ImpuestoId"]);
            // The address and notes are trimmed, so surrounding whitespace typed in the form is
            // not stored.
            entity.LugarEntrega = objHeader["Direccion"].ToString().Trim();

            // The guard is needed because Convert.ToInt32 throws FormatException on an empty
            // string. A blank optional delivery location therefore leaves LugarEntregaId at its
            // default.
            if (!string.IsNullOrEmpty(objHeader["LugarEntregaId"])) { entity.LugarEntregaId = Convert.ToInt32(objHeader["LugarEntregaId"]); }

            entity.Observacion = objHeader["Observacion"].ToString().Trim();
            // Every save, new or edited, is put into the APROBADO state, looked up by code; the
            // state the record had before is not kept.
            entity.EstadoOperacionId = EstadoOperacion(EstadoOperacionConstant.APROBADO);
            entity.Estado = EstadoConstante.ACTIVO;
            entity.PeriodoEmpresaId = GetPeriodoEmpresaId();
            entity.PersonalId = GetPersonalUsuarioId();
            entity.SucursalId = GetSucursalId();
            // "R" marks the record as a registration; ListarBandeja filters on the same value.
            entity.TipoOperacion = "R";

            // Only the presence of the AfectoAlmacen key is checked, not its value. A header that
            // carries the key with any value, "0" included, sets AfectaStock to true, and a
            // missing key leaves it false.
            if (objHeader.ContainsKey("AfectoAlmacen")) { entity.AfectaStock = true; }

            // Same empty-string guard as LugarEntregaId, for the optional document type.
            if (!string.IsNullOrEmpty(objHeader["TipoDocumentoId"]))
            {
                entity.TipoDocumentoId = Convert.ToInt32(objHeader["TipoDocumentoId"]);
            }

            // The totals come from the Form JSON, not the Header, and are taken as the client
            // computed them. Convert.ToDecimal parses them with the server's current culture.
            entity.SubTotal = Convert.ToDecimal(objForm["SubTotal"]);
            entity.TotalExonerado = Convert.ToDecimal(objForm["TotalExonerado"]);
            entity.TotalInafecto = Convert.ToDecimal(objForm["TotalInafecto"]);
            entity.Descuento = Convert.ToDecimal(objForm["Descuento"]);
            entity.TotalImpuesto = Convert.ToDecimal(objForm["TotalImpuesto"]);
            entity.MontoTotal = Convert.ToDecimal(objForm["MontoTotal"]);
            entity.TipoCambio = Convert.ToDecimal(objHeader["TipoCambio"]);

            // Audit fields are applied last, once every other property of the entity is set.
            AuditDTO(entity);
            return entity;
        }

        /// <summary>
        /// Translates a state code into its id. The lookup result is dereferenced directly, so the
        /// code must exist.
        /// </summary>
        private int EstadoOperacion(string codigo)
        {
            EstadoOperacionDTO estadoOperacion = _estadoOperacionService.EstadoOperacion(codigo);
            return estadoOperacion.EstadoOperacionId;
        }

        /// <summary>
        /// Turns each posted grid row into a line item with Estado ACTIVO, keeping row order. The
        /// row keys match the fields ListarItem sends to the client.
        /// </summary>
        private List<OrdenCompraBienServicioDTO> ListPedidoItem(JsonHeader collection)
        {
            var listItem = new List<OrdenCompraBienServicioDTO>();
            var itemlist = WebHelper.JsonToArrayDictionary(collection.Row);
            {
                foreach (var dictionary in itemlist)
                {
                    var item = new OrdenCompraBienServicioDTO
                    {
                        OrdenCompraBienId = Convert.ToInt32(dictionary["OrdenCompraBienId"]),
                        OrdenCompraId = Convert.ToInt32(dictionary["OrdenCompraId"]),
                        BienServicioId = Convert.ToInt32(dictionary["BienServicioId"]),
                        UnidadMedidaId = Convert.ToInt32(dictionary["UnidadMedidaId"]),
                        Cantidad = Convert.ToDecimal(dictionary["Cantidad"]),
                        ValorUnitario = Convert.ToDecimal(dictionary["ValorUnitario"]),
                        PorcentajeDescuento = Convert.ToDecimal(dictionary["PorcentajeDescuento"]),
                        ValorDescuento = Convert.ToDecimal(dictionary["ValorDescuento"]),
                        ImporteDescuento = Convert.ToDecimal(dictionary["ImporteDescuento"]),
                        ImporteTotal = Convert.ToDecimal(dictionary["ImporteTotal"]),
                        Estado = EstadoConstante.ACTIVO
                    };
                    AuditDTO(item);
                    listItem.Add(item);
                }
            };
            return listItem;
        }

        /// <summary>
        /// Returns units of measure as a bare JSON array of id and name, not wrapped in a
        /// JsonResultMessage.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            JsonResultMessage jsonSave = new JsonResultMessage();

            try
            {
                var param = new Dictionary<string, object>();

                var listunidadMedida = unidadMedidaService.ListarUnidadMedida(param);
                var listUniMedi = listunidadMedida.AsEnumerable().Select(f => new
                {
                    f.UnidadMedidaId,
                    f.Nombre
                });

                return Json(listUniMedi);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Opens the payment dialog with FechaVencimiento preset to the current time and the
        /// forma-venta options in ViewBag.FormaPagoList.
        /// </summary>
        [HttpGet]
        public ActionResult FormaPagoEdit()
        {
            var param = new Dictionary<string, object>();

            FormaCancelacionDTO pagoDTO = new FormaCancelacionDTO()
            {
                FechaVencimiento = System.DateTime.Now
            };

            var listFormaVenta = _formaVentaService.SearchFor(param, string.Empty);
            ViewBag.FormaPagoList = WebHelper.ToSelectListItem<FormaVentaDTO>(listFormaVenta, p => p.FormaVentaId.ToString(), p => p.Nombre, SelectListFirstElementType.Message);

            return PartialView(pagoDTO);
        }

        /// <summary>
        /// Loads a quotation's header and lines so the client can copy them into a new purchase.
        /// </summary>
        [HttpPost]
        public ActionResult GetCotizacion(string cotizacionRequerimientoId)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();

            try
            {
                var param = new Dictionary<string, object>();
                param.Add("cotizacionRequerimientoId", cotizacionRequerimientoId);

                var listCotizacionDetalle = cotizacionRequerimientoBienService.ListarCotizacionBien(param);
                // The header is taken from the first line's parent quotation. A quotation with no
                // lines makes First() throw InvalidOperationException, which is logged and
                // rethrown.
                var listCotiza = listCotizacionDetalle.First().CotizacionRequerimientoDTO;

                var select = new
                {
                    ClienteId = listCotiza.ClienteId,
                    RazonSocialCliente = listCotiza.ClienteDTO.NumeroDocumento + " " + listCotiza.ClienteDTO.RazonSocial,
                    DireccionCliente = listCotiza.ClienteDTO.NombreVia,
                    Cotiza = listCotiza.ClienteDTO.NumeroDocumento,
                    FechaEntrega = Convert.ToDateTime(listCotiza.FechaEntrega).ToString("dd/M/yyyy"),
                    FormaPagoId = listCotiza.FormaPagoId,
                    MonedaId = listCotiza.MonedaId,
                    ImpuestoId = listCotiza.ImpuestoId,
                    AlmacenId = listCotiza.AlmacenId,
                };

                var selcectCotizacion = listCotizacionDetalle.AsEnumerable().Select(f => new
                {
                    f.CotizacionRequerimientoId,
                    f.BienServicioDTO.Codigo,
                    f.BienServicioDTO.CodigoComercial,
                    f.BienServicioId,
                    f.BienServicioDTO.Descripcion,
                    UnidadDeMedidaId = f.BienServicioDTO.UnidadMedidaId,
                    f.PesoNeto,
                    f.PesoBruto,
                    f.Cantidad,
                    f.ValorUnitario,
                    PrecioVenta = f.ImporteTotal
                });

                jsonSave.data = new { cabecera = select, detalle = selcectCotizacion };

                return Json(jsonSave);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Loads an existing order's header and lines, limited to the current warehouse, so they
        /// can be copied into the form. An order with no lines in this warehouse makes First()
        /// throw.
        /// </summary>
        [HttpPost]
        public ActionResult GetOrdenCompra(string ordenCompraId)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();

            try
            {
                var param = new Dictionary<string, object>();
                param.Add("ordenCompraId", ordenCompraId);
                param.Add("almacenId", GetAlmacenId());

                var listOrdenCompraBienServicio = ordenCompraBienServicioService.ListarOrdenCompra(param);
                var listCompra = listOrdenCompraBienServicio.First().OrdenCompraDTO;

                var select = new
                {
                    ClienteId = listCompra.ClienteId,
                    RazonSocialCliente = listCompra.ClienteDTO.NumeroDocumento + " " + listCompra.ClienteDTO.RazonSocial,
                    DireccionCliente = listCompra.ClienteDTO.NombreVia,
                    NumeroRuc = listCompra.ClienteDTO.NumeroDocumento,
                    FechaEntrega = Convert.ToDateTime(listCompra.FechaEntrega).ToString("dd/MM/yyyy"),
                    FormaPagoId = listCompra.FormaPagoId,
                    MonedaId = listCompra.MonedaId,
                    ImpuestoId = listCompra.ImpuestoId,
                    AlmacenId = listCompra.AlmacenId,
                    SubTotal = listCompra.SubTotal,
                    Descuento = listCompra.Descuento,
                    TotalInafecto = listCompra.TotalInafecto,
                    TotalExonerado = listCompra.TotalExonerado,
                    TotalImpuesto = listCompra.TotalImpuesto,
                    MontoTotal = listCompra.MontoTotal,
                    FlagImpuesto = listCompra.ImpuestoDTO.Codigo.TrimEnd()
                };

                var selectCotizacion = listOrdenCompraBienServicio.AsEnumerable().Select(f => new
                {
                    f.OrdenCompraId,
                    f.BienServicioId,
                    f.BienServicioDTO.Codigo,
                    f.BienServicioDTO.CodigoComercial,
                    f.BienServicioDTO.Descripcion,
                    TipoImpuesto = f.BienServicioDTO.TipoImpuestoDTO.Codigo,
                    f.UnidadMedidaId,
                    f.MarcaId,
                    f.Cantidad,
                    f.PesoNeto,
                    f.PesoBruto,
                    f.PorcentajeDescuento,
                    f.ValorDescuento,
                    f.ImporteDescuento,
                    PrecioUnitario = f.ValorUnitario,
                    PrecioTotal = f.ImporteTotal
                });

                jsonSave.data = new { cabecera = select, detalle = selectCotizacion };

                return Json(jsonSave);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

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
        /// Streams the record's A4 PDF. ordenCompraId defaults to an empty string, and
        /// Convert.ToInt32 throws FormatException on it, so callers must pass an id.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string ordenCompraId = "")
        {
            logger.Trace("Inicio:: Reporte" + ordenCompraId);

            try
            {
                byte[] documentoPDF = null;
                Stream stream = null;
                var entidad = ordenCompraService.ReporteOrdenCompra(Convert.ToInt32(ordenCompraId));
                var report = new ReportSharp();

                // ReportSharp renders the report entity into PDF bytes, which are wrapped in a
                // MemoryStream. MVC's FileStreamResult disposes that stream after writing the
                // response.
                documentoPDF = report.ReportRegistroCompraA4(entidad);
                stream = new MemoryStream(documentoPDF);
                return new FileStreamResult(stream, "application/pdf");
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Deletes one line by id. Failures come back as success false with the message instead of
        /// being thrown.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteItem(string id)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();

            try
            {
                ordenCompraBienServicioService.DeleteItem(Convert.ToInt32(id));
                jsonSave.message = "Se elimino exitosamente";
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                jsonSave.success = false;
                jsonSave.message = exception.Message;
            }

            return Json(jsonSave);
        }

        /// <summary>
        /// Returns the lot/serial records of a product, or, when it has none, a starting row per
        /// matching product.
        /// </summary>
        [HttpPost]
        public ActionResult LoteProducto(string bienServicioId)
        {
            JsonResultMessage jsonSave = new JsonResultMessage();

            try
            {
                var param = new Dictionary<string, object>();
                param.Add("bienServicioId", bienServicioId);
                var bienControlDTO = _bienControlService.ListarProductos(param);

                if (bienControlDTO.Count() > 0)
                {
                    var index = 1;
                    var jsonList = new
                    {
                        total = 1,
                        page = 1,
                        records = bienControlDTO.Count(),
                        rows = bienControlDTO.AsEnumerable().Select(f => new
                        {
                            id = index++,
                            cell = new
                            {
                                f.BienControlId,
                                f.BienServicioId,
                                f.BienServicioDTO.Descripcion,
                                f.NumeroSerie,
                                f.NumeroLote,
                                FechaIngreso = Convert.ToDateTime(f.FechaIngreso).ToString("dd/MM/yyyy"),
                                FechaExpira = Convert.ToDateTime(f.FechaExpira).ToString("dd/MM/yyyy")
                            }
                        })
                    };
                    return Json(jsonList);
                }
                else
                {
                    // The fallback queries products with the same bienServicioId filter. Each row
                    // gets BienControlId 0 and today's date as expiry so the client has values to
                    // edit.
                    var bienServicioDTO = _bienServicioService.ListarBienServicio(param);
                    var index = 1;
                    var jsonList = new
                    {
                        total = 1,
                        page = 1,
                        records = bienServicioDTO.Count(),
                        rows = bienServicioDTO.AsEnumerable().Select(f => new
                        {
                            id = index++,
                            cell = new
                            {
                                BienControlId = 0,
                                f.BienServicioId,
                                f.Descripcion,
                                FechaExpira = DateTime.Now.ToString("dd/MM/yyyy"),
                            }
                        })
                    };
                    return Json(jsonList);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Exports purchase movements for the user's warehouse and company as a downloadable
        /// spreadsheet.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ExportCompras()
        {
            try
            {
                var param = new Dictionary<string, object>();

                // The warehouse comes from UsuarioAlmacenId here, not GetAlmacenId as in the other
                // actions.
                param.Add("almacenId", UsuarioAlmacenId());
                param.Add("empresaId", GetEmpresaId());

                var documentPdf = await movimientoAlmacenBienService.ExportCompras(param);
                byte[] bytes = documentPdf;
                // The file name embeds the current date and time in the server culture's default
                // format.
                var nameFile = $"registros de Compras-{System.DateTime.Now.ToString()}.xlsx";
                // The bytes are sent with a generic octet-stream content type, so the file's type
                // is given only by its .xlsx name.
                return File(bytes, "application/octet-stream", nameFile);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Returns the lot/serial dialog; its grid data comes from LoteProducto.
        /// </summary>
        [HttpGet]
        public ActionResult LoteProductoEdit()
        {
            return PartialView();
        }

        #endregion [ Registro de Compra ]
    }
}
