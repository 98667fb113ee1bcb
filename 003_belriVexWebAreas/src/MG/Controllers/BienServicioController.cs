/*
 * Serves the MG area's goods-and-services catalogue screens in ASP.NET MVC: partial views for the
 * list page and the create/edit form, DataTables-shaped JSON for the item, supplier and price
 * grids, and id/text JSON for lookup boxes. The GET Create action chooses defaults or loads an
 * existing item by EditAction "1" or "2", and ListDropList fills the form's ViewBag select lists.
 * The POST Create action turns the posted JSON header into a DTO through CargarProductoDTO, calls
 * AuditDTO, and inserts or updates on the same EditAction codes. The constructor stores the
 * injected services in fields that every action only reads.
 */
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Services;
using belriVex.Transport;
using belriVex.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Threading.Tasks;
using belriVex.Service;
using belriVex.Common;


namespace belriVex.Web.Areas.MG.Controllers
{
    public class BienServicioController : AppController
    {
        /// <summary>
        /// Services set once in the constructor and only read afterwards. _proveedorService is
        /// typed IClienteService and handles supplier lists and supplier lookups.
        /// </summary>
        private IBienServicioService bienServicioService;
        private IAlmacenService almacenService;
        private ICategoriaService _categoriaService;
        private IClienteService _proveedorService;
        private ITipoExistenciaService _tipoExistenciaService;

        private IMonedaService _monedaService;
        private ITipoBienService _tipoBienService;
        private ILineaService _lineaService;
        private IUnidadMedidaService unidadMedidaService;
        private IBienPrecioService bienPrecioService;
        private IPlanContableService planContableService;
        private IMarcaService marcaService;


        /// <summary>
        /// usuarioService goes only to the AppController base and is not kept in a field here.
        /// </summary>
        public BienServicioController(
            IAlmacenService almacenService,
            ICategoriaService categoriaService,
            IClienteService proveedorService,
            IBienServicioService bienServicioService,
            ITipoExistenciaService tipoExistenciaService,
            IMarcaService marcaService,
            IMonedaService monedaService,
            ITipoBienService tipoBienService,
            ILineaService lineaService, IUsuarioService usuarioService,
            IUnidadMedidaService unidadMedidaService,
            IBienPrecioService bienPrecioService,
            IPlanContableService planContableService) : base(usuarioService)
        {
            this.almacenService = almacenService;
            this.bienServicioService = bienServicioService;
            this.unidadMedidaService = unidadMedidaService;
            this.bienPrecioService = bienPrecioService;
            this.planContableService = planContableService;


            _categoriaService = categoriaService;
            _proveedorService = proveedorService;
            _tipoExistenciaService = tipoExistenciaService;
            this.marcaService = marcaService;
            _monedaService = monedaService;
            _tipoBienService = tipoBienService;
            _lineaService = lineaService;
        }

        /// <summary>
        /// Returns the list page as a partial view, with ViewBag.ListCategoria holding every
        /// category that an unfiltered SearchFor returns.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var categoria = _categoriaService.SearchFor(parametros);

