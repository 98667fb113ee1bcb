/*
 * Backs the supplier (proveedor) screens of the AM area, with grid listings, create and edit
 * forms, contact and address sub-records, cascading location lookups, autocomplete feeds and a
 * spreadsheet import. Suppliers are stored through the same client service and DTO as customers
 * and are marked with type "P" both when listed and when saved. Forms are rendered as partial
 * views whose drop-down lists travel in ViewBag, so the ViewBag setup must run before the partial
 * view is returned. Saves arrive as JSON text inside a JsonHeader and are turned into dictionaries
 * by WebHelper before being mapped field by field onto DTOs. Non-master users are limited to their
 * own company both when listing and when opening a supplier for edit.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.AM.Controllers
{
    public class ProveedorController : AppController
    {
        /// <summary>
        /// Services injected through the constructor; none of them is reassigned after
        /// construction, so every action shares the same instances for the life of the controller.
        /// </summary>
        private IClienteService _clienteService;
        private belriVex.Services.IDireccionService _direccionService;
        private IContactoService contactoService;
        private belriVex.Services.IDocumentoIdentidadService _docIdentidadService;
        private IPaisService _paisService;
        private IDepartamentoService _departamentoService;
        private IProvinciaService _provinciaService;
        private IDistritoService _distritoService;
        private ITipoProveedorService _tipoProveedorService;
        private IFormaVentaService _formaVentaService;
        private IPersonalService _personalService;
        private IMonedaService _monedaService;
        private ITipoPrecioService _tipoPrecioService;
        private IAreaService areaService;

        /// <summary>
        /// Each parameter is stored in its matching field, and usuarioService goes only to the base
        /// controller.
        /// </summary>
        public ProveedorController(IClienteService clienteService, belriVex.Services.IDocumentoIdentidadService docIdentidadService,
            ITipoProveedorService tipoProveedorService, IPaisService paisService, IDepartamentoService departamentoService,
            IProvinciaService provinciaService, IDistritoService distritoService, IFormaVentaService formaVentaService,
            IContactoService contactoService, belriVex.Services.IDireccionService direccionService, IPersonalService personalService,
            IMonedaService monedaService, ITipoPrecioService tipoPrecioService, IAreaService areaService,
            IUsuarioService usuarioService) : base(usuarioService)
        {
            this._clienteService = clienteService;
            this._docIdentidadService = docIdentidadService;
            this._tipoProveedorService = tipoProveedorService;
            this._paisService = paisService;
            this._departamentoService = departamentoService;
            this._provinciaService = provinciaService;
            this._distritoService = distritoService;
            this._formaVentaService = formaVentaService;
            this.contactoService = contactoService;
            this._direccionService = direccionService;
            this._personalService = personalService;
            this._monedaService = monedaService;
            this._tipoPrecioService = tipoPrecioService;
            this.areaService = areaService;
        }

        /// <summary>
        /// Returns the grid page with no model; the rows are fetched afterwards through
        /// ListarBandeja.
        /// </summary>
        public ActionResult Bandeja()
        {
            return PartialView();
        }
        [HttpPost]
        public async Task<ActionResult> ListarBandeja(string numeroDocumento, string razonSocial, string nombre)
        {
            var dic = new Dictionary<string, object>();
            try
            {
                // A filter key is added only when its box has text, so a blank box means that
                // field is not filtered rather than matched against an empty string.
                if (!string.IsNullOrEmpty(numeroDocumento)) dic.Add("numeroDocumento", numeroDocumento);
                if (!string.IsNullOrEmpty(razonSocial)) dic.Add("razonSocial", razonSocial);
                if (!string.IsNullOrEmpty(nombre)) dic.Add("nombre", nombre);

                // Master users get no company filter and see suppliers of all companies; everyone
                // else is limited to the company returned by GetEmpresaId.
                if (!SysMaster())
                    dic.Add("empresaId", GetEmpresaId());

                // Restricts the listing to records of type "P", the same value Create assigns to
                // TipoCliente when saving a supplier.
                dic.Add("tipoProveedor", "P");

                var ListCustomer = await this._clienteService.ListarProveedor(dic);

                var customers = ListCustomer;

                // The counter is captured by the query below and incremented once per row while
                // ToArray enumerates it, so three suppliers get i values 1, 2 and 3.
                var index = 1;

                // total and page are fixed at 1, so the client receives all matches as a single
                // page, and records equals the row count.
                var result = new
                {
                    total = 1,
                    page = 1,
                    records = customers.Count(),
                    rows = (from f in customers.AsEnumerable()
                            select new
                            {
                                i = index++,
                                cell = new object[] {
                                f.ClienteId,
                                f.TipoPersonaDTO.Nombre,
                                f.NumeroDocumento,
                                f.RazonSocial,
                                f.NombreComercial,
                                f.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.Nombre,
                                f.DistritoDTO?.ProvinciaDTO.Nombre,
                                f.DistritoDTO?.Nombre,
                                f.Telefono?.Trim() + " / " + f.Celular?.Trim()
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        [HttpPost]
        public async Task<ActionResult> ListarContacto(string ClienteId)
        {
            var dic = new Dictionary<string, object>();
            try
            {
                // The id is passed through as the raw string, even when it is null or empty.
                dic.Add("clienteId", ClienteId);

                var ListCustomer = await this.contactoService.ListarContactoAsync(dic);

                var customers = ListCustomer;
                int index = 1;
                var result = new
                {
                    total = 1,
                    page = 1,
                    records = customers.Count(),
                    rows = (from f in customers.AsEnumerable()
                            select new
                            {
                                i = index++,
                                cell = new object[] {
                                f.ContactoId,
                                f.ClienteId,
                                f.AreaId,
                                f.AreaDTO.Nombre,
                                f.NombreContacto,
                                f.NumeroDocumentoContacto,
                                f.TelefonoContacto,
                                f.CelularContacto,
                                f.EmailContacto,
                                f.DireccionContacto
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        [HttpPost]
        public ActionResult ListarDireccion(string ClienteId)
        {
            var dic = new Dictionary<string, object>();
            try
            {
                dic.Add("clienteId", ClienteId);
                // SearchFor results are cast to DireccionClienteDTO, so an item of any other type
                // would throw an InvalidCastException.
                var ListDireccion = this._direccionService.SearchFor(dic).Cast<DireccionClienteDTO>().ToList();

                var customers = ListDireccion;
                int index = 1;
                var result = new
                {
                    total = 1,
                    page = 1,
                    records = customers.Count,
                    rows = (from f in customers.AsEnumerable()
                            select new
                            {
                                i = index++,
                                cell = new object[] {
                                f.DireccionId,
                                f.NombreDireccion,
                                f.Referencia,
                                f.DistritoId,
                                f.DistritoDTO.ProvinciaDTO.DepartamentoDTO.PaisDTO.Nombre,
                                f.DistritoDTO.ProvinciaDTO.DepartamentoDTO.Nombre,
                                f.DistritoDTO.ProvinciaDTO.Nombre,
                                f.DistritoDTO.Nombre
                                }
                            }).ToArray()
                };

                return Json(result);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpGet]
        public ActionResult Create(string editAction, string ClienteId)
        {
            var proveedor = new ClienteDTO();
            switch (editAction)
            {
                case "1":
                    ViewBag.IsNew = true;
                    ViewBag.Title = "Nuevo Proveedor";
                    proveedor.EditAction = editAction;

                    // Each default is looked up by a fixed code, and the lookup must return a row,
                    // because its id property is read directly.
                    var dic = new Dictionary<string, object>();
                    dic.Add("codigo", "6");
                    proveedor.DocumentoIdentidadId = this._docIdentidadService.GetDocumentoIdentidadDTO(dic).DocumentoIdentidadId;

                    // The new supplier is assigned by default to the staff member of the current
                    // user.
                    proveedor.PersonalId = GetPersonalId();

                    dic = new Dictionary<string, object>();
                    dic.Add("codigo", "002");
                    proveedor.TipoPersonaId = this._tipoProveedorService.GetTipoProveedor(dic).TipoPersonaId;

                    // A date is required by the DTO even for suppliers, so it is prefilled with
                    // the current time.
                    proveedor.FechaNacimiento = DateTime.Now;

                    proveedor.TipoPrecioId = this._tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;

                    dic = new Dictionary<string, object>();
                    dic.Add("codigo", "PEN");
                    proveedor.MonedaId = this._monedaService.GetMoneda(dic).MonedaId;

                    // Fills the four location lists from the first country, department and
                    // province, since a new supplier has no district yet.
                    ListarUbigeo();
                    break;

                case "2":
                    ViewBag.IsNew = false;
                    ViewBag.Title = "Editar Proveedor";

                    // ClienteId must be numeric; Convert.ToInt32 turns a null id into 0 and throws
                    // on non-numeric text.
                    proveedor = this._clienteService.GetById(Convert.ToInt32(ClienteId));
                    // Returning HttpNotFound instead of the form keeps non-master users from
                    // opening suppliers of another company.
                    if (!SysMaster() && proveedor.EmpresaId != GetEmpresaId())
                        return HttpNotFound();

                    proveedor.EditAction = editAction;

                    // The location ids are derived from the stored district so the cascading lists
                    // can preselect them; without a district all four become null and ListarUbigeo
                    // falls back to the first entries.
                    proveedor.PaisId = proveedor.DistritoDTO?.ProvinciaDTO.DepartamentoDTO.PaisId;
                    proveedor.DepartamentoId = proveedor.DistritoDTO?.ProvinciaDTO.DepartamentoId;
                    proveedor.ProvinciaId = proveedor.DistritoDTO?.ProvinciaDTO.ProvinciaId;
                    proveedor.DistritoId = proveedor.DistritoDTO?.DistritoId;

                    ListarUbigeo(proveedor);
                    break;
            }

            // Runs after the ubigeo step and sets PaisList again from the same unfiltered search,
            // so both settings carry the same countries.
            PopulateDropList();

            return PartialView(proveedor);
        }

        /// <summary>
        /// Loads every lookup list with an empty filter into ViewBag; each list starts with a blank
        /// entry so that no option is selected by default.
        /// </summary>
        private void PopulateDropList()
        {
            var dic = new Dictionary<string, object>();

            var tipoPer = this._tipoProveedorService.SearchFor(dic);
            ViewBag.TipoProvList = tipoPer.ToSelectListItem(x => x.TipoPersonaId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, string.Empty);

            var listadoc = this._docIdentidadService.SearchFor(dic).Cast<DocumentoIdentidadDTO>().ToList();
            ViewBag.ListaDocIdenti = listadoc.ToSelectListItem(x => x.DocumentoIdentidadId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, string.Empty);

            var pais = this._paisService.SearchFor(dic);
            ViewBag.PaisList = pais.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, string.Empty);

            var formaVenta = this._formaVentaService.SearchFor(dic);
            ViewBag.FormaVentaList = formaVenta.ToSelectListItem(x => x.FormaVentaId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, string.Empty);

            var listPersonal = this._personalService.SearchFor(dic);
            // Staff are shown as first names followed by last names.
            ViewBag.ListarPersonal = listPersonal.ToSelectListItem(x => x.PersonalId.ToString(), x => x.Nombres + " " + x.Apellidos, SelectListFirstElementType.BlankSpace, string.Empty);

            var listMoneda = this._monedaService.SearchFor(dic);
            ViewBag.MonedaList = listMoneda.ToSelectListItem(x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, string.Empty);

            var tipoPrecio = this._tipoPrecioService.SearchFor(dic);
            ViewBag.TipoPrecioList = tipoPrecio.ToSelectListItem(x => x.TipoPrecioId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
        }
        /// <summary>
        /// Builds the cascading location lists for a new record by choosing the first country, then
        /// the first department of that country, then the first province of that department.
        /// </summary>
        private void ListarUbigeo()
        {
            var dic = new Dictionary<string, object>();
            var pais = this._paisService.SearchFor(dic);
            ViewBag.PaisList = pais.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            // The dictionary keeps earlier keys, so the department search is filtered by paisId,
            // the province search by paisId and departamentoId, and the district search by all
            // three. Every level must return at least one row, because FirstOrDefault on an empty
            // list gives null and the id access then throws.
            dic.Add("paisId", pais.FirstOrDefault().PaisId);

            var departamento = this._departamentoService.SearchFor(dic);
            ViewBag.DepartamentoList = departamento.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            dic.Add("departamentoId", departamento.FirstOrDefault().DepartamentoId);

            var provincia = this._provinciaService.SearchFor(dic);
            ViewBag.ProvinciaList = provincia.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            dic.Add("provinciaId", provincia.FirstOrDefault().ProvinciaId);

            var distrito = this._distritoService.SearchFor(dic);
            ViewBag.DistritoList = distrito.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
        }
        /// <summary>
        /// Same cascade as the parameterless overload, but each level uses the supplier's stored id
        /// when it has one and falls back to the first row only when it is null.
        /// </summary>
        private void ListarUbigeo(ClienteDTO proveedor)
        {
            var dic = new Dictionary<string, object>();
            var pais = this._paisService.SearchFor(dic);
            ViewBag.PaisList = pais.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);

            // The supplier's own country id drives the department list, so a supplier in a second
            // country sees that country's departments rather than those of the first one.
            if (proveedor.PaisId.HasValue)
                dic.Add("paisId", proveedor.PaisId);
            else
                dic.Add("paisId", pais.FirstOrDefault().PaisId);

            var departamento = this._departamentoService.SearchFor(dic);
            ViewBag.DepartamentoList = departamento.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            if (proveedor.DepartamentoId.HasValue)
                dic.Add("departamentoId", proveedor.DepartamentoId);
            else
                dic.Add("departamentoId", departamento.FirstOrDefault().DepartamentoId);

            var provincia = this._provinciaService.SearchFor(dic);
            ViewBag.ProvinciaList = provincia.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            if (proveedor.ProvinciaId.HasValue)
                dic.Add("provinciaId", proveedor.ProvinciaId);
            else
                dic.Add("provinciaId", provincia.FirstOrDefault().ProvinciaId);

            var distrito = this._distritoService.SearchFor(dic);
            ViewBag.DistritoList = distrito.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(JsonHeader collection)
        {
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var detailDictionary = WebHelper.JsonToArrayDictionary(collection.Row);
            var detailDictionaryDir = WebHelper.JsonToArrayDictionary(collection.Detail);

            var jsonResultMessage = new JsonResultMessage();
            var proveedorDTO = new ClienteDTO();
            try
            {
                // Only the edit path takes ClienteId from the form; on create it keeps the DTO
                // default until the service assigns one.
                if (collection.EditAction == "2")
                    proveedorDTO.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);

                proveedorDTO.PersonalId = Convert.ToInt32(headerDictionary["PersonalId"]);
                proveedorDTO.TipoPrecioId = Convert.ToInt32(headerDictionary["TipoPrecioId"]);
                proveedorDTO.MonedaId = Convert.ToInt32(headerDictionary["MonedaId"]);

                // Names and street are uppercased and trimmed before storing; a missing key or a
                // null value throws here and ends up in the error message below.
                proveedorDTO.RazonSocial = headerDictionary["RazonSocial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreComercial = headerDictionary["NombreComercial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreComercial = headerDictionary["NombreComercial"].ToUpper().ToString().Trim();
                // Suppliers are saved as companies, so the person-name fields are blanked rather
                // than left null.
                proveedorDTO.Nombres = string.Empty;
                proveedorDTO.ApellidoPaterno = string.Empty;
                proveedorDTO.ApellidoMaterno = string.Empty;
                proveedorDTO.NombreVia = headerDictionary["NombreVia"].ToUpper().ToString().Trim();
                proveedorDTO.NumeroVia = headerDictionary["NumeroVia"].ToString();
                proveedorDTO.Interior = headerDictionary["Interior"].ToString();
                proveedorDTO.TipoPersonaId = Convert.ToInt32(headerDictionary["TipoPersonaId"]);
                // An empty selection stores null, whereas Convert.ToInt32 on an empty string would
                // throw a FormatException.
                if (!string.IsNullOrEmpty(headerDictionary["FormaVentaId"]))
                    proveedorDTO.FormaVentaId = Convert.ToInt32(headerDictionary["FormaVentaId"]);
                else
                    proveedorDTO.FormaVentaId = null;
                // DistritoId is set only when the key exists and holds text; otherwise the DTO
                // keeps its default and no district is saved.
                if (headerDictionary.ContainsKey("DistritoId") && !string.IsNullOrEmpty(headerDictionary["DistritoId"]))
                    proveedorDTO.DistritoId = Convert.ToInt32(headerDictionary["DistritoId"]);
                // The company always comes from the current user, never from the posted form.
                proveedorDTO.EmpresaId = GetEmpresaId();

                proveedorDTO.DocumentoIdentidadId = Convert.ToInt32(headerDictionary["DocumentoIdentidadId"]);
                proveedorDTO.NumeroDocumento = headerDictionary["NumeroDocumento"].ToString().Trim();
                proveedorDTO.Telefono = headerDictionary["Telefono"].ToString().Trim();
                proveedorDTO.Celular = headerDictionary["Celular"].ToString().Trim();
                proveedorDTO.CorreoUno = headerDictionary["CorreoUno"].ToString().Trim();
                proveedorDTO.CorreoDos = headerDictionary["CorreoDos"].ToString().Trim();
                proveedorDTO.PaginaWeb = headerDictionary["PaginaWeb"].ToString().Trim();

                // Type "P" is what ListarBandeja filters on, so a supplier saved without it would
                // not show in the supplier grid.
                proveedorDTO.TipoCliente = "P";
                proveedorDTO.Estado = EstadoConstante.ACTIVO;

                // Each contact row is tied to proveedorDTO.ClienteId as it stands at this point,
                // which is the real id on edit and the DTO default on create.
                proveedorDTO.ContactoDTOList = detailDictionary.Select(dictionary => new ContactoDTO
                {
                    ClienteId = proveedorDTO.ClienteId,
                    ContactoId = Convert.ToInt32(dictionary["ContactoId"]),
                    AreaId = Convert.ToInt32(dictionary["AreaId"]),
                    NombreContacto = dictionary["NombreContacto"].ToString(),
                    NumeroDocumentoContacto = dictionary["NumeroDocumentoContacto"].ToString(),
                    TelefonoContacto = dictionary["TelefonoContacto"].ToString(),
                    CelularContacto = dictionary["CelularContacto"].ToString(),
                    EmailContacto = dictionary["EmailContacto"].ToString(),
                    DireccionContacto = dictionary["DireccionContacto"].ToString(),
                    Estado = EstadoConstante.ACTIVO
                }).ToList();

                // Addresses saved from the main form are always marked Fiscal "0"; only
                // DireccionGuardar can store another value.
                proveedorDTO.DireccionDTOList = detailDictionaryDir.Select(dictionary => new DireccionClienteDTO
                {
                    ClienteId = proveedorDTO.ClienteId,
                    DireccionId = Convert.ToInt32(dictionary["DireccionId"]),
                    NombreDireccion = dictionary["NombreDireccion"].ToString(),
                    Referencia = dictionary["Referencia"].ToString(),
                    Fiscal = "0",

                    DistritoId = Convert.ToInt32(dictionary["DistritoId"]),
                    Estado = EstadoConstante.ACTIVO
                }).ToList();

                // Only "1" inserts; any other edit action, including an unexpected one, goes to
                // the update.
                if (collection.EditAction == "1")
                    this._clienteService.InsertarCliente(proveedorDTO);
                else
                    _clienteService.ActualizarCliente(proveedorDTO);

                // On success only the message is set, so the success flag keeps whatever default
                // JsonResultMessage gives it.
                jsonResultMessage.message = "Proveedor grabado satisfactoriamente.";

            }
            catch (Exception e)
            {
                // Any failure during mapping or saving is returned to the client as JSON with its
                // exception message instead of an error page.
                jsonResultMessage.success = false;
                jsonResultMessage.message = e.Message;
            }
            return Json(jsonResultMessage);
        }

        [HttpGet]
        public ActionResult ContactoEdit(string editAction, string contactoId)
        {
            var dic = new Dictionary<string, object>();

            var contacto = new ContactoDTO();
            switch (editAction)
            {
                case "1":
                    break;
                case "2":
                    contacto = contactoService.GetById(Convert.ToInt32(contactoId));
                    break;

            }
            var listarea = this.areaService.SearchFor(dic);
            ViewBag.AreaList = listarea.ToSelectListItem(x => x.AreaId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, string.Empty);
            return PartialView(contacto);
        }
        [HttpGet]
        public ActionResult DireccionEdit(string editAction, string direccionId)
        {
            var direccion = new DireccionClienteDTO();
            switch (editAction)
            {
                case "1":
                    ViewBag.IsNew = true;
                    break;
                case "2":
                    ViewBag.IsNew = false;

                    direccion = this._direccionService.GetById(Convert.ToInt32(direccionId));
                    // Fiscal must not be null here, because Trim is called on it directly;
                    // trimming removes any surrounding spaces before the view binds it.
                    direccion.Fiscal = direccion.Fiscal.Trim();
                    break;

            }
            // The location lists always follow the first country, department and province rather
            // than the district of the loaded address.
            ListarUbigeo();
            return PartialView(direccion);
        }

        [HttpPost]
        public ActionResult ContactoGuardar(JsonHeader collection)
        {
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var detailDictionary = WebHelper.JsonToDictionary(collection.Detail);

            var jsonResultMessage = new JsonResultMessage();

            var contactoDTO = new ContactoDTO();
            try
            {

                contactoDTO.ContactoId = Convert.ToInt32(detailDictionary["ContactoId"]);
                contactoDTO.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                contactoDTO.AreaId = Convert.ToInt32(detailDictionary["AreaId"]);
                // The contact name is uppercased but, unlike the other fields, not trimmed.
                contactoDTO.NombreContacto = detailDictionary["NombreContacto"].ToUpper().ToString();
                contactoDTO.NumeroDocumentoContacto = detailDictionary["NumeroDocumentoContacto"].ToString().Trim();
                contactoDTO.TelefonoContacto = detailDictionary["TelefonoContacto"].Trim();
                contactoDTO.CelularContacto = detailDictionary["CelularContacto"].Trim();
                contactoDTO.DireccionContacto = detailDictionary["DireccionContacto"].Trim();
                contactoDTO.EmailContacto = detailDictionary["EmailContacto"].Trim();
                contactoDTO.Estado = EstadoConstante.ACTIVO;
                // "1" inserts through InsertarContacto; any other value updates the contact with
                // the same ContactoId.
                if (collection.EditAction == "1")
                    this.contactoService.InsertarContacto(contactoDTO);
                else
                    contactoService.Update(contactoDTO);

                jsonResultMessage.message = "Contacto grabado satisfactoriamente.";
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult DireccionGuardar(JsonHeader collection)
        {
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var detailDictionary = WebHelper.JsonToDictionary(collection.Detail);

            var jsonResultMessage = new JsonResultMessage();

            var DireccionDTO = new DireccionClienteDTO();
            try
            {

                DireccionDTO.DireccionId = Convert.ToInt32(detailDictionary["DireccionId"]);
                DireccionDTO.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                DireccionDTO.NombreDireccion = detailDictionary["NombreDireccion"].ToUpper().ToString();
                DireccionDTO.Referencia = detailDictionary["Referencia"].Trim();
                // The district is read from the "DistritoContactoId" key, so the form's district
                // field must be posted under that name.
                DireccionDTO.DistritoId = Convert.ToInt32(detailDictionary["DistritoContactoId"]);
                DireccionDTO.Estado = EstadoConstante.ACTIVO;
                // When the form sends no Fiscal field, the address is stored as Fiscal "0", the
                // same value used by the bulk save in Create.
                if (detailDictionary.ContainsKey("Fiscal"))
                    DireccionDTO.Fiscal = detailDictionary["Fiscal"].Trim();
                else
                    DireccionDTO.Fiscal = "0";

                if (collection.EditAction == "1")
                    this._direccionService.Create(DireccionDTO);
                else
                    this._direccionService.Update(DireccionDTO);


                jsonResultMessage.message = "Direccion grabado satisfactoriamente.";
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Autocomplete feed for staff: returns name and id pairs matching the query text, using
        /// first names only; errors come back in the payload with success set to false.
        /// </summary>
        public async Task<JsonResult> GetPersonal(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var personas = await this._personalService.ListarPersonal(query);
                var agencias = personas;
                var tags = from f in agencias.AsEnumerable()
                           select new { name = f.Nombres, id = f.PersonalId };

                jsonResultMessage.data = tags;

            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);

        }
        [HttpPost]
        public JsonResult GetDepartamento(int paisId)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var dic = new Dictionary<string, object>() { { "paisId", paisId } };

                var departamento = this._departamentoService.SearchFor(dic);
                jsonResultMessage.data = departamento.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult GetProvincia(int departamentoId)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var dic = new Dictionary<string, object>() { { "departamentoId", departamentoId } };

                var provincia = this._provinciaService.SearchFor(dic);
                jsonResultMessage.data = provincia.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult GetDistrito(int provinciaId)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var dic = new Dictionary<string, object>() { { "provinciaId", provinciaId } };

                var distrito = this._distritoService.SearchFor(dic);
                jsonResultMessage.data = distrito.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.BlankSpace, String.Empty);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public async Task<JsonResult> GetContacto(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var proveedor = await this.contactoService.ListarContacto(query);
                var agencias = proveedor;
                var tags = from f in agencias.AsEnumerable()
                           select new { name = f.NombreContacto, id = f.ContactoId };

                jsonResultMessage.data = tags;

            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public async Task<ActionResult> ReadExcelFile(HttpPostedFileBase fileBase)
        {
            var jsonResultMessage = new JsonResultMessage();

            try
            {
                var proveedor = new List<ClienteDTO>();
                var id = GetEmpresaId();

                // If parsing throws, InsertarPrecio is never reached and nothing is stored; the
                // error text is returned with success set to false.
                proveedor = await this._clienteService.ProcesoExcel(fileBase, id);
                this._clienteService.InsertarPrecio(proveedor);
                jsonResultMessage.message = "Lista de Precio grabado satisfactoriamente.";

            }
            catch (Exception e)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = e.Message;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);

        }
        [HttpPost]
        public ActionResult DownloadFormat()
        {
            try
            {
                string fileName = "formato_proveedor.xlsx";
                string path = Server.MapPath("~/App_Data/formato_proveedor.xlsx");
                var dic = new Dictionary<string, object>();
                // The whole file is read into memory; when the template is missing, ReadAllBytes
                // throws and the exception propagates to the caller.
                byte[] content = System.IO.File.ReadAllBytes(path);
                return File(content, "application/octet-stream", fileName);
            }
            catch (Exception e)
            {

                throw e;
            }
        }
    }
}
