/*
 * Serves the work-order screens of the PD area, storing each work order as an OrdenCompra record
 * marked with operation type "T". Read actions return either paged grid JSON (page, total,
 * records, rows with a cell object) or JsonResultMessage payloads for lookups: orders, order
 * items, products, quotations, clients, addresses, vehicles, units and brands. The create/edit GET
 * fills defaults or loads an order, and calls PopulateDropListAsync first so the partial view
 * finds its ViewBag lists. The save path runs Create POST, then CargarPedidoDTO for header and
 * totals, then ListPedidoItem for rows, then inserts or updates by EditAction.
 */
namespace belriVex.Web.Areas.PD.Controllers
{
    using belriVex.Common;
    using belriVex.Helpers;
    using belriVex.Infra.Factory;
    using belriVex.Service;
    using belriVex.Services;
    using belriVex.Services.Contratos;
    using belriVex.Transport;
    using belriVex.Transport.ViewModel;
    using belriVex.Web.Models;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Web.Mvc;
    public class OrdenTrabajoController : AppController
    {
        /// <summary>
        /// Services injected through the constructor; each is assigned once there and only read
        /// afterwards. _proveedorService is typed IClienteService and is the one used for every
        /// client lookup in this controller.
        /// </summary>
        private ICotizacionRequerimientoService cotizacionRequerimientoService;
        private IOrdenCompraService ordenCompraService;
        private IOrdenCompraBienServicioService ordenCompraBienServicioService;
        private IFormaPagoService _formaPagoService;
        private IMonedaService _monedaService;
        private IClienteService _proveedorService;
        private IAlmacenService _almacenService;
        private IImpuestoService _impuestoService;
        private IEstadoOperacionService _estadoOperacionService;
        private IFormaVentaService _formaVentaService;
        private IBienAlmacenService bienAlmacenService;
        private ICotizacionRequerimientoBienService cotizacionRequerimientoBienService;
        private IUnidadMedidaService unidadMedidaService;
        private IMarcaService marcaService;
        private ISerieService serieService;
        private IDocumentoComercialService documentoComercialService;
        private IBienPrecioService bienPrecioService;
        private IVehiculoService vehiculoService;
        private IDireccionService direccionService;
        private IPaisService _paisService;
        private IDepartamentoService departamentoService;
        private IProvinciaService provinciaService;
        private IDistritoService distritoService;

        /// <summary>
        /// usuarioService is not kept in a field here; it only goes to the AppController base
        /// constructor. Every other parameter is stored in its matching field.
        /// </summary>
        public OrdenTrabajoController(IOrdenCompraService ordenCompraService, ICotizacionRequerimientoService cotizacionRequerimientoService, IOrdenCompraBienServicioService ordenCompraBienServicioService,
            IFormaVentaService formaVentaService, ICotizacionRequerimientoBienService cotizacionRequerimientoBienService,
            IFormaPagoService formaPagoService, IClienteService proveedorService, IUsuarioService usuarioService, IImpuestoService impuestoService,
            IMonedaService monedaService, IBienAlmacenService bienAlmacenService, IUnidadMedidaService unidadMedidaService, IAlmacenService almacenService,
            IMarcaService marcaService, ISerieService serieService, IDocumentoComercialService documentoComercialService, IVehiculoService vehiculoService,
            IEstadoOperacionService estadoOperacionService, IBienPrecioService bienPrecioService, IDireccionService direccionService, IPaisService _paisService
            , IDepartamentoService departamentoService, IProvinciaService provinciaService, IDistritoService distritoService)

            : base(usuarioService)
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
            this.vehiculoService = vehiculoService;
            this.direccionService = direccionService;
            this._paisService = _paisService;
            this.departamentoService = departamentoService;
            this.provinciaService = provinciaService;
            this.distritoService = distritoService;

            this._formaPagoService = formaPagoService;
            this._formaVentaService = formaVentaService;
            this._monedaService = monedaService;
            this._proveedorService = proveedorService;
            this._almacenService = almacenService;
            this._impuestoService = impuestoService;
            this._estadoOperacionService = estadoOperacionService;
        }