            // Value is the category id as a string, text is its Nombre, and WebHelper is asked for
            // a leading _SELECT element.
            ViewBag.ListCategoria = WebHelper.ToSelectListItem(categoria, x => x.CategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string descripcion, string marca, string proveedor, string categoriaId)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            try
            {
                // Each text filter is added only when non-empty, so a blank box means no filter on
                // that field rather than a match on an empty string.
                if (!string.IsNullOrEmpty(descripcion))
                {
                    parametros.Add("descripcion", descripcion);
                }

                if (!string.IsNullOrEmpty(marca))
                {
                    parametros.Add("marca", marca);
                }
                if (!string.IsNullOrEmpty(proveedor))
                {
                    parametros.Add("proveedor", proveedor);
                }
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    parametros.Add("categoriaId", categoriaId);
                }
                // The warehouse filter is always added, taken from UsuarioAlmacenId() in the base
                // controller, so results are limited to that warehouse.
                parametros.Add("almacenId", UsuarioAlmacenId());
                var lstBienServicio = bienServicioService.ListarBienServicio(parametros);
                // The lambda captures filaIndex and increments it as ToArray enumerates, so rows
                // get NroFila 1, 2, 3… in the order the service returned them.
                var filaIndex = 1;
                var data = new
                {
                    sEcho = 1,
                    iTotalRecords = 1,
                    iTotalDisplayRecords = lstBienServicio.Count(),
                    aaData = lstBienServicio.AsEnumerable().Select(f => new
                    {
                        NroFila = filaIndex++,
                        DT_RowData = new
                        {
                            _BienServicioId = f.BienServicioId,
                            Codigo = f.Codigo,
                            Categoria = f.CategoriaDTO == null ? string.Empty : f.CategoriaDTO.Nombre,
                            Descripcion = f.Descripcion,
                            Marca = f.MarcaDTO == null ? string.Empty : f.MarcaDTO.Nombre,
                            UnidadMedidaDTO = f.UnidadMedidaDTO.Abreaviatura,
                            StockMinimo = f.StockMinimo,
                            StockMaximo = f.StockMaximo,
                            Costo = f.PrecioUnitario,
                            PrecioVenta = f.PrecioVenta
                        }
                    }).ToArray()
                };

                return Json(data);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult ListarProveedor(string numeroRuc, string razonSocial)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(numeroRuc))
                {
                    parametros.Add("numeroRuc", numeroRuc);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    parametros.Add("razonSocial", razonSocial);
                }

                var lstProveedorF = _proveedorService.SearchFor(parametros).Cast<ClienteDTO>().ToList();

                var filaIndex = 1;
                var data = new
                {
                    sEcho = 1,
                    iTotalRecords = 1,
                    iTotalDisplayRecords = lstProveedorF.Count,
                    aaData = lstProveedorF.OrderByDescending(f => f.FechaCreacion).AsEnumerable().Select(f => new
                    {
                        NroFila = filaIndex++,
                        DT_RowData = new
                        {
                            _ClienteId = f.ClienteId,
                            RazonSocial = f.RazonSocial,
                            Telefono = f.Telefono,
                            Celular = f.Celular
                        }
                    }).ToArray()
                };

