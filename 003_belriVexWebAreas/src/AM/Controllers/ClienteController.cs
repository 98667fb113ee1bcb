/*
 * Serves the client screens of the AM area. It has partial views that prefill client, contact,
 * address, payment-method and ticket forms, and JSON endpoints that list, save and look up those
 * records. Every action turns request values into a filter dictionary or a DTO and hands it to one
 * of the injected services. Form views read ViewBag select lists built by the private helpers. The
 * main helper is a country, department, province and district cascade in which each level's search
 * is seeded with the id chosen at the level above. Save actions receive a JsonHeader whose Header,
 * Row and Detail strings WebHelper turns into dictionaries, and they answer with a
 * JsonResultMessage or a rethrown exception.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using belriVex.Services.Interfaces;

namespace belriVex.Web.Areas.AM.Controllers
{
    /// <summary>
    /// CustomAuthorize is placed on the class, so it applies to every action below, including the
    /// JSON lookups. Where this class scopes data by company, it does so inside the actions with
    /// SysMaster() and GetEmpresaId().
    /// </summary>
    [CustomAuthorize]
    public class ClienteController : AppController
    {
        private readonly IClienteService _clienteService;
        /// <summary>
        /// IDireccionService, IDocumentoIdentidadService, IMetodoPagoService and
        /// IEstadoTicketService are written with the full belriVex.Services prefix, so those exact
        /// types are bound even though other service namespaces are also imported with using
        /// directives.
        /// </summary>
        private readonly belriVex.Services.IDireccionService _direccionService;
        private readonly IContactoService contactoService;
        private readonly belriVex.Services.IDocumentoIdentidadService _docIdentidadService;        
        private readonly IPaisService _paisService;
        private readonly IDepartamentoService _departamentoService;
        private readonly IProvinciaService _provinciaService;
        private readonly IDistritoService _distritoService;
        private readonly ITipoProveedorService _tipoProveedorService;
        private readonly IFormaVentaService _formaVentaService;
        private readonly IPersonalService _personalService;
        private readonly IMonedaService _monedaService;
        private readonly ITipoPrecioService _tipoPrecioService;
        private readonly IAreaService areaService;        
        private readonly belriVex.Services.IMetodoPagoService metodoPagoService;
        private readonly ITipoMetodoService tipoMetodoService;
        private readonly belriVex.Services.IEstadoTicketService estadoTicketService;
        private readonly ITipoTicketService tipoTicketService;
        private readonly IPrioridadService prioridadService;
        private readonly ITicketService ticketService;
        private readonly IAwsAzureService awsAzureService;

        /// <summary>
        /// One NLog logger for the class, shared by all instances. Every catch block below writes
        /// the exception here before it either rethrows it or copies its message into a
        /// JsonResultMessage.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// usuarioService is not kept in a field here; it only goes to the AppController base
        /// constructor. Every other argument is stored once and never reassigned.
        /// </summary>
        public ClienteController(IClienteService clienteService,belriVex.Services.IDocumentoIdentidadService docIdentidadService, ITipoProveedorService tipoProveedorService, IPaisService paisService, IDepartamentoService departamentoService, IProvinciaService provinciaService, IDistritoService distritoService, IFormaVentaService formaVentaService, IContactoService contactoService, belriVex.Services.IDireccionService direccionService, IPersonalService personalService, IMonedaService monedaService,ITipoPrecioService tipoPrecioService, IAreaService areaService, IUsuarioService usuarioService, belriVex.Services.IMetodoPagoService metodoPagoService, ITipoMetodoService tipoMetodoService, belriVex.Services.IEstadoTicketService estadoTicketService, ITipoTicketService tipoTicketService, IPrioridadService prioridadService, ITicketService ticketService, IAwsAzureService awsAzureService) : base(usuarioService)
        {
            _clienteService = clienteService;
            _docIdentidadService = docIdentidadService;
            _tipoProveedorService = tipoProveedorService;
            _paisService = paisService;
            _departamentoService = departamentoService;
            _provinciaService = provinciaService;
            _distritoService = distritoService;
            _formaVentaService = formaVentaService;
            this.contactoService = contactoService;
            _direccionService = direccionService;
            _personalService = personalService;
            _monedaService = monedaService;
            _tipoPrecioService = tipoPrecioService;
            this.areaService = areaService;
            this.metodoPagoService = metodoPagoService;
            this.tipoMetodoService = tipoMetodoService;
            this.estadoTicketService = estadoTicketService;
            this.tipoTicketService = tipoTicketService;
            this.prioridadService = prioridadService;
            this.ticketService = ticketService;
            this.awsAzureService = awsAzureService;
        }

        // GET: AM/Cliente
        public ActionResult Bandeja()
        {
            // Returns the default partial view with no model and no ViewBag data.
            return PartialView();
        }

        [HttpPost]
        public async Task<ActionResult> ListarBandeja(string numeroDocumento,string razonSocial,string nombre)
        {
            // Only arguments that are not null or empty become filters, and each is trimmed first.
            // A numeroDocumento of "  123 " is sent as "123", while an empty razonSocial adds no
            // key at all and does not narrow the search.
            var filters = new Dictionary<string, object>();            
            try
            {
                if (!string.IsNullOrEmpty(numeroDocumento))
                {
                    filters.Add("numeroDocumento", numeroDocumento.Trim());
                }

                if (!string.IsNullOrEmpty(razonSocial))
                {
                    filters.Add("razonSocial", razonSocial.Trim());
                }

                if (!string.IsNullOrEmpty(nombre))
                {
                    filters.Add("nombre", nombre.Trim());
                }

                // Users for whom SysMaster() is false only see rows of their own company, because
                // the company id from the base controller is added as a filter. Master users get
                // no empty-company filter and see every company.
                if (!SysMaster())
                {
                    filters.Add("empresaId", GetEmpresaId());
                }

                // The filter always asks for type "C". That is the letter Create and CrearCliente
                // store in TipoCliente, while CrearProveedor stores "P".
                filters.Add("tipoProveedor", "C");

                // The service call is awaited. Its result is enumerated twice below, once by
                // Count() and once by the projection.
                var lista = await _clienteService.ListarProveedor(filters);

                var listado = lista;
                // The row counter is captured by the query below and incremented as ToArray
                // enumerates it. Three results are therefore numbered 1, 2 and 3 in the order the
                // service returned them.
                int index = 1;
                // The response has draw and recordsTotal fixed at 1, and recordsFiltered set to
                // the real row count. Each data item is a Tuple, which the MVC Json serializer
                // writes as Item1 (the 1-based row number) and Item2 (the row object). The
                // location columns use ?. through the district chain, so a client without
                // DistritoDTO gets nulls there. TipoPersonaDTO is read without a guard, so every
                // row must carry it. In Contacto, a null part concatenates as empty: Telefono "
                // 555 " with Celular null gives "555 / ".
                var result = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = listado.Count(),
                    data = (from f in listado.AsEnumerable()
                            select new Tuple<int, object>(index++, new
                            {
                                Id = f.ClienteId,
                                TipoDocumento = f.TipoPersonaDTO.Nombre,
                                NumeroDocumento = f.NumeroDocumento,
                                RazonSocial = f.RazonSocial ,
                                Nombres = f.NombresCliente,
                                Departamento = f.DistritoDTO?.ProvinciaDTO?.DepartamentoDTO?.Nombre,
                                Provincia = f.DistritoDTO?.ProvinciaDTO?.Nombre,
                                Distrito = f.DistritoDTO?.Nombre,
                                Contacto = f.Telefono?.Trim() + " / " + f.Celular?.Trim()
                            })).ToArray()
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so the caller gets the framework's error
                // response instead of a JSON body.
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public async Task<ActionResult> ListarContacto(string ClienteId)
        {
            var filters = new Dictionary<string, object>();            
            try
            {
                // ClienteId is passed on as the raw string, without conversion. How it is matched
                // is left to ListarContactoAsync.
                filters.Add("ClienteId", ClienteId);
                
                var lista = await contactoService.ListarContactoAsync(filters);

                var listado = lista;
                int index = 1;
                // Same grid shape as ListarBandeja. Here f.AreaDTO.Nombre is read without a null
                // guard, so every contact returned must have its area loaded.
                var result = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = listado.Count(),
                    data = (from f in listado.AsEnumerable()
                            select new Tuple<int, object>(index++, new
                            {
                                Id = f.ContactoId,
                                ClienteId = f.ClienteId,
                                AreaId = f.AreaId,
                                NombreArea = f.AreaDTO.Nombre,
                                NombreContacto = f.NombreContacto,
                                NumeroDocumentoContacto = f.NumeroDocumentoContacto,
                                TelefonoContacto = f.TelefonoContacto,
                                CelularContacto = f.CelularContacto,
                                EmailContacto = f.EmailContacto,
                                DireccionContacto = f.DireccionContacto
                            })).ToArray()
                };
                return Json(result);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarDireccion(string clienteId)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                filters.Add("clienteId", clienteId);
                // Cast<DireccionClienteDTO>() throws InvalidCastException if the service yields
                // any item of another type. ToList materialises the rows, so Count below is a
                // property and the service result is enumerated only once.
                var lista = _direccionService.ListarDireccion(filters).Cast<DireccionClienteDTO>().ToList();
                var listado = lista;
                int index = 1;
                // Pais is reached through four ?. steps, so an address without a district,
                // province or department shows null for the missing levels instead of failing.
                // Estado is read through the AuditableEntityDto cast of the row.
                var result = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = listado.Count,
                    data = (from f in listado.AsEnumerable()
                            select new Tuple<int, object>(index++, new 
                            {
                                Id = f.DireccionId,
                                NombreDireccion = f.NombreDireccion,
                                Referencia = f.Referencia,
                                DistritoId = f.DistritoId,
                                Pais = f.DistritoDTO?.ProvinciaDTO?.DepartamentoDTO?.PaisDTO?.Nombre,
                                Departamento = f.DistritoDTO?.ProvinciaDTO?.DepartamentoDTO?.Nombre,
                                Provincia = f.DistritoDTO?.ProvinciaDTO?.Nombre,
                                Distrito = f.DistritoDTO?.Nombre,
                                Estado = ((AuditableEntityDto)f).Estado,
                                Fiscal = f.Fiscal
                            })).ToArray()
                };
                return Json(result);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarMetodoPago(int clienteId)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                filters.Add("clienteId", clienteId);                
                // The query goes by the numeric clienteId directly. ToList gives a concrete list
                // for Count and for numbering.
                var listA = metodoPagoService.MetodoPagoByClienteId(clienteId).ToList();
                var listado = listA;
                int index = 1;
                // The column named TipoMetodoId carries text, not an id. It is TipoMetodoVar, a
                // space and Nombre, so "AB" and "CD" give "AB CD". TipoMetodoDTO must be present
                // on every payment method.
                var result = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = listado.Count,
                    data = (from f in listado.AsEnumerable()
                            select new Tuple<int, object>(index++, new
                            {
                                Id = f.MetodoPagoId,
                                ClienteId = f.ClienteId,
                                TipoMetodoId = f.TipoMetodoDTO.TipoMetodoVar +" "+ f.TipoMetodoDTO.Nombre,
                                Nombre = f.Nombre,
                                FechaExpira = f.FechaExpira
                            })).ToArray()
                };
                return Json(result);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarTicket(int clienteId)
        {
            var filters = new Dictionary<string, object>();
            try
            {
                filters.Add("clienteId", clienteId);
                // Tickets are listed by the numeric client id and materialised before they are
                // counted and numbered.
                var listA = ticketService.ListarTicketByCleinteId(clienteId).ToList();
                var listado = listA;
                int index = 1;
                // The columns named TipoTicketId, PrioridadId and EstadoTicketId hold the Nombre
                // of the related entity, not its id. All three related DTOs must be loaded on each
                // ticket.
                var result = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = listado.Count,
                    data = (from f in listado.AsEnumerable()
                            select new Tuple<int, object>(index++, new
                            {
                                Id = f.TicketId,
                                ClienteId = f.ClienteId,
                                TipoTicketId = f.TipoTicketDTO.Nombre,
                                PrioridadId = f.PrioridadDTO.Nombre,
                                EstadoTicketId = f.EstadoTicketDTO.Nombre,
                                FechaEmision = f.FechaEmision,
                                Observacion = f.Observacion

                            })).ToArray()
                };
                return Json(result);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpGet]
        public ActionResult Create(string editAction, string ClienteId)
        {
            // The model starts as an empty ClienteDTO. Only editAction "1" (new) and "2" (edit)
            // change it. Any other value skips both branches but still fills the drop lists and
            // renders the empty model.
            var proveedor = new ClienteDTO();
           
            switch (editAction)
            {
                case "1":
                    ViewBag.IsNew = true;
                    ViewBag.Title = "Nuevo Cliente";
                    proveedor.EditAction = editAction;
                    //Tipo Documento    
                    var filters = new Dictionary<string, object> { { "codigo", "6" } };
                    // The identity-document row with codigo "6" is preselected.
                    // GetDocumentoIdentidadDTO must find it, because its result is dereferenced at
                    // once.
                    proveedor.DocumentoIdentidadId = _docIdentidadService.GetDocumentoIdentidadDTO(filters).DocumentoIdentidadId;
                    //Usuario
                    proveedor.PersonalId = GetPersonalId();

                    filters = new Dictionary<string, object> { { "codigo", "002" } };
                    // The person type with codigo "002" is preselected the same way. A missing row
                    // fails here before the view is built.
                    proveedor.TipoPersonaId = _tipoProveedorService.GetTipoProveedor(filters).TipoPersonaId;
                    // The birth date defaults to the current server time, so the date field never
                    // starts blank.
                    proveedor.FechaNacimiento = DateTime.Now;

                    //Tipo Precio
                    proveedor.TipoPrecioId = _tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;

                    //Moneda
                    filters = new Dictionary<string, object> { { "codigo", "PEN" } };
                    // The currency whose codigo is "PEN" is preselected. As with the lookups
                    // above, a missing row fails immediately.
                    proveedor.MonedaId = _monedaService.GetMoneda(filters).MonedaId;

                    // The parameterless ListarUbigeo fills all four location lists by following
                    // the first country, department and province down the cascade.
                    ListarUbigeo();
                    break;
                case "2":
                    ViewBag.IsNew = false;
                    ViewBag.Title = "Editar Cliente";
                    // ClienteId is parsed with Convert.ToInt32. A null string becomes 0, and a
                    // non-numeric string throws FormatException.
                    proveedor= _clienteService.GetById(Convert.ToInt32(ClienteId));
                    // A non-master user asking for a client of another company gets a 404 rather
                    // than the form. EmpresaId is compared with the session's company id.
                    if (!SysMaster() && proveedor.EmpresaId != GetEmpresaId())
                        return HttpNotFound();
                    
                    proveedor.EditAction = editAction;
                    var direccion = proveedor.DistritoDTO;
                    
                    // Only DistritoDTO is guarded with ?.. When a client has no district, all four
                    // ids become null and ListarUbigeo(proveedor) falls back to the first rows of
                    // each level. When a district is present, its ProvinciaDTO and DepartamentoDTO
                    // must also be loaded.
                    proveedor.PaisId = direccion?.ProvinciaDTO.DepartamentoDTO.PaisId;
                    proveedor.DepartamentoId = direccion?.ProvinciaDTO.DepartamentoId;
                    proveedor.ProvinciaId = direccion?.ProvinciaDTO.ProvinciaId;
                    proveedor.DistritoId = direccion?.DistritoId;
                    // This overload builds the cascade from the client's own country, department
                    // and province, so the saved district appears in its list.
                    ListarUbigeo(proveedor);
                    break;
            }
            // PopulateDropList runs after the location helpers and sets ViewBag.PaisList again,
            // using the estado "A" filter. The country list the view receives is always that one.
            // The department, province and district lists stay as the location helper left them.
            PopulateDropList();
            return PartialView(proveedor);
        }

        private void PopulateDropList()
        {
            // One filter dictionary with estado "A" is reused for every search in this method. It
            // is never added to, so each service sees the same single key.
            var filters = new Dictionary<string, object> { { "estado", "A" } };
            var tipoProveedorList = _tipoProveedorService.SearchFor(filters, string.Empty);
            // Each list is turned into select items with WebHelper.ToSelectListItem, using the id
            // as the value and a name as the text. The Mostrar_Seleccionar option asks for a
            // leading select entry.
            ViewBag.TipoProvList = WebHelper.ToSelectListItem<TipoPersonaDTO>(tipoProveedorList, x => x.TipoPersonaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            // Document types are cast to DocumentoIdentidadDTO and shown by NombreCorto instead of
            // Nombre.
            var tipoDocumento = _docIdentidadService.SearchFor(filters, string.Empty).Cast<DocumentoIdentidadDTO>().ToList();
            ViewBag.ListaDocIdenti = WebHelper.ToSelectListItem<DocumentoIdentidadDTO>(tipoDocumento, x => x.DocumentoIdentidadId.ToString(), x => x.NombreCorto, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            //Pais
            var pais = _paisService.SearchFor(filters, string.Empty);
            ViewBag.PaisList = WebHelper.ToSelectListItem<PaisDTO>(pais, x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            //Forma Venta
            var forVenta = _formaVentaService.SearchFor(filters, string.Empty);
            ViewBag.FormaVentaList = WebHelper.ToSelectListItem<FormaVentaDTO>(forVenta, x => x.FormaVentaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            //Personal Usuario
            var usulist = _personalService.SearchFor(filters, string.Empty);
            // Staff entries are labelled with Nombres and Apellidos joined by a single space.
            ViewBag.ListarPersonal = WebHelper.ToSelectListItem<PersonalDTO>(usulist, x => x.PersonalId.ToString(), x => x.Nombres + " " + x.Apellidos, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            //Moneda
            var monedalist = _monedaService.SearchFor(filters, string.Empty);
            ViewBag.MonedaList = WebHelper.ToSelectListItem<MonedaDTO>(monedalist, x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            //Tipo Precio
            var tipPrecioList = _tipoPrecioService.SearchFor(filters, string.Empty);
            ViewBag.TipoPrecioList = WebHelper.ToSelectListItem<TipoPrecioDTO>(tipPrecioList, x => x.TipoPrecioId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
        }
       
        /// <summary>
        /// Fills the location cascade for a blank form. Each level's first row becomes the parent
        /// filter of the next level, so it needs every search to return at least one row, since
        /// FirstOrDefault().X is read straight away.
        /// </summary>
        private void ListarUbigeo()
        {
            var filters = new Dictionary<string, object> { { "estado", "A" } };
            var pais = _paisService.SearchFor(filters, string.Empty);
            ViewBag.PaisList = WebHelper.ToSelectListItem<PaisDTO>(pais, x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            // The filters accumulate: the department search sees estado and paisId, the province
            // search also sees departamentoId, and the district search sees all four. Each key is
            // added exactly once, and Dictionary.Add would throw on a second add of the same key.
            filters.Add("paisId", pais.FirstOrDefault().PaisId);
            var departamento = _departamentoService.SearchFor(filters, string.Empty);
            ViewBag.DepartamentoList = WebHelper.ToSelectListItem<DepartamentoDTO>(departamento, x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
            filters.Add("departamentoId", departamento.FirstOrDefault().DepartamentoId);

            var provincia = _provinciaService.SearchFor(filters, string.Empty);
            ViewBag.ProvinciaList = WebHelper.ToSelectListItem<ProvinciaDTO>(provincia, x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
            filters.Add("provinciaId", provincia.FirstOrDefault().ProvinciaId);

            var distrito = _distritoService.SearchFor(filters, string.Empty);
            ViewBag.DistritoList = WebHelper.ToSelectListItem<DistritoDTO>(distrito, x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
        }

        /// <summary>
        /// Same cascade as the parameterless overload, but seeded from a client's stored ids. It
        /// starts from an empty dictionary, so, unlike the blank-form version, no estado filter is
        /// sent at any level.
        /// </summary>
        private void ListarUbigeo(ClienteDTO proveedor)
        {
            var filters = new Dictionary<string, object>();
            var pais = _paisService.SearchFor(filters, string.Empty);
            ViewBag.PaisList = WebHelper.ToSelectListItem<PaisDTO>(pais, x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            // A stored id wins. Only when it is null does the first row of the list just built
            // stand in. A client with only PaisId set gets that country's departments and then the
            // first department's provinces.
            if (proveedor.PaisId != null)
            {
                filters.Add("paisId", proveedor.PaisId);
            }
            else
            {
                filters.Add("paisId", pais.FirstOrDefault().PaisId);
            }
            
            var departamento = _departamentoService.SearchFor(filters, string.Empty);
            ViewBag.DepartamentoList = WebHelper.ToSelectListItem<DepartamentoDTO>(departamento, x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            if (proveedor.DepartamentoId != null)
            {
                filters.Add("departamentoId", proveedor.DepartamentoId);
            }
            else
            {
                filters.Add("departamentoId", departamento.FirstOrDefault().DepartamentoId);
            }
            var provincia = _provinciaService.SearchFor(filters, string.Empty);
            ViewBag.ProvinciaList = WebHelper.ToSelectListItem<ProvinciaDTO>(provincia, x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            if (proveedor.ProvinciaId != null)
            {
                filters.Add("provinciaId", proveedor.ProvinciaId);
            }
            else
            {
                filters.Add("provinciaId", provincia.FirstOrDefault().ProvinciaId);
            }
            var distrito = _distritoService.SearchFor(filters, string.Empty);
            ViewBag.DistritoList = WebHelper.ToSelectListItem<DistritoDTO>(distrito, x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
        }

        /// <summary>
        /// Loads every payment-method type into ViewBag.tipoMetodoList. It is called from both
        /// branches of MetodoPagoEdit.
        /// </summary>
        private void ObtenerTipoMetodo(int tipoMetodoId)
        {
            var filters = new Dictionary<string, object>();
            var tipoMetodoList = tipoMetodoService.ListarTipoMetodo().ToList();
            
            // The generic type of ToSelectListItem is inferred from the list here, whereas the
            // other helpers write it explicitly.
            ViewBag.tipoMetodoList = WebHelper.ToSelectListItem(tipoMetodoList, x => x.TipoMetodoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
        }

        /// <summary>
        /// Fills the three ticket drop lists (state, type and priority) from their services with no
        /// filters. The list keys start in lower case, so the view must read them by those exact
        /// names.
        /// </summary>
        private void ObtenerDatosTicket()
        {
            var filters = new Dictionary<string, object>();
            var estadoTicketList = estadoTicketService.ListarEstadoTicket().ToList();
            ViewBag.estadoTicketList = WebHelper.ToSelectListItem(estadoTicketList, x => x.EstadoTicketId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            var tipoTicketList = tipoTicketService.ListarTipoTicket().ToList();
            ViewBag.tipoTicketList = WebHelper.ToSelectListItem(tipoTicketList, x => x.TipoTicketId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            var prioridadList = prioridadService.ListarPrioridad().ToList();
            ViewBag.prioridadList = WebHelper.ToSelectListItem(prioridadList, x => x.PrioridadId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
        }


        /// <summary>
        /// The posted request must carry a valid anti-forgery token. ValidateInput(false) turns off
        /// ASP.NET request validation for this action, so markup characters in the posted JSON
        /// reach the code unchanged.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Create(JsonHeader collection)
        {
            // Header holds the client fields, Row holds the contact grid and Detail holds the
            // address grid. Each is a JSON string that WebHelper turns into one dictionary or an
            // array of dictionaries.
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);            
            var dictionaryArray = WebHelper.JsonToArrayDictionary(collection.Row);
            var detaile = WebHelper.JsonToArrayDictionary(collection.Detail);
            var response = new JsonResultMessage();

            var proveedorDTO = new ClienteDTO();
            try
            {
                // ClienteId is read only when editing. A new client keeps the default 0, and the
                // contact and address rows built below copy that 0.
                if (collection.EditAction == "2")
                {
                    proveedorDTO.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                }
                proveedorDTO.PersonalId = Convert.ToInt32(headerDictionary["PersonalId"]);

                // An empty TipoPrecioId, MonedaId or FormaVentaId becomes null rather than failing
                // in Convert.ToInt32. A non-empty value that is not numeric still throws and ends
                // in the catch below.
                if (!string.IsNullOrEmpty(headerDictionary["TipoPrecioId"]))
                {
                    proveedorDTO.TipoPrecioId = Convert.ToInt32(headerDictionary["TipoPrecioId"]);
                }
                else
                {
                    proveedorDTO.TipoPrecioId = null;
                }
                
                if (!string.IsNullOrEmpty(headerDictionary["MonedaId"]))
                {
                    proveedorDTO.MonedaId = Convert.ToInt32(headerDictionary["MonedaId"]);
                }
                else
                {
                    proveedorDTO.MonedaId = null;
                }

                // Name and street fields are upper-cased and trimmed. They are read without
                // ContainsKey, so each of these keys must be present in Header or the lookup
                // throws into the catch.
                proveedorDTO.RazonSocial = headerDictionary["RazonSocial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreComercial = headerDictionary["NombreComercial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreVia = headerDictionary["NombreVia"].ToUpper().ToString().Trim();
                proveedorDTO.Nombres = headerDictionary["Nombres"].ToUpper().ToString().Trim();
                proveedorDTO.ApellidoPaterno = headerDictionary["ApellidoPaterno"].ToUpper().ToString().Trim();
                proveedorDTO.ApellidoMaterno = headerDictionary["ApellidoMaterno"].ToUpper().ToString().Trim();
                proveedorDTO.NombreVia = headerDictionary["NombreVia"].ToUpper().ToString().Trim();
                // NumeroVia and Interior are stored as sent, with no trimming and no upper-casing.
                proveedorDTO.NumeroVia = headerDictionary["NumeroVia"].ToString();
                proveedorDTO.Interior = headerDictionary["Interior"].ToString();
                // The birth date is parsed with Convert.ToDateTime, which uses the server's
                // current culture for the date format.
                proveedorDTO.FechaNacimiento = Convert.ToDateTime(headerDictionary["FechaNacimiento"]);
                proveedorDTO.TipoPersonaId = Convert.ToInt32(headerDictionary["TipoPersonaId"]);
                // DistritoId is the only client field checked with ContainsKey. When it is absent
                // or empty, the DTO keeps whatever DistritoId a new ClienteDTO starts with.
                if (headerDictionary.ContainsKey("DistritoId") && !string.IsNullOrEmpty(headerDictionary["DistritoId"]))
                {
                    proveedorDTO.DistritoId = Convert.ToInt32(headerDictionary["DistritoId"]);
                }
                // EmpresaId always comes from the logged-in user's company, never from the posted
                // data.
                proveedorDTO.EmpresaId = GetEmpresaId();
                proveedorDTO.DocumentoIdentidadId = Convert.ToInt32(headerDictionary["DocumentoIdentidadId"]);
                proveedorDTO.NumeroDocumento = headerDictionary["NumeroDocumento"].ToString().Trim();
                proveedorDTO.Telefono = headerDictionary["Telefono"].ToString().Trim();
                proveedorDTO.Celular = headerDictionary["Celular"].ToString().Trim();
                proveedorDTO.CorreoUno = headerDictionary["CorreoUno"].ToString().Trim();
                proveedorDTO.CorreoDos = headerDictionary["CorreoDos"].ToString().Trim();
                proveedorDTO.PaginaWeb = headerDictionary["PaginaWeb"].ToString().Trim();
                // "C" is the type value ListarBandeja filters on, so clients saved here appear in
                // that list.
                proveedorDTO.TipoCliente = "C";

                if (!string.IsNullOrEmpty(headerDictionary["FormaVentaId"]))
                {
                    proveedorDTO.FormaVentaId = Convert.ToInt32(headerDictionary["FormaVentaId"]);
                }
                else
                {
                    proveedorDTO.FormaVentaId = null;
                }
                // UserName and Password are trimmed and placed on the DTO next to the client data
                // for InsertarCliente or ActualizarCliente.
                proveedorDTO.UserName = headerDictionary["UserName"].Trim();
                proveedorDTO.Password = headerDictionary["Password"].Trim();
                ((AuditableEntityDto)proveedorDTO).Estado = EstadoConstante.ACTIVO;
                // Each Row dictionary becomes one ContactoDTO, keeping its ContactoId from the
                // grid and marked ACTIVO. Every key listed must exist in every row.
                proveedorDTO.ContactoDTOList = dictionaryArray.Select(dictionary => new ContactoDTO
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
                })                   
                .ToList();

                // Each Detail dictionary becomes an address. Fiscal is always set to "0" here
                // whatever the grid sent, and Estado is set through the AuditableEntityDto cast.
                proveedorDTO.DireccionDTOList = detaile.Select(dictionary =>
                {
                    var direccion = new DireccionClienteDTO
                    {
                        ClienteId = proveedorDTO.ClienteId,
                        DireccionId = Convert.ToInt32(dictionary["DireccionId"]),
                        NombreDireccion = dictionary["NombreDireccion"].ToString(),
                        Referencia = dictionary["Referencia"].ToString(),
                        Fiscal = "0",
                        DistritoId = Convert.ToInt32(dictionary["DistritoId"])
                    };
                    ((AuditableEntityDto)direccion).Estado = EstadoConstante.ACTIVO;
                    return direccion;
                }).ToList();

                // Only EditAction "1" inserts. Any other value, including one that is missing,
                // goes to ActualizarCliente with the ClienteId read above.
                if (collection.EditAction == "1")
                {
                    _clienteService.InsertarCliente(proveedorDTO);
                }
                else
                {
                    _clienteService.ActualizarCliente(proveedorDTO);
                }
                response.message = "Cliente grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                // Failures do not escape. The message of the exception is returned with success
                // false, so the page must check the flag instead of relying on an HTTP error.
                Logger.Error(ex);
                response.success = false;
                response.message = ex.Message;
            }
            return Json(response);
        }

        [HttpGet]
        public ActionResult ContactoEdit(string editAction, string contactoId)
        {
            // The empty filter dictionary means both lists below contain all areas and all
            // contacts, with no client or state restriction.
            var filters = new Dictionary<string, object>();

            var contacto = new ContactoDTO();
            // "1" renders an empty contact and "2" loads one by id. Any other editAction also
            // renders the empty contact.
            switch (editAction)
            {
                case "1":
                    break;
                case "2":
                    contacto = contactoService.GetById(Convert.ToInt32(contactoId));
                    break;
            }
            var areaList = areaService.SearchFor(filters, string.Empty);
            ViewBag.AreaList = WebHelper.ToSelectListItem<AreaDTO>(areaList, x => x.AreaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            var contactoList = contactoService.SearchFor(filters, string.Empty);
            ViewBag.ContactoList = WebHelper.ToSelectListItem<ContactoDTO>(contactoList, x => x.ContactoId.ToString(), x => x.NombreContacto, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            // The contact is rendered together with the area and contact lists in ViewBag.
            return PartialView(contacto);
        }

        public ActionResult CarouselEdit()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult DownloadFormat()
        {
            try
            {
                // The download is always the same template file from App_Data, offered under the
                // name cliente.xlsx.
                var fileName = "cliente.xlsx";
                var templateFile = Server.MapPath("~/App_Data/cliente.xlsx");

                var filters = new Dictionary<string, object>();
                // The whole file is read into memory. A missing file throws and is rethrown
                // without logging.
                var fileBytes = System.IO.File.ReadAllBytes(templateFile);
                return File(fileBytes, "application/octet-stream", fileName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult CrearCliente(JsonHeader collection)
        {
            // A header-only variant of Create. It saves a client without contact or address grids
            // and returns the stored result in response.data.
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);           
            var response = new JsonResultMessage();

            var proveedorDTO = new ClienteDTO();
            try
            {
                // ClienteId is read for EditAction "2", but this action always calls
                // InsertarCliente below.
                if (collection.EditAction == "2")
                {
                    proveedorDTO.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                }
                proveedorDTO.PersonalId = Convert.ToInt32(headerDictionary["PersonalId"]);

                if (!string.IsNullOrEmpty(headerDictionary["TipoPrecioId"]))
                {
                    proveedorDTO.TipoPrecioId = Convert.ToInt32(headerDictionary["TipoPrecioId"]);
                }
                else
                {
                    proveedorDTO.TipoPrecioId = null;
                }

                if (!string.IsNullOrEmpty(headerDictionary["MonedaId"]))
                {
                    proveedorDTO.MonedaId = Convert.ToInt32(headerDictionary["MonedaId"]);
                }
                else
                {
                    proveedorDTO.MonedaId = null;
                }

                proveedorDTO.RazonSocial = headerDictionary["RazonSocial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreComercial = headerDictionary["NombreComercial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreVia = headerDictionary["NombreVia"].ToUpper().ToString().Trim();
                proveedorDTO.Nombres = headerDictionary["Nombres"].ToUpper().ToString().Trim();
                proveedorDTO.ApellidoPaterno = headerDictionary["ApellidoPaterno"].ToUpper().ToString().Trim();
                proveedorDTO.ApellidoMaterno = headerDictionary["ApellidoMaterno"].ToUpper().ToString().Trim();
                proveedorDTO.NombreVia = headerDictionary["NombreVia"].ToUpper().ToString().Trim();
                // Street number, interior and birth date are not read from the request. They get
                // fixed values: empty strings and the current time.
                proveedorDTO.NumeroVia =string.Empty;
                proveedorDTO.Interior = string.Empty;
                proveedorDTO.FechaNacimiento = DateTime.Now;
                proveedorDTO.TipoPersonaId = Convert.ToInt32(headerDictionary["TipoPersonaId"]);
                if (headerDictionary.ContainsKey("DistritoId") && !string.IsNullOrEmpty(headerDictionary["DistritoId"]))
                {
                    proveedorDTO.DistritoId = Convert.ToInt32(headerDictionary["DistritoId"]);
                }
                proveedorDTO.DocumentoIdentidadId = Convert.ToInt32(headerDictionary["DocumentoIdentidadId"]);
                proveedorDTO.NumeroDocumento = headerDictionary["NumeroDocumento"].ToString().Trim();
                proveedorDTO.Telefono = headerDictionary["Telefono"].ToString().Trim();
                proveedorDTO.Celular = headerDictionary["Celular"].ToString().Trim();
                proveedorDTO.CorreoUno = headerDictionary["CorreoUno"].ToString().Trim();
                proveedorDTO.CorreoDos = headerDictionary["CorreoDos"].ToString().Trim();
                proveedorDTO.PaginaWeb = headerDictionary["PaginaWeb"].ToString().Trim();
                proveedorDTO.TipoCliente = "C";

                // Unlike Create, an empty FormaVentaId is not set to null explicitly; the new DTO
                // keeps its initial value.
                if (!string.IsNullOrEmpty(headerDictionary["FormaVentaId"]))
                {
                    proveedorDTO.FormaVentaId = Convert.ToInt32(headerDictionary["FormaVentaId"]);
                }
                proveedorDTO.EmpresaId = GetEmpresaId();
                ((AuditableEntityDto)proveedorDTO).Estado = EstadoConstante.ACTIVO;
                // The value InsertarCliente returns is passed back to the caller as response.data.
                var cliente= _clienteService.InsertarCliente(proveedorDTO);
                response.data = cliente;
                response.message = "Cliente grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                response.success = false;
                response.message = ex.Message;
            }
            return Json(response);
        }

        [HttpPost]
        public ActionResult CrearProveedor(JsonHeader collection)
        {
            // Same flow as CrearCliente, but it saves a record of type "P" with blank personal
            // names.
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var response = new JsonResultMessage();

            var proveedorDTO = new ClienteDTO();
            try
            {
                if (collection.EditAction == "2")
                {
                    proveedorDTO.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                }
                proveedorDTO.PersonalId = Convert.ToInt32(headerDictionary["PersonalId"]);

                if (!string.IsNullOrEmpty(headerDictionary["TipoPrecioId"]))
                {
                    proveedorDTO.TipoPrecioId = Convert.ToInt32(headerDictionary["TipoPrecioId"]);
                }
                else
                {
                    proveedorDTO.TipoPrecioId = null;
                }

                if (!string.IsNullOrEmpty(headerDictionary["MonedaId"]))
                {
                    proveedorDTO.MonedaId = Convert.ToInt32(headerDictionary["MonedaId"]);
                }
                else
                {
                    proveedorDTO.MonedaId = null;
                }

                proveedorDTO.RazonSocial = headerDictionary["RazonSocial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreComercial = headerDictionary["NombreComercial"].ToUpper().ToString().Trim();
                proveedorDTO.NombreVia = headerDictionary["NombreVia"].ToUpper().ToString().Trim();
                // Nombres and both surnames are forced to empty strings. Only RazonSocial and
                // NombreComercial carry the name.
                proveedorDTO.Nombres = string.Empty;
                proveedorDTO.ApellidoPaterno = string.Empty;
                proveedorDTO.ApellidoMaterno = string.Empty;
                proveedorDTO.NombreVia = headerDictionary["NombreVia"].ToUpper().ToString().Trim();
                proveedorDTO.NumeroVia = string.Empty;
                proveedorDTO.Interior = string.Empty;
                proveedorDTO.FechaNacimiento = DateTime.Now;
                proveedorDTO.TipoPersonaId = Convert.ToInt32(headerDictionary["TipoPersonaId"]);
                if (headerDictionary.ContainsKey("DistritoId") && !string.IsNullOrEmpty(headerDictionary["DistritoId"]))
                {
                    proveedorDTO.DistritoId = Convert.ToInt32(headerDictionary["DistritoId"]);
                }
                proveedorDTO.DocumentoIdentidadId = Convert.ToInt32(headerDictionary["DocumentoIdentidadId"]);
                proveedorDTO.NumeroDocumento = headerDictionary["NumeroDocumento"].ToString().Trim();
                proveedorDTO.Telefono = headerDictionary["Telefono"].ToString().Trim();
                proveedorDTO.Celular = headerDictionary["Celular"].ToString().Trim();
                proveedorDTO.CorreoUno = headerDictionary["CorreoUno"].ToString().Trim();
                proveedorDTO.CorreoDos = headerDictionary["CorreoDos"].ToString().Trim();
                proveedorDTO.PaginaWeb = headerDictionary["PaginaWeb"].ToString().Trim();
                // "P" differs from the "C" that ListarBandeja filters on.
                proveedorDTO.TipoCliente = "P";

                if (!string.IsNullOrEmpty(headerDictionary["FormaVentaId"]))
                {
                    proveedorDTO.FormaVentaId = Convert.ToInt32(headerDictionary["FormaVentaId"]);
                }
                else
                {
                    proveedorDTO.FormaVentaId = null;
                }
                proveedorDTO.EmpresaId = GetEmpresaId();
                ((AuditableEntityDto)proveedorDTO).Estado = EstadoConstante.ACTIVO;
                // This is also an insert whatever EditAction is, and the stored result goes back
                // in response.data.
                var cliente = _clienteService.InsertarCliente(proveedorDTO);
                response.data = cliente;
                response.message = "Cliente grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                response.success = false;
                response.message = ex.Message;
            }
            return Json(response);
        }

        [HttpGet]
        public ActionResult DireccionEdit(string editAction, string direccionId)
        {
            var direccion = new DireccionClienteDTO();
            // The default cascade is built first so that a new address has all four location
            // lists.
            ListarUbigeo();
            switch (editAction)
            {
                case "1":
                    ViewBag.IsNew = true;
                    break;
                case "2":
                    ViewBag.IsNew = false;
                    direccion = _direccionService.GetById(Convert.ToInt32(direccionId));
                    // This chain has no null guards. An address being edited must have its
                    // district, province and department loaded, or the action throws.
                    direccion.PaisId = direccion.DistritoDTO.ProvinciaDTO.DepartamentoDTO.PaisId;
                    direccion.DepartamentoId = direccion.DistritoDTO.ProvinciaDTO.DepartamentoId;
                    direccion.ProvinciaId = direccion.DistritoDTO.ProvinciaId;
                    // Fiscal is trimmed before rendering, so padded stored values such as "1 "
                    // reach the view as "1".
                    direccion.Fiscal = direccion.Fiscal.Trim();
                    // Editing replaces the default lists with the cascade for the saved country,
                    // department and province. The last ViewBag assignment wins.
                    ListarUbigeoContacto(direccion);
                    break;
            }
            return PartialView(direccion);
        }

        [HttpGet]
        public ActionResult MetodoPagoEdit(string editAction, string metodoPagoId)
        {
            // Both branches fill the payment-type list. Only "2" loads the stored payment method.
            // Any other editAction renders an empty MetodoPagoDTO without that list.
            var metodoPago = new MetodoPagoDTO();
            switch (editAction)
            {
                case "1":
                    ViewBag.IsNew = true;
                    ObtenerTipoMetodo(0);
                    break;
                case "2":
                    ViewBag.IsNew = false;
                    metodoPago = metodoPagoService.GetById(Convert.ToInt32(metodoPagoId));
                    ObtenerTipoMetodo(metodoPago.TipoMetodoId);
                    break;
            }
            return PartialView(metodoPago);
        }

        [HttpGet]
        public ActionResult TicketEdit(string editAction, string ticketId)
        {
            // The ticket drop lists are filled for "1" and "2" alike. An unknown editAction
            // renders an empty TicketDTO with no lists.
            var ticket = new TicketDTO();

            switch (editAction)
            {
                case "1":
                    ViewBag.IsNew = true;
                    ObtenerDatosTicket();
                    break;
                case "2":
                    ViewBag.IsNew = false;
                    ticket = ticketService.GetById(Convert.ToInt32(ticketId));
                    ObtenerDatosTicket();
                    break;
            }
            return PartialView(ticket);
        }

        /// <summary>
        /// The same cascade as ListarUbigeo(ClienteDTO), applied to an address's PaisId,
        /// DepartamentoId and ProvinciaId. It also sends no estado filter and falls back to the
        /// first row of a level whose id is null.
        /// </summary>
        private void ListarUbigeoContacto(DireccionClienteDTO proveedor)
        {
            var filters = new Dictionary<string, object>();
            var pais = _paisService.SearchFor(filters, string.Empty);
            ViewBag.PaisList = WebHelper.ToSelectListItem<PaisDTO>(pais, x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            if (proveedor.PaisId != null)
            {
                filters.Add("paisId", proveedor.PaisId);
            }
            else
            {
                filters.Add("paisId", pais.FirstOrDefault().PaisId);
            }

            var departamento = _departamentoService.SearchFor(filters, string.Empty);
            ViewBag.DepartamentoList = WebHelper.ToSelectListItem<DepartamentoDTO>(departamento, x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            if (proveedor.DepartamentoId != null)
            {
                filters.Add("departamentoId", proveedor.DepartamentoId);
            }
            else
            {
                filters.Add("departamentoId", departamento.FirstOrDefault().DepartamentoId);
            }
            var provincia = _provinciaService.SearchFor(filters, string.Empty);
            ViewBag.ProvinciaList = WebHelper.ToSelectListItem<ProvinciaDTO>(provincia, x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);

            if (proveedor.ProvinciaId != null)
            {
                filters.Add("provinciaId", proveedor.ProvinciaId);
            }
            else
            {
                filters.Add("provinciaId", provincia.FirstOrDefault().ProvinciaId);
            }
            var distrito = _distritoService.SearchFor(filters, string.Empty);
            ViewBag.DistritoList = WebHelper.ToSelectListItem<DistritoDTO>(distrito, x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
        }

        [HttpGet]
        public ActionResult ClienteEdit()
        {
            // Prefills a new client with the same default document type, staff member, person
            // type, price type and currency as case "1" of Create.
            var proveedor = new ClienteDTO();
            //Tipo Documento    
            var filters = new Dictionary<string, object> { { "codigo", "6" } };
            proveedor.DocumentoIdentidadId = _docIdentidadService.GetDocumentoIdentidadDTO(filters).DocumentoIdentidadId;
            //Usuario
            proveedor.PersonalId = GetPersonalId();

            filters = new Dictionary<string, object> { { "codigo", "002" } };
            proveedor.TipoPersonaId = _tipoProveedorService.GetTipoProveedor(filters).TipoPersonaId;
            proveedor.FechaNacimiento = DateTime.Now;
            // Fiscal is written through proveedor.DireccionClienteDTO, so that property must
            // already be non-null on a freshly constructed ClienteDTO.
            proveedor.DireccionClienteDTO.Fiscal = "1";

            //Tipo Precio
            proveedor.TipoPrecioId = _tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;

            //Moneda
            filters = new Dictionary<string, object> { { "codigo", "PEN" } };
            proveedor.MonedaId = _monedaService.GetMoneda(filters).MonedaId;
            ViewBag.IsNew = true;

            // ListarUbigeo is not called here, so among the location lists only PaisList, from
            // PopulateDropList, is set.
            PopulateDropList();
            return PartialView(proveedor);
        }

        [HttpPost]
        public ActionResult ContactoGuardar(JsonHeader collection)
        {
            // Header supplies the owning ClienteId and Detail supplies the contact's own fields.
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);            
            var detaileDictionary = WebHelper.JsonToDictionary(collection.Detail);
            var response = new JsonResultMessage();

            var contacto = new ContactoDTO();
            try
            {
                // ContactoId comes from Detail even on insert, and every key read here must be
                // present or the lookup throws.
                contacto.ContactoId = Convert.ToInt32(detaileDictionary["ContactoId"]);
                contacto.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                contacto.AreaId = Convert.ToInt32(detaileDictionary["AreaId"]);
                contacto.NombreContacto = Convert.ToString(detaileDictionary["NombreContacto"]);
                contacto.NumeroDocumentoContacto = Convert.ToString(detaileDictionary["NumeroDocumentoContacto"]);
                contacto.TelefonoContacto = Convert.ToString(detaileDictionary["TelefonoContacto"]);
                contacto.CelularContacto = Convert.ToString(detaileDictionary["CelularContacto"]);
                contacto.DireccionContacto = Convert.ToString(detaileDictionary["DireccionContacto"]);
                contacto.EmailContacto = Convert.ToString(detaileDictionary["EmailContacto"]);
                contacto.Estado = EstadoConstante.ACTIVO;

                // EditAction "1" calls InsertarContacto. Any other value calls the service's
                // generic Update with the same DTO.
                if (collection.EditAction == "1")
                {
                    contactoService.InsertarContacto(contacto);
                }
                else
                {
                    contactoService.Update(contacto);
                }
                
                response.message = "Contacto grabado satisfactoriamente.";
                return Json(response);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Unlike the client save actions, errors here are logged and rethrown, not
                // returned in a JsonResultMessage.
                throw ex;
            }
        }
        
        [HttpPost]
        public ActionResult DireccionGuardar(JsonHeader collection)
        {
            // Saves one address for the client given in Header, using the fields in Detail.
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var detaileDictionary = WebHelper.JsonToDictionary(collection.Detail);
            var response = new JsonResultMessage();

            var direccion = new DireccionClienteDTO();
            try
            {
                direccion.DireccionId = Convert.ToInt32(detaileDictionary["DireccionId"]);
                direccion.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                // NombreDireccion is upper-cased but not trimmed, while Referencia is trimmed but
                // keeps its case.
                direccion.NombreDireccion = detaileDictionary["NombreDireccion"].ToUpper().ToString();
                direccion.Referencia = detaileDictionary["Referencia"].Trim();
                // The district is read from the key DistritoContactoId, not DistritoId, so the
                // posted form must use that name.
                direccion.DistritoId = Convert.ToInt32(detaileDictionary["DistritoContactoId"]);
                ((AuditableEntityDto)direccion).Estado = EstadoConstante.ACTIVO;

                // When Fiscal is missing, "0" is stored. A sent value is only trimmed, so "1"
                // marks the address as fiscal.
                if (detaileDictionary.ContainsKey("Fiscal"))
                {
                    direccion.Fiscal = detaileDictionary["Fiscal"].Trim();
                }
                else
                {
                    direccion.Fiscal = "0";
                }
                // AuditDTO from the base controller is applied before either Create or Update
                // runs.
                AuditDTO(direccion);

                // "1" creates and any other EditAction updates, the same rule as the other save
                // actions.
                if (collection.EditAction == "1")
                {
                    _direccionService.Create(direccion);
                }
                else
                {
                    _direccionService.Update(direccion);
                }

                response.message = "Direccion grabado satisfactoriamente.";
                return Json(response);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult MetodoPagoGuardar(JsonHeader collection)
        {
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var detaileDictionary = WebHelper.JsonToDictionary(collection.Detail);
            var response = new JsonResultMessage();

            var metodoPago = new MetodoPagoDTO();
            try
            {
                // MetodoPagoId and TipoMetodoId are parsed from Detail, and ClienteId from Header.
                // Empty strings throw FormatException and are rethrown.
                metodoPago.MetodoPagoId = Convert.ToInt32(detaileDictionary["MetodoPagoId"]);
                metodoPago.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                metodoPago.TipoMetodoId = Convert.ToInt32(detaileDictionary["TipoMetodoId"]);
                metodoPago.Nombre = detaileDictionary["Nombre"].ToString();
                // FechaExpira is set to the current time on every save, whatever the form held.
                metodoPago.FechaExpira = DateTime.Now;
                // Estado is set to the literal "1".
                metodoPago.Estado = "1";
                AuditDTO(metodoPago);

                if (collection.EditAction == "1")
                {
                    metodoPagoService.Create(metodoPago);
                }
                else
                {
                    metodoPagoService.Update(metodoPago);
                }

                response.message = "Metodo de pago grabado satisfactoriamente.";
                return Json(response);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult TicketGuardar(JsonHeader collection)
        {
            var headerDictionary = WebHelper.JsonToDictionary(collection.Header);
            var detaileDictionary = WebHelper.JsonToDictionary(collection.Detail);
            var response = new JsonResultMessage();

            var metodoPago = new TicketDTO();
            try
            {
                // The variable named metodoPago holds a TicketDTO. All ids come from Detail except
                // ClienteId, which comes from Header.
                metodoPago.TicketId = Convert.ToInt32(detaileDictionary["TicketId"]);
                metodoPago.ClienteId = Convert.ToInt32(headerDictionary["ClienteId"]);
                metodoPago.TipoTicketId = Convert.ToInt32(detaileDictionary["TipoTicketId"]);
                metodoPago.PrioridadId = Convert.ToInt32(detaileDictionary["PrioridadId"]);
                metodoPago.EstadoTicketId = Convert.ToInt32(detaileDictionary["EstadoTicketId"]);
                AuditDTO(metodoPago);

                // FechaEmision is set only when creating. On update the DTO leaves it at its
                // initial value.
                if (collection.EditAction == "1")
                {
                    metodoPago.FechaEmision = DateTime.Now;
                    ticketService.Create(metodoPago);
                }
                else
                {
                    ticketService.Update(metodoPago);
                }

                response.message = "Direccion grabado satisfactoriamente.";
                return Json(response);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public async Task<JsonResult> GetPersonal(string query)
        {
            // Searches staff by the query text and returns {id, text} pairs. A failure returns
            // success false with the message instead of throwing.
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var personalDTO = await _personalService.ListarPersonal(query);
                var listado = personalDTO;
                // Each item carries PersonalId as id and only Nombres as text, without surnames.
                var select2items = (from f in listado.AsEnumerable()
                                    select new
                                    {
                                        id = f.PersonalId,
                                        text = f.Nombres
                                    });
                // select2items is a deferred query. It is enumerated when Json serializes the
                // response, after this try block has ended.
                jsonResultMessage.data = select2items;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            // AllowGet is passed, but the HttpPost attribute still limits this action to POST
            // requests.
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public async Task<JsonResult> GetContacto(string query)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                // The string overload of ListarContacto searches contacts by the query text. The
                // same {id, text} shape is returned as in GetPersonal.
                var personalDTO = await contactoService.ListarContacto(query);
                var listado = personalDTO;
                var select2items = (from f in listado.AsEnumerable()
                                    select new
                                    {
                                        id = f.ContactoId,
                                        text = f.NombreContacto
                                    });
                jsonResultMessage.data = select2items;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public async Task<JsonResult> GetContactoById(int id)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                // The int overload of ListarContacto is used. It gives a sequence, of which only
                // the first item is sent.
                var personalDTO = await contactoService.ListarContacto(id);
                var listado = personalDTO;
                var select2items = (from f in listado.AsEnumerable()
                                    select new
                                    {
                                        id = f.ContactoId,
                                        text = f.NombreContacto,
                                        areaId = f.AreaId,
                                        numeroDocumentoContacto = f.NumeroDocumentoContacto, 
                                        telefonoContacto = f.TelefonoContacto, 
                                        celularContacto = f.CelularContacto, 
                                        emailContacto = f.EmailContacto, 
                                        direccionContacto = f.DireccionContacto,
                                    });
                // FirstOrDefault sends the first match, or null data when the id finds nothing.
                // The success flag is not changed in either case.
                jsonResultMessage.data = select2items.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetDepartamento(int paisId)
        {
            // Returns the departments of one country as select items for the cascade. Errors come
            // back as success false with the message.
            var response = new JsonResultMessage();
            try
            {
                var filters = new Dictionary<string, object> { { "paisId", paisId } };
                var departamento = _departamentoService.SearchFor(filters, string.Empty);
                // Unlike ListarUbigeo, only paisId is filtered, with no estado key.
                response.data = WebHelper.ToSelectListItem<DepartamentoDTO>(departamento, x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                response.message = ex.Message;
                response.success = false;
            }
            return Json(response, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetProvincia(int departamentoId)
        {
            var response = new JsonResultMessage();
            try
            {
                // Same pattern for provinces of one department, but errors are logged and rethrown
                // instead of being returned in the response.
                var filters = new Dictionary<string, object> { { "departamentoId", departamentoId } };
                var provincia = _provinciaService.SearchFor(filters, string.Empty);
                
                response.data = WebHelper.ToSelectListItem<ProvinciaDTO>(provincia, x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return Json(response, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetDistrito(int provinciaId)
        {
            var response = new JsonResultMessage();
            try
            {
                // Districts of one province. Errors are rethrown, as in GetProvincia.
                var filters = new Dictionary<string, object> { { "provinciaId", provinciaId } };
                var distrito = _distritoService.SearchFor(filters, string.Empty);
                response.data = WebHelper.ToSelectListItem<DistritoDTO>(distrito, x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Mostrar_Seleccionar, string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return Json(response, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetClienteSunat(string numeroruc,string tipoDoc)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                // The service base URL and token are read from appSettings. A missing UrlApiRuc
                // gives RestSharp a null base URL.
                string token = WebConfigurationManager.AppSettings["TolkenApiRuc"];                
                var client = new RestSharp.RestClient(WebConfigurationManager.AppSettings["UrlApiRuc"]);

                string tipoDocs = string.Empty;
                // tipoDoc "24" selects the "dni" path and "27" the "ruc" path. Any other value, or
                // null, leaves the segment empty. A null tipoDoc throws at Equals and ends in the
                // catch.
                if (tipoDoc.Equals("24")) 
                {
                    tipoDocs = "dni";
                }
                else if (tipoDoc.Equals("27"))
                {
                    tipoDocs = "ruc";
                }
                // For tipoDoc "27" and numeroruc "123", the request is GET "/ruc?numero=123"
                // against the configured base URL. The number is added to the URL unencoded.
                var request = new RestSharp.RestRequest("/" + tipoDocs + "?numero=" + numeroruc, RestSharp.Method.GET);
                // The call is synchronous. A transport failure leaves Content empty, and the
                // parsing below then throws into the catch.
                RestSharp.IRestResponse response2 = client.Execute(request);
                var content = response2.Content;

                // The same content is read twice: once as a ClienteViewModel for the reply and
                // once as a JObject to look for an error property.
                var cliente = Newtonsoft.Json.JsonConvert.DeserializeObject<ClienteViewModel>(content);
                //If error get message
                var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(content);
                // A non-empty "error" property becomes an ApplicationException. The catch turns it
                // into success false carrying that text as the message.
                var error = Convert.ToString(jsonObject["error"]);

                if (!string.IsNullOrEmpty(error)) {
                    throw new ApplicationException(error);
                }


                // Only a response without an error sets data, and then to the deserialized view
                // model.
                jsonResultMessage.data = cliente;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage);
        }

        [HttpPost]
        public async Task<ActionResult> FileUpload(HttpPostedFileBase fileBase, string clienteId)
        {
            var jsonResultMessage = new JsonResultMessage();
            try
            {
                var clienteDTO = new ClienteDTO();
                // The stored name is a new GUID in "N" format (32 hex digits) plus the original
                // extension, so "foto.png" becomes that GUID followed by ".png" and uploads never
                // collide on name.
                var fileName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileBase.FileName);
                // The upload to storage happens only for a file with content. An empty file skips
                // it.
                if (fileBase != null && fileBase.ContentLength > 0)
                {
                    Stream stream = fileBase.InputStream;
                    // The storage path is built from GetNroDocumento() and
                    // RutasDocumento.ARCHIVOS. The request stream is passed directly, without
                    // copying.
                    var awsfileUpload = new AwsFileUpload
                    {
                        Filename = Path.GetFileName(fileName),
                        NroDocumento = GetNroDocumento(),
                        ContentType = fileBase.ContentType,
                        Ruta = RutasDocumento.ARCHIVOS,
                        Stream = stream
                    };
                    await awsAzureService.AmazonS3UploadAsync(awsfileUpload);
                }
                // The client's Avatar is then set to the generated name through ActualizarPhoto. A
                // non-numeric clienteId throws before that call.
                clienteDTO.ClienteId = Convert.ToInt32(clienteId);
                clienteDTO.Avatar = fileName;
                _clienteService.ActualizarPhoto(clienteDTO);
                jsonResultMessage.message = "La carga de imagen se realizo exitosamente.";
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        [HttpPost]
        public async Task<ActionResult> ExportCliente()
        {
            try
            {
                // No filters are sent, so the export request is the same for every caller.
                var filters = new Dictionary<string, object>();

                var fileBytes = await _clienteService.ExportCliente(filters);
                // DateTime.Now.ToString() uses the server culture, so the characters in the
                // download name follow that culture's date and time format.
                var fileName = "cliente-" + DateTime.Now.ToString() + ".xlsx";
                return File(fileBytes, "application/octet-stream", fileName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }
    }
}