        /// <summary>
        /// Opens the work-order tray. The drop-down lists must be in ViewBag before the partial
        /// view renders, so they are loaded first.
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            // Runs synchronously even though it has an Async suffix, so the ViewBag lists are
            // complete when PartialView is returned.
            PopulateDropListAsync();
            return PartialView();
        }

        /// <summary>
        /// Builds the tray grid. Each filter is added only when non-empty, so an omitted filter
        /// places no key in criteria at all rather than an empty value.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaInicio, string fechaFinal, string razonSocial, string estadoOperacionId)
        {
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            try
            {
                if (!String.IsNullOrEmpty(codigo))
                {
                    criteria.Add("codigo", codigo);
                }

                if (!String.IsNullOrEmpty(fechaInicio))
                {
                    criteria.Add("fechaInicio", fechaInicio);
                }

                if (!String.IsNullOrEmpty(fechaFinal))
                {
                    criteria.Add("fechaFinal", fechaFinal);
                }

                if (!String.IsNullOrEmpty(razonSocial))
                {
                    criteria.Add("razonSocial", razonSocial);
                }

                if (!String.IsNullOrEmpty(estadoOperacionId))
                {
                    // The parameter is sent under the key "estadoOperacion". EstadoOperacionList
                    // in PopulateDropListAsync uses trimmed state codes as option values, so a
                    // filter taken from that list carries a code, not a numeric id.
                    criteria.Add("estadoOperacion", estadoOperacionId);
                }

                // Always added, and it is the same literal CargarPedidoDTO stamps on saved orders,
                // so only work orders reach this grid.
                criteria.Add("tipoOperacion", "T");

                // Each returned order must carry EstadoOperacionDTO, ClienteDTO and MonedaDTO,
                // since the projection reads them without null checks; only FormaPagoDTO may be
                // missing, and it then yields an empty string.
                var lista = ordenCompraService.ListarOrdenCompra(criteria);
                // Row ids are a 1-based counter, not order ids. The query is lazy, so index++ runs
                // when the JSON serializer enumerates rows; three orders give ids 1, 2 and 3.
                int index = 1;
                // page and total are fixed at 1 and records is the full count, so every matching
                // order is sent in one page. Dates are formatted dd/MM/yyyy; FechaEntrega goes
                // through Convert.ToDateTime before formatting.
                var Jquery = new
                {
                    page = 1,
                    total = 1,
                    records = lista.Count(),
                    rows = from f in lista.AsEnumerable()
                           select new
                           {
                               // Row number consumed by the grid; the real key travels inside cell
                               // as OrdenCompraId.
                               id = index++,
                               cell = new
                               {
                                   f.OrdenCompraId,
                                   f.Codigo,
                                   f.NumeroCotizacion,
                                   EstadoOperacionCodigo = f.EstadoOperacionDTO.Codigo.Trim(),
                                   EstadoOperacionDesc = f.EstadoOperacionDTO.Nombre,
                                   FormaPago = f.FormaPagoDTO == null ? string.Empty : f.FormaPagoDTO.Nombre,
                                   FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                   FechaEntrega = Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy"),
                                   f.ClienteDTO.NumeroDocumento,
                                   f.ClienteDTO.RazonSocial,
                                   f.MonedaDTO.Simbolo,
                                   f.Cantidad,
                                   f.TotalImpuesto,
                                   f.MontoTotal
                               }
                           }
                };

                return Json(Jquery);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Read-only detail grid for one order, returning item code, description, unit, quantities,
        /// weights and amounts.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalle(string ordenCompraId)
        {
            Dictionary<string, object> criteria = new Dictionary<string, object>();

            try
            {
                // With no ordenCompraId the criteria stay empty and the item service receives no
                // order filter.
                if (!String.IsNullOrEmpty(ordenCompraId))
                {
                    criteria.Add("ordenCompraId", ordenCompraId);
                }

                var lista = ordenCompraBienServicioService.ListarOrdenCompra(criteria);
                int index = 1;
                // Descripcion falls back to the product's own description when the item's is null
                // or empty, and UnidadMedidaId falls back to the product's unit when the item has
                // none. An item with Descripcion "" whose product reads "FILTRO" shows "FILTRO".
                var Jquery = new
                {
                    page = 1,
                    total = 1,
                    records = lista.Count(),
                    rows = from f in lista.AsEnumerable()
                           select new
                           {
                               // Same 1-based numbering as in ListarBandeja.
                               id = index++,
                               cell = new
                               {
                                   f.OrdenCompraBienId,
                                   f.BienServicioDTO.Codigo,
                                   Descripcion = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                   UnidadMedidaId = f.UnidadMedidaId == null ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                   f.UnidadMedidaDTO.Nombre,
                                   f.Cantidad,
                                   f.PesoNeto,
                                   f.PesoBruto,
                                   f.ValorUnitario,
                                   f.ImporteTotal
                               }
                           }
                };

                return Json(Jquery);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same query as ListarDetalle but returns the ids and discount fields needed for editing.
        /// Its cell keys (OrdenCompraBienId, OrdenCompraId, BienServicioId, Descripcion,
        /// UnidadMedidaId, MarcaId, Cantidad, the discount fields, ValorUnitario, ImporteTotal) are
        /// the keys ListPedidoItem reads back on save.
        /// </summary>
        [HttpPost]
        public ActionResult ListarItem(string ordenCompraId)
        {
            Dictionary<string, object> criteria = new Dictionary<string, object>();

            try
            {
                if (!String.IsNullOrEmpty(ordenCompraId))
                {
                    criteria.Add("ordenCompraId", ordenCompraId);
                }

                var lista = ordenCompraBienServicioService.ListarOrdenCompra(criteria);
                int index = 1;
                // Description and unit use the same fallback to the product values as in
                // ListarDetalle.
                var Jquery = new
                {
                    page = 1,
                    total = 1,
                    records = lista.Count(),
                    rows = from f in lista.AsEnumerable()
                           select new
                           {
                               id = index++,
                               cell = new
                               {
                                   f.OrdenCompraBienId,
                                   f.OrdenCompraId,
                                   f.BienServicioId,
                                   f.BienServicioDTO.Codigo,
                                   Descripcion = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                                   UnidadMedidaId = f.UnidadMedidaId == null ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                                   f.MarcaId,
                                   f.Cantidad,
                                   f.PorcentajeDescuento,
                                   f.ValorDescuento,
                                   f.PesoNeto,
                                   f.PesoBruto,
                                   f.ValorUnitario,
                                   f.ImporteDescuento,
                                   f.ImporteTotal
                               }
                           }
                };

                return Json(Jquery);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Product search for the picker. Code, brand and description filters are optional, but the
        /// current warehouse from GetAlmacenId is always added, so only stock of that warehouse is
        /// listed.
        /// </summary>
        [HttpPost]
        public ActionResult ListarProducto(string codigo, string marca, string descripcion)
        {
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            try
            {
                if (!String.IsNullOrEmpty(codigo))
                {
                    criteria.Add("codigo", codigo);
                }

                if (!String.IsNullOrEmpty(marca))
                {
                    criteria.Add("marca", marca);
                }

                if (!String.IsNullOrEmpty(descripcion))
                {
                    criteria.Add("descripcion", descripcion);
                }
                criteria.Add("almacenId", GetAlmacenId());
                var lista = bienAlmacenService.ListarBienAlmacen(criteria);
                int index = 1;
                // The brand name comes through MarcaDTO?. and is null for a product without a
                // brand; the unit is sent as its abbreviation.
                var Jquery = new
                {
                    page = 1,
                    total = 1,
                    records = lista.Count(),
                    rows = from f in lista.AsEnumerable()
                           select new
                           {
                               id = index++,
                               cell = new
                               {
                                   f.BienServicioId,
                                   f.BienServicioDTO.Codigo,
                                   f.BienServicioDTO.Descripcion,
                                   f.BienServicioDTO.MarcaDTO?.Nombre,
                                   f.BienServicioDTO?.UnidadMedidaDTO.Abreaviatura,
                               }
                           }
                };

                return Json(Jquery);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists quotations for the current warehouse only; there are no other filters.
        /// </summary>
        [HttpPost]
        public ActionResult ListarCotizacion()
        {
            try
            {
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("almacenId", GetAlmacenId());
                var lista = cotizacionRequerimientoService.ListarCotizacion(criteria);
                int index = 1;
                // Both dates use dd/MM/yyyy, matching the tray grid, and ClienteDTO must be
                // present on each quotation.
                var Jquery = new
                {
                    page = 1,
                    total = 1,
                    records = lista.Count(),
                    rows = from f in lista.AsEnumerable()
                           select new
                           {
                               id = index++,
                               cell = new
                               {
                                   f.CotizacionRequerimientoId,
                                   f.Codigo,
                                   f.ClienteDTO.NumeroDocumento,
                                   f.ClienteDTO.RazonSocial,
                                   FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                   FechaEntrega = Convert.ToDateTime(f.FechaEntrega).ToString("dd/MM/yyyy")
                               }
                           }
                };
                return Json(Jquery);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Prepares the order form. editAction "1" builds a new order with defaults, "2" loads an
        /// existing one; any other value returns an empty OrdenCompraDTO with IsNew still true.
        /// </summary>
        [AjaxRequest]
        [HttpGet]
        public ActionResult Create(string editAction, string ordenCompraId)
        {
            OrdenCompraDTO ordenCompra = new OrdenCompraDTO();
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            try
            {
                PopulateDropListAsync();
                // Default for the view; only the edit branch turns it off.
                ViewBag.IsNew = true;
                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nueva Orden de Trabajo";
                        // A new order starts with emission and delivery set to the current server
                        // time.
                        ordenCompra.FechaEmision = DateTime.Now;
                        ordenCompra.FechaEntrega = DateTime.Now;
                        ordenCompra.EditAction = editAction;
                        // Default commercial document looked up by code "204", the same code
                        // PopulateDropListAsync uses to filter SerieList, so the series offered
                        // match this document. A missing record makes the dereference throw.
                        ordenCompra.DocumentoComercialId = documentoComercialService.GetDocumentoComercial("204").DocumentoComercialId;
                        ordenCompra.AlmacenId = GetAlmacenId();
                        ordenCompra.ValorImpuesto = ImpuestoNacional();

                        // Default currency looked up by code; GetMoneda must find it, or the
                        // MonedaId read throws.
                        criteria.Add("codigo", "PEN");
                        ordenCompra.MonedaId = _monedaService.GetMoneda(criteria).MonedaId;

                        // A fresh dictionary is needed because Dictionary.Add throws
                        // ArgumentException on a second "codigo" key.
                        criteria = new Dictionary<string, object>();
                        criteria.Add("codigo", "S");
                        ordenCompra.ImpuestoId = _impuestoService.GetImpuesto(criteria).ImpuestoId;

                        // Default payment method by code "008"; the result is dereferenced without
                        // a null check.
                        ordenCompra.FormaPagoId = _formaPagoService.GetFormaPago("008").FormaPagoId;

                        ordenCompra.ValorImpuesto = ImpuestoNacional();
                        break;
                    case "2":
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Orden de Trabajo";
                        // Convert.ToInt32 turns a null ordenCompraId into 0 and throws
                        // FormatException on non-numeric text. The loaded order replaces the empty
                        // DTO created above.
                        ordenCompra = ordenCompraService.OrdenCompraGetById(Convert.ToInt32(ordenCompraId));
                        // Copies the client's document number and street into the form fields;
                        // this needs ClienteDTO to be loaded with the order.
                        ordenCompra.NumeroRuc = ordenCompra.ClienteDTO.NumeroDocumento;
                        ordenCompra.Direccion = ordenCompra.ClienteDTO.NombreVia;
                        ordenCompra.EditAction = editAction;

                        // The address drop-down is seeded with only the order's saved address;
                        // when the order has none, ViewBag.ListaDirecion is not set at all.
                        if (ordenCompra.DireccionProveedorDTO != null)
                        {
                            ViewBag.ListaDirecion = new List<SelectListItem>
                            {
                                new SelectListItem(){ Value = ordenCompra.DireccionId.ToString(), Text = ordenCompra.DireccionProveedorDTO.NombreDireccion}
                            };
                        }
                        // The client drop-down holds only this order's client, found through
                        // ListarCliente.
                        ListarCliente(Convert.ToInt32(ordenCompra.ClienteId));
                        ordenCompra.ValorImpuesto = ImpuestoNacional();
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Both branches fall through to the same partial view with whatever DTO was built.
            return PartialView(ordenCompra);
        }

        /// <summary>
        /// Fills ViewBag.ListarCliente with the clients returned for this id, headed by the
        /// "Seleccionar" first element.
        /// </summary>
        private void ListarCliente(int id)
        {
            IEnumerable<ClienteDTO> lista = _proveedorService.BuscarPorCodigo(id);
            ViewBag.ListarCliente = WebHelper.ToSelectListItem(lista, x => x.ClienteId.ToString(), x => x.RazonSocial, SelectListFirstElementType.Seleccionar, string.Empty);
        }

        [HttpGet]
        public ActionResult ProductoEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Client autocomplete. The tipoProveedor "C" criterion goes with the typed text, and Text
        /// joins document number and name with a space, so document "10456" and name "TALLER SUR"
        /// show as "10456 TALLER SUR".
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("query", query);
                criteria.Add("tipoProveedor", "C");
                var lista = await _proveedorService.ListarProveedor(criteria);
                var data = lista.Select(f => new { Id = f.ClienteId, Text = f.NumeroDocumento + " " + f.RazonSocial });
                jsonResult.data = data;
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns only the first client matching the document number; with no match, data is null
        /// rather than an empty list.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                var lista = await _proveedorService.BuscarPorRuc(numeroRuc);
                var data = lista.Select(f => new
                {
                    f.ClienteId,
                    f.NumeroDocumento,
                    f.RazonSocial,
                    f.NombreVia
                });
                jsonResult.data = data.FirstOrDefault();
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same shape as BuscarPorRuc but looks up by client id through the ListarProveedor(int)
        /// overload; data is null when nothing is found.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                var lista = await _proveedorService.ListarProveedor(id);
                var data = lista.Select(f => new
                {
                    f.ClienteId,
                    f.NumeroDocumento,
                    f.RazonSocial,
                    f.NombreVia
                });
                jsonResult.data = data.FirstOrDefault();
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /*populate*/
        private void PopulateDropListAsync()
        {
            // One empty criteria dictionary is shared by the six unfiltered SearchFor calls, none
            // of which adds keys to it, so each list is loaded unfiltered.
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            var formaPagoList = _formaPagoService.SearchFor(criteria).Cast<FormaPagoDTO>().ToList();
            ViewBag.FormaPago = WebHelper.ToSelectListItem(formaPagoList, x => x.FormaPagoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            var docComercial = documentoComercialService.SearchFor(criteria).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = WebHelper.ToSelectListItem(docComercial, x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            var almacen = _almacenService.SearchFor(criteria).Cast<AlmacenDTO>().ToList();
            ViewBag.almacenList = WebHelper.ToSelectListItem(almacen, x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            var moneda = _monedaService.SearchFor(criteria).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = WebHelper.ToSelectListItem(moneda, x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            var impuesto = _impuestoService.SearchFor(criteria).Cast<ImpuestoDTO>().ToList();
            ViewBag.ImpuestoList = WebHelper.ToSelectListItem(impuesto, x => x.ImpuestoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            var estadoOperacion = _estadoOperacionService.SearchFor(criteria).Cast<EstadoOperacionDTO>().ToList();
            // States use the trimmed Codigo as option value instead of the id, matching the
            // trimmed EstadoOperacionCodigo in the tray grid and the state filter in
            // ListarBandeja.
            ViewBag.EstadoOperacionList = WebHelper.ToSelectListItem(estadoOperacion, x => x.Codigo.Trim(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            // A new dictionary carries the warehouse and document code "204"; this same criteria
            // object is then passed to ListarVehiculo too, so the vehicle query receives both
            // keys.
            criteria = new Dictionary<string, object>();
            criteria.Add("almacenId", GetAlmacenId());
            criteria.Add("codigo", "204");
            IEnumerable<SerieDTO> serie = serieService.ListarSerie(criteria);
            // Series differ from the other lists: first element type Ninguno and an extra true
            // argument to ToSelectListItem.
            ViewBag.SerieList = WebHelper.ToSelectListItem(serie, x => x.SerieId.ToString(), x => x.NumeroSerie, SelectListFirstElementType.Ninguno, string.Empty, true);

            IEnumerable<VehiculoDTO> listVehiculo = vehiculoService.ListarVehiculo(criteria);
            ViewBag.ListaVehiculo = WebHelper.ToSelectListItem(listVehiculo, x => x.VehiculoId.ToString(), x => x.NumeroPlaca, SelectListFirstElementType.Seleccionar, string.Empty);
        }

        /// <summary>
        /// Opens a blank address form with the location drop-downs preloaded.
        /// </summary>
        [HttpGet]
        public ActionResult DireccionEdit()
        {
            DireccionClienteDTO direccion = new DireccionClienteDTO();

            ViewBag.IsNew = true;

            ListarUbigeo();

            return PartialView(direccion);
        }

        /// <summary>
        /// Loads cascading location lists: countries, then departments of the first country,
        /// provinces of the first department and districts of the first province. filters
        /// accumulates keys, so the district query receives paisId, departamentoId and provinciaId.
        /// Any empty level makes FirstOrDefault return null and the next line throw
        /// NullReferenceException.
        /// </summary>
        private void ListarUbigeo()
        {
            Dictionary<string, object> filters = new Dictionary<string, object>();
            var lista = _paisService.SearchFor(filters);
            ViewBag.PaisList = WebHelper.ToSelectListItem(lista, x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            filters.Add("paisId", lista.FirstOrDefault().PaisId);
            var listaDepartamento = departamentoService.SearchFor(filters);
            ViewBag.DepartamentoList = WebHelper.ToSelectListItem(listaDepartamento, x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            filters.Add("departamentoId", listaDepartamento.FirstOrDefault().DepartamentoId);
            var listaProvincia = provinciaService.SearchFor(filters);
            ViewBag.ProvinciaList = WebHelper.ToSelectListItem(listaProvincia, x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

            filters.Add("provinciaId", listaProvincia.FirstOrDefault().ProvinciaId);
            var listaDistrito = distritoService.SearchFor(filters);
            ViewBag.DistritoList = WebHelper.ToSelectListItem(listaDistrito, x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);

        }

        /// <summary>
        /// Saves a work order from three JSON strings: Header, Detail (totals) and Row (items).
        /// Request validation is off so markup inside the posted strings is not rejected, and an
        /// anti-forgery token must accompany the post.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            OrdenCompraDTO ordenCompra = new OrdenCompraDTO();

            try
            {
                // The header is built before the rows are attached; both helpers throw on a
                // missing key or a bad number, and that lands in the catch below.
                ordenCompra = CargarPedidoDTO(collection);
                ordenCompra.OrdenCompraBienServicioList = ListPedidoItem(collection);

                // Only "1" inserts and "2" updates; any other EditAction makes no service call and
                // returns a response with no message.
                switch (collection.EditAction)
                {
                    case "1":
                        await ordenCompraService.InsertarOrdenTrabajo(ordenCompra);
                        jsonResult.message = "Grabado satisfactoriamente.";
                        break;

                    case "2":
                        await ordenCompraService.ActualizarOrdenTrabajo(ordenCompra);
                        jsonResult.message = "Actualizado satisfactoriamente.";
                        break;   
                }
            }
            catch (Exception ex)
            {
                // Unlike most actions here, failures are returned as success = false with the
                // exception message instead of being rethrown.
                jsonResult.success = false;
                jsonResult.message = ex.Message;
            }
            return Json(jsonResult);
        }

        /// <summary>
        /// Builds a FormaCancelacionDTO from the Detail JSON. All six keys are required, since the
        /// dictionary indexer throws KeyNotFoundException for an absent key, and each value must
        /// convert to its number or date type.
        /// </summary>
        private FormaCancelacionDTO FormaPagoDTO(JsonHeader collection)
        {
            var detail = WebHelper.JsonToDictionary(collection.Detail);

            FormaCancelacionDTO formaCancelacion = new FormaCancelacionDTO()
            {
                FormaVentaId = Convert.ToInt32(detail["FormaVentaId"]),
                FechaVencimiento = Convert.ToDateTime(detail["FechaVencimiento"]),
                NumeroDias = Convert.ToDecimal(detail["NumeroDias"]),
                ValorTotal = Convert.ToDecimal(detail["ValorTotal"]),
                MontoPago = Convert.ToDecimal(detail["MontoPago"]),
                MontoVuelto = Convert.ToDecimal(detail["MontoVuelto"])
            };
            return formaCancelacion;
        }

        /// <summary>
        /// Maps Header and Detail JSON into an OrdenCompraDTO. Keys read through the indexer are
        /// required; only DireccionId and VehiculoId are optional.
        /// </summary>
        private OrdenCompraDTO CargarPedidoDTO(JsonHeader collection)
        {
            OrdenCompraDTO ordenCompra = new OrdenCompraDTO();
            var header = WebHelper.JsonToDictionary(collection.Header);
            var detail = WebHelper.JsonToDictionary(collection.Detail);

            // The id is read only on edit; a new order keeps the default OrdenCompraId so the
            // insert path does not use a client value.
            if (collection.EditAction == "2")
            {
                ordenCompra.OrdenCompraId = Convert.ToInt32(header["OrdenCompraId"]);
            }

            // Marks the record as a work order; ListarBandeja filters on this same value.
            ordenCompra.TipoOperacion = "T";
            ordenCompra.SerieId = Convert.ToInt32(header["SerieId"]);
            ordenCompra.DocumentoComercialId = Convert.ToInt32(header["DocumentoComercialId"]);
            ordenCompra.Codigo = header["Codigo"].ToString();
            ordenCompra.NumeroCotizacion = header["NumeroCotizacion"].ToString();
            ordenCompra.AlmacenId = Convert.ToInt32(header["AlmacenId"]);
            // FechaEmision uses the thread culture through Convert.ToDateTime while FechaEntrega
            // below is parsed with the invariant culture, so each field must arrive in a format
            // its parser accepts.
            ordenCompra.FechaEmision = Convert.ToDateTime(header["FechaEmision"]);
            ordenCompra.FechaEntrega = DateTime.Parse(header["FechaEntrega"], CultureInfo.InvariantCulture);
            ordenCompra.FormaPagoId = Convert.ToInt32(header["FormaPagoId"]);
            ordenCompra.ClienteId = Convert.ToInt32(header["ClienteId"]);
            ordenCompra.MonedaId = Convert.ToInt32(header["MonedaId"]);
            ordenCompra.ImpuestoId = Convert.ToInt32(header["ImpuestoId"]);
            ordenCompra.LugarEntrega = header["Direccion"].ToString();
            ordenCompra.Observacion = header["Observacion"].ToString();
            // State is always reset to PENDIENTE, on both insert and update.
            ordenCompra.EstadoOperacionId = EstadoOperacion(EstadoOperacionConstant.PENDIENTE);
            // Period and personnel come from the base controller, never from the posted JSON.
            ordenCompra.PeriodoEmpresaId = GetPeriodoEmpresaId();
            ordenCompra.PersonalId = GetPersonalUsuarioId();
            ordenCompra.ConceptoMovimientoId = null;

            // Optional keys: when absent, DireccionId and VehiculoId keep their defaults on the
            // new DTO.
            if (header.ContainsKey("DireccionId"))
            {
                ordenCompra.DireccionId = Convert.ToInt32(header["DireccionId"]);
            }

            if (header.ContainsKey("VehiculoId"))
            {
                ordenCompra.VehiculoId = Convert.ToInt32(header["VehiculoId"]);
            }
            // These three keys are read without a ContainsKey check, so the header must contain
            // them even when empty.
            ordenCompra.PlacaVehiculo = Convert.ToString(header["PlacaVehiculo"]);
            ordenCompra.MarcaVehiculo = Convert.ToString(header["MarcaVehiculo"]);
            ordenCompra.TrabajoRealizado = Convert.ToString(header["TrabajoRealizado"]);

            /*DETALLE COMPRA*/
            ordenCompra.SubTotal = Convert.ToDecimal(detail["SubTotal"]);
            // Totals are taken as the client computed them; nothing here recomputes them from the
            // rows.
            ordenCompra.Descuento = Convert.ToDecimal(detail["Descuento"]);
            ordenCompra.TotalExonerado = Convert.ToDecimal(detail["TotalExonerado"]);
            ordenCompra.TotalInafecto = Convert.ToDecimal(detail["TotalInafecto"]);
            ordenCompra.TotalImpuesto = Convert.ToDecimal(detail["TotalImpuesto"]);
            ordenCompra.MontoTotal = Convert.ToDecimal(detail["MontoTotal"]);

            // Runs after every field is set, just before the DTO is returned.
            this.AuditDTO(ordenCompra);
            return ordenCompra;
        }

        /// <summary>
        /// Turns a state code into its EstadoOperacionId; an unknown code makes the property read
        /// throw.
        /// </summary>
        private int EstadoOperacion(string codigo)
        {
            var estadoOperacion = _estadoOperacionService.EstadoOperacion(codigo);
            return estadoOperacion.EstadoOperacionId;
        }

        /// <summary>
        /// Converts the Row JSON array into item DTOs, one per element, in the posted order; an
        /// empty array gives an empty list. Every key must be present and numeric fields must
        /// parse: Convert.ToInt32("") throws FormatException, so one blank MarcaId aborts the whole
        /// save and Create reports the error.
        /// </summary>
        private List<OrdenCompraBienServicioDTO> ListPedidoItem(JsonHeader collection)
        {
            var ordenCompraItemList = new List<OrdenCompraBienServicioDTO>();
            var pedidoItemList = WebHelper.JsonToArrayDictionary(collection.Row);
           
            foreach (var item in pedidoItemList)
            {
                var ordenCompraItem = new OrdenCompraBienServicioDTO
                {
                    OrdenCompraBienId = Convert.ToInt32(item["OrdenCompraBienId"]),
                    OrdenCompraId = Convert.ToInt32(item["OrdenCompraId"]),
                    BienServicioId = Convert.ToInt32(item["BienServicioId"]),
                    Descripcion = Convert.ToString(item["Descripcion"]),
                    UnidadMedidaId = Convert.ToInt32(item["UnidadMedidaId"]),
                    MarcaId = Convert.ToInt32(item["MarcaId"]),
                    Cantidad = Convert.ToDecimal(item["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(item["ValorUnitario"]),
                    PorcentajeDescuento = Convert.ToDecimal(item["PorcentajeDescuento"]),
                    ValorDescuento = Convert.ToDecimal(item["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(item["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(item["ImporteTotal"]),
                    Estado = EstadoConstante.ACTIVO
                };

                // Audit data is applied to each item as it is built, before it joins the list.
                AuditDTO(ordenCompraItem);
                ordenCompraItemList.Add(ordenCompraItem);
            }
            return ordenCompraItemList;
        }

        /// <summary>
        /// Payment dialog: expiry defaults to now, and the options come from the FormaVenta service
        /// but are exposed as ViewBag.FormaPagoList.
        /// </summary>
        [HttpGet]
        public ActionResult FormaPagoEdit()
        {
            Dictionary<string, object> criteria = new Dictionary<string, object>();

            FormaCancelacionDTO formaCancelacion = new FormaCancelacionDTO()
            {
                FechaVencimiento = DateTime.Now
            };

            var lista = _formaVentaService.SearchFor(criteria).Cast<FormaVentaDTO>().ToList();
            ViewBag.FormaPagoList = WebHelper.ToSelectListItem(lista, x => x.FormaVentaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccionar, string.Empty);
            return PartialView(formaCancelacion);
        }

        /// <summary>
        /// Copies a quotation into a new work order. The quotation is found by the code string,
        /// then its items by its id. A missing quotation makes the dereference throw, which is
        /// rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult GetCotizacion(string cotizacion)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                var cotizacionDTO = cotizacionRequerimientoService.CotizacionRequerimiento(cotizacion);
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("cotizacionRequerimientoId", cotizacionDTO.CotizacionRequerimientoId);
                var lista = cotizacionRequerimientoBienService.SearchFor(criteria);
                // FechaEntrega uses the default ToString of the current culture, not dd/MM/yyyy.
                // Row keys differ from ListPedidoItem's: the unit is U_Id and there is no
                // OrdenCompraBienId, so the client must map them before saving. Description and
                // unit fall back to the product values as elsewhere.
                var detalle = new
                {
                    data = new
                    {
                        ClienteId = cotizacionDTO.ClienteId,
                        RazonSocial = cotizacionDTO.ClienteDTO.RazonSocial,
                        Direccion = cotizacionDTO.ClienteDTO.NombreVia,
                        NumeroDocumento = cotizacionDTO.ClienteDTO.NumeroDocumento,
                        FechaEntrega = Convert.ToDateTime(cotizacionDTO.FechaEntrega).ToString(),
                        FormaPagoId = cotizacionDTO.FormaPagoId,
                        MonedaId = cotizacionDTO.MonedaId,
                        ImpuestoId = cotizacionDTO.ImpuestoId,
                        AlmacenId = cotizacionDTO.AlmacenId,
                        SubTotal = cotizacionDTO.SubTotal,
                        Descuento = cotizacionDTO.Descuento,
                        TotalInafecto = cotizacionDTO.TotalInafecto,
                        TotalExonerado = cotizacionDTO.TotalExonerado,
                        TotalImpuesto = cotizacionDTO.TotalImpuesto,
                        MontoTotal = cotizacionDTO.MontoTotal
                    },
                    row = lista.Cast<CotizacionRequerimientoBienDTO>().ToList().Select(f => new
                    {
                        f.CotizacionRequerimientoId,
                        f.BienServicioDTO.Codigo,
                        f.BienServicioDTO.CodigoComercial,
                        f.BienServicioId,
                        Descripcion = f.Descripcion == string.Empty || f.Descripcion == null ? f.BienServicioDTO.Descripcion : f.Descripcion,
                        U_Id = f.UnidadMedidaId == null ? f.BienServicioDTO.UnidadMedidaId : f.UnidadMedidaId,
                        f.MarcaId,
                        f.Cantidad,
                        f.PesoNeto,
                        f.PesoBruto,
                        f.PorcentajeDescuento,
                        f.ValorDescuento,
                        f.ImporteDescuento,
                        f.ValorUnitario,
                        f.ImporteTotal
                    })
                };

                jsonResult.data = detalle;
                return Json(jsonResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult GetDireccion(string query)
        {
            try
            {
                return Json(string.Empty);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Product prices for the work-order form. Request validation is off for the posted view
        /// model.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public async Task<ActionResult> ListarBienPrecio(BienPrecioViewModel viewModel)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                // Overwrites any client-sent warehouse with the session warehouse before querying.
                viewModel.almacenId = GetAlmacenId();
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("bienPrecio", viewModel);
                // The whole view model travels as a single "bienPrecio" criterion.
                var data = await (bienPrecioService.ListarBienPreciosOT(criteria));
                jsonResult.data = data;
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Errors become success = false with the message, returned by the final Json call
                // without AllowGet.
                jsonResult.message = ex.Message;
                jsonResult.success = false;
            }
            return Json(jsonResult);
        }

        /// <summary>
        /// Units as id/text pairs; unlike most lookups here, the list is returned directly rather
        /// than wrapped in JsonResultMessage.
        /// </summary>
        [HttpPost]
        public JsonResult ListUnidadMedida()
        {
            var jsonResult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                var lista = unidadMedidaService.ListarUnidadMedida(criteria);

                var jsonString = lista.AsEnumerable().Select(f => new
                {
                    id = f.UnidadMedidaId,
                    text = f.Nombre

                });
                return Json(jsonString);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves a client address: ClienteId comes from Header, everything else from Detail.
        /// </summary>
        [HttpPost]
        public ActionResult GuardarDirecion(JsonHeader collection)
        {
            Dictionary<string, string> header = WebHelper.JsonToDictionary(collection.Header);
            Dictionary<string, string> detail = WebHelper.JsonToDictionary(collection.Detail);

            JsonResultMessage jsonResult = new JsonResultMessage();
            DireccionClienteDTO direccion = new DireccionClienteDTO();
            try
            {
                direccion.ClienteId = Convert.ToInt32(header["ClienteId"]);
                direccion.DireccionId = Convert.ToInt32(detail["DireccionId"]);
                // The name is stored upper-cased in the current culture and the reference trimmed;
                // the district id is read from the "DistritoContactoId" key.
                direccion.NombreDireccion = detail["NombreDireccion"].ToUpper().ToString();
                direccion.Referencia = detail["Referencia"].Trim();
                direccion.DistritoId = Convert.ToInt32(detail["DistritoContactoId"]);
                direccion.Estado = EstadoConstante.ACTIVO;

                // Fiscal is optional in the payload and defaults to "0" when absent.
                if (detail.ContainsKey("Fiscal"))
                {
                    direccion.Fiscal = detail["Fiscal"].Trim();
                }
                else
                {
                    direccion.Fiscal = "0";
                }

                // Only "1" creates; every other EditAction value updates.
                if (collection.EditAction == "1")
                {
                    direccionService.Create(direccion);
                }
                else
                {
                    direccionService.Update(direccion);
                }
                jsonResult.message = "Direccion grabado satisfactoriamente.";
                return Json(jsonResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Addresses of one client. The id is passed as the raw string under a "ClienteId" key,
        /// capitalised unlike the other criteria keys.
        /// </summary>
        [HttpPost]
        public ActionResult GetDirecciones(string ClienteId)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("ClienteId", ClienteId);
                var lista = direccionService.ListarDireccion(criteria);
                var data = lista.Select(f => new
                {
                    f.DireccionId,
                    f.NombreDireccion,
                    f.Referencia,
                });
                jsonResult.data = data;
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Brands as SelectListItem objects, so the client reads Value and Text.
        /// </summary>
        [HttpPost]
        public ActionResult ListarMarca()
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                var lista = marcaService.ListarMarca(criteria);
                var data = lista.Select(x => new SelectListItem()
                {
                    Value = x.MarcaId.ToString(),
                    Text = x.Nombre
                });
                jsonResult.data = data;
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the quotation picker dialog with no model.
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
        /// Vehicle lookup; vehiculoId is passed as received, possibly null or empty, and every
        /// match is returned with plate, certificate and brand.
        /// </summary>
        [HttpPost]
        public ActionResult ListarVehiculo(string vehiculoId)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("vehiculoId", vehiculoId);
                var lista = vehiculoService.ListarVehiculo(criteria);
                var data = lista.Select(f => new
                {
                    f.VehiculoId,
                    f.NumeroPlaca,
                    f.Constancia,
                    f.Marca,
                });
                jsonResult.data = data;
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