                return Json(data);

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult ListarPrecios(string bienServicioId)
        {
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            try
            {
                // The id is added even when null or empty, so the filter key is always sent to the
                // price service.
                parametros.Add("bienServicioId", bienServicioId);

                var listaPrecios = bienPrecioService.SearchFor(parametros).Cast<BienPrecioDTO>().ToList();

                var filaIndex = 1;
                var data = new
                {
                    sEcho = 1,
                    iTotalRecords = 1,
                    iTotalDisplayRecords = listaPrecios.Count,
                    aaData = listaPrecios.OrderByDescending(f => f.FechaCreacion).AsEnumerable().Select(f => new
                    {
                        NroFila = filaIndex++,
                        DT_RowData = new
                        {
                            _BienPrecio = f.BienPrecioId,
                            Descripcion = f.TipoPrecioDTO.Nombre,
                            Margen = f.Margen,
                            PrecioNac = f.PrecioNacional,
                            PrecioDolar = f.PrecioDolares
                        }
                    }).ToArray()
                };

                return Json(data);

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [HttpGet]
        [AjaxRequest]
        public async Task<ActionResult> Create(string editAction, string bienServicioId)
        {
            BienServicioDTO bienServicioDTO = new BienServicioDTO();
            try
            {
                Dictionary<string, object> parametros;
                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nuevo Bienes Servicio";
                        // Default unit of measure is looked up by code "NIU". The null-conditional
                        // leaves UnidadMedidaId null when no unit is found.
                        bienServicioDTO.UnidadMedidaId = unidadMedidaService.FindUnidadMedida("NIU")?.UnidadMedidaId;
                        parametros = new Dictionary<string, object>();
                        // Default currency is the one whose codigo is "PEN", and default brand is
                        // the one returned for "00014".
                        parametros.Add("codigo", "PEN");
                        bienServicioDTO.MonedaId = _monedaService.GetMoneda(parametros).MonedaId;
                        bienServicioDTO.MarcaId = marcaService.GetMarca("00014").MarcaId;
                        break;

                    case "2":
                        ViewBag.Title = "Editar Bienes Servicio";
                        // Convert.ToInt32 turns a null id into 0 and throws FormatException on an
                        // empty or non-numeric string.
                        bienServicioDTO = bienServicioService.GetById(Convert.ToInt32(bienServicioId));
                        if (bienServicioDTO.PlanContableDTO != null)
                        {
                            // When the item has an accounting plan, the form gets a one-entry list
                            // with that plan, so the current value can show without loading the
                            // whole chart.
                            ViewBag.ListaPlanConta = new List<SelectListItem>
                            {
                                new SelectListItem {Value = bienServicioDTO?.PlanContableId.ToString(), Text = bienServicioDTO?.PlanContableDTO.PlanContable}
                            };
                        }
                        // Only in edit mode is the supplier list built, for the item's ClienteId.
                        await ListarDropList(bienServicioDTO);
                        break;
                }
                bienServicioDTO.EditAction = editAction;
                // Runs after the switch, so both new and edit forms get the shared select lists.
                ListDropList();
            }
            catch (Exception ex)
            {
                throw;
            }
            return PartialView(bienServicioDTO);
        }

        /// <summary>
        /// Asks the supplier service for the list tied to the model's ClienteId and puts it in
        /// ViewBag.ProveedorList for the form's supplier dropdown.
        /// </summary>
        private async Task ListarDropList(BienServicioDTO modelo)
        {
            var lstProveedors = await _proveedorService.ListarProveedor(Convert.ToInt32(modelo.ClienteId));
            ViewBag.ProveedorList = WebHelper.ToSelectListItem(lstProveedors, x => x.ClienteId.ToString(), x => x.RazonSocial, SelectListFirstElementType._SELECT, string.Empty);
        }

        /// <summary>
        /// Returns its partial view with no model. Having no verb attribute, it answers any HTTP
        /// method.
        /// </summary>
        public ActionResult ModalEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Fills the ViewBag select lists the form shows: category, existence type, brand,
        /// currency, goods type, line, warehouse and unit of measure. Each one is id-as-string
        /// against name, with a leading _SELECT element.
        /// </summary>
        private void ListDropList()
        {
            // One empty dictionary is passed to every SearchFor here, so none of those calls gets
            // filter parameters.
            Dictionary<string, object> parametros = new Dictionary<string, object>();

            var categoria = _categoriaService.SearchFor(parametros);

            ViewBag.ListCategoria = WebHelper.ToSelectListItem(categoria, x => x.CategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            var tipoExistencia = _tipoExistenciaService.SearchFor(parametros);

            ViewBag.ListExistencia = WebHelper.ToSelectListItem(tipoExistencia, x => x.TipoExistenciaId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            var lstTipoMarcas = marcaService.SearchFor(parametros);

            ViewBag.MarcaList = WebHelper.ToSelectListItem(lstTipoMarcas, x => x.MarcaId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            var lstTipoMoneda = _monedaService.SearchFor(parametros);

            ViewBag.MonedaList = WebHelper.ToSelectListItem(lstTipoMoneda, x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            var lstTipoBien = _tipoBienService.SearchFor(parametros);

            ViewBag.TipoBienList = WebHelper.ToSelectListItem(lstTipoBien, x => x.TipoBienId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            var lstLinea = _lineaService.SearchFor(parametros);

            ViewBag.LineaList = WebHelper.ToSelectListItem(lstLinea, x => x.LineaId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            // Warehouses come from ListarAlmacen with no arguments instead of SearchFor.
            var lstAlmacens = almacenService.ListarAlmacen();
            ViewBag.AlmacenList = WebHelper.ToSelectListItem(lstAlmacens, x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);

            var lstUnidadMedida = unidadMedidaService.SearchFor(parametros);

            ViewBag.UnidadMedidaList = WebHelper.ToSelectListItem(lstUnidadMedida, x => x.UnidadMedidaId.ToString(), x => x.Nombre, SelectListFirstElementType._SELECT, string.Empty);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            BienServicioDTO bienServicioDTO = new BienServicioDTO();
            try
            {
                bienServicioDTO = CargarProductoDTO(collection);
                // AuditDTO runs before the insert or update so the service receives the DTO with
                // it applied.
                AuditDTO(bienServicioDTO);
                // An EditAction other than "1" or "2" saves nothing and sets no message, but still
                // returns the JSON result.
                switch (collection.EditAction)
                {
                    //Agregar Nuevo
                    case "1":
                        bienServicioService.InsertarBienServicio(bienServicioDTO);
                        jsonResultMessage.message = "Grabado satisfactoriamente.";
                        break;

                    //Actualizar
                    case "2":
                        bienServicioService.Update(bienServicioDTO);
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
        /// Maps the posted header JSON to a new BienServicioDTO. Optional ids are set only when
        /// their value is non-empty, and every other field is converted straight from its key.
        /// </summary>
        private BienServicioDTO CargarProductoDTO(JsonHeader collection)
        {
            // The indexer results are passed to string.IsNullOrEmpty, so JsonToDictionary yields
            // string values. That is why the numeric fields go through Convert.
            var JsonBienServicio = WebHelper.JsonToDictionary(collection.Header);

            BienServicioDTO bienServicioDTO = new BienServicioDTO();
            if (collection.EditAction == "2")
            {
                bienServicioDTO.BienServicioId = Convert.ToInt32(JsonBienServicio["BienServicioId"]);
            }

            bienServicioDTO.Codigo = JsonBienServicio["Codigo"].ToString();
            bienServicioDTO.CodigoComercial = JsonBienServicio["CodigoComercial"].ToString();
            bienServicioDTO.Descripcion = JsonBienServicio["Descripcion"].ToString();

            // PlanContableId is set only when the key is present and not empty.
            if (JsonBienServicio.ContainsKey("PlanContableId") && !string.IsNullOrEmpty(JsonBienServicio["PlanContableId"]))
            {
                bienServicioDTO.PlanContableId = Convert.ToInt32(JsonBienServicio["PlanContableId"]);
            }

            // ClienteId, like PlanContableId, is the only optional id that also checks
            // ContainsKey. The other optional ids below need the key present and only skip an
            // empty value.
            if (JsonBienServicio.ContainsKey("ClienteId") && !string.IsNullOrEmpty(JsonBienServicio["ClienteId"]))
            {
                bienServicioDTO.ClienteId = Convert.ToInt32(JsonBienServicio["ClienteId"]);
            }

            // An empty value leaves the DTO's default. "7" becomes 7, and a non-numeric string
            // throws FormatException.
            if (!string.IsNullOrEmpty(JsonBienServicio["TipoExistenciaId"]))
            {
                bienServicioDTO.TipoExistenciaId = Convert.ToInt32(JsonBienServicio["TipoExistenciaId"]);
            }
            if (!string.IsNullOrEmpty(JsonBienServicio["LineaId"]))
            {
                bienServicioDTO.LineaId = Convert.ToInt32(JsonBienServicio["LineaId"]);
            }
            if (!string.IsNullOrEmpty(JsonBienServicio["MonedaId"]))
            {
                bienServicioDTO.MonedaId = Convert.ToInt32(JsonBienServicio["MonedaId"]);
            }
            if (!string.IsNullOrEmpty(JsonBienServicio["TipoBienId"]))
            {
                bienServicioDTO.TipoBienId = Convert.ToInt32(JsonBienServicio["TipoBienId"]);
            }
            if (!string.IsNullOrEmpty(JsonBienServicio["MarcaId"]))
            {
                bienServicioDTO.MarcaId = Convert.ToInt32(JsonBienServicio["MarcaId"]);
            }
            if (!string.IsNullOrEmpty(JsonBienServicio["CategoriaId"]))
            {
                bienServicioDTO.CategoriaId = Convert.ToInt32(JsonBienServicio["CategoriaId"]);
            }

            // Unit of measure is required. A null value becomes 0, and an empty string throws
            // FormatException.
            bienServicioDTO.UnidadMedidaId = Convert.ToInt32(JsonBienServicio["UnidadMedidaId"]);
            bienServicioDTO.NombreCorto = Convert.ToString(JsonBienServicio["NombreCorto"]);
            // TipoAfectacion is copied only when the key exists, so a header without it leaves the
            // DTO default.
            if (JsonBienServicio.ContainsKey("TipoAfectacion")) { bienServicioDTO.TipoAfectacion = JsonBienServicio["TipoAfectacion"]; }
            // BienServicioId is read again with no condition, so the key has to be in the header
            // for inserts too. For EditAction "2" it sets the same value read earlier.
            bienServicioDTO.BienServicioId = Convert.ToInt32(JsonBienServicio["BienServicioId"]);
            // Convert.ToDecimal on a string uses the current culture. A null value gives 0 and an
            // empty string throws, so the form has to send every amount and stock field.
            bienServicioDTO.PrecioUnitario = Convert.ToDecimal(JsonBienServicio["PrecioUnitario"]);
            bienServicioDTO.StockMinimo = Convert.ToDecimal(JsonBienServicio["StockMinimo"]);
            bienServicioDTO.StockMaximo = Convert.ToDecimal(JsonBienServicio["StockMaximo"]);
            bienServicioDTO.PrecioVenta = Convert.ToDecimal(JsonBienServicio["PrecioVenta"]);
            bienServicioDTO.PesoNeto = Convert.ToDecimal(JsonBienServicio["PesoNeto"]);
            bienServicioDTO.PesoBruto = Convert.ToDecimal(JsonBienServicio["PesoBruto"]);
            // Convert.ToString on a string returns it as is, so a null Procedencia or Observacion
            // stays null.
            bienServicioDTO.Procedencia = Convert.ToString(JsonBienServicio["Procedencia"]);
            bienServicioDTO.Observacion = Convert.ToString(JsonBienServicio["Observacion"]);

            return bienServicioDTO;
        }

        [HttpPost]
        public async Task<ActionResult> GetProveedor(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {

                var list = await _proveedorService.ListarProveedor(query);
                // The projection is left lazy and is enumerated only when Json serializes the
                // result.
                var lst = list.Select(x => new
                {
                    Id = x.ClienteId,
                    Text = x.RazonSocial,
                });

                jsonResultMessage.data = lst;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult GetPlanContable(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {

                Dictionary<string, object> parametros = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(query))
                {
                    parametros.Add("query", query);
                }
                var list = planContableService.ListarPlanContable(parametros);
                var lst = list.Select(x => new
                {
                    Id = x.PlanContableId,
                    Text = x.PlanContable,
                });

                jsonResultMessage.data = lst;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [HttpPost]
        public async Task<ActionResult> GetAlmacen(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {

                var list = await almacenService.ListarAlmacen(query);
                var lst = list.Select(x => new
                {
                    Id = x.AlmacenId,
                    Text = x.Nombre,
                });

                jsonResultMessage.data = lst;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [HttpPost]
        public async Task<ActionResult> GetBienServicio(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {

                var list = await bienServicioService.ListarBienServicio(query);
                var lst = list.Select(x => new
                {
                    Id = x.BienServicioId,
                    Text = x.Descripcion,
                });

                jsonResultMessage.data = lst;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the item-edit partial view with no model. Only POST requests marked as ajax are
        /// accepted.
        /// </summary>
        [HttpPost]
        [AjaxRequest]
        public ActionResult BienServicioEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Returns the price-edit partial view with no model, under the same POST and ajax
        /// attributes.
        /// </summary>
        [HttpPost]
        [AjaxRequest]
        public ActionResult PrecioBienEdit()
        {
            return PartialView();
        }
    }
}
