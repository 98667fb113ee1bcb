/*
 * Serves the company administration screens: a list filtered by the caller's role, a create/edit
 * form with chained country, department, province and district drop-downs, and a save action that
 * also stores the company's logo and certificate files. The form's GET action fills ViewBag lists
 * through ListarUbigeo before rendering, and GetDepartamento, GetProvincia and GetDistrito each
 * refresh one chained level when the user picks a parent. Saving goes from the posted JsonHeader
 * through the EmpresaDTO mapping to CreateEmpresa or UpdateEmpresa, then to the file uploads keyed
 * by NumeroRuc. File names are generated before the database call, so the stored names are the
 * ones used for the uploads. GetClienteSunat looks up contributor data at the endpoint configured
 * under UrlApiRuc.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using Newtonsoft.Json.Linq;
using NLog;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;


namespace belriVex.Web.Areas.AM.Controllers
{
    /// <summary>
    /// Relies on AppController's SysMaster, EsAdministrador and GetEmpresaId to scope the listing
    /// and to set the parent company of every saved record.
    /// </summary>
    public class EmpresaController : AppController
    {
        /// <summary>
        /// Shared by all instances; every catch block writes the exception here before rethrowing
        /// it or returning its message.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IEmpresaService _empresaService;
        private readonly ISucursalService _sucursalService;
        /// <summary>
        /// Used only by the POST Create, which streams the logo and certificate files through it.
        /// </summary>
        private readonly IAwsAzureService s3Service;
        private readonly IPaisService _paisService;
        private readonly IDepartamentoService _departamentoService;
        private readonly IProvinciaService _provinciaService;
        private readonly IDistritoService _distritoService;
        private readonly IDocumentoIdentidadService _docIdentidadService;
        private readonly IServiceClient _serviceClient;



        /// <summary>
        /// All dependencies are injected; usuarioService is passed on to AppController and not kept
        /// here.
        /// </summary>
        public EmpresaController(IEmpresaService empresaService
            , IAwsAzureService   s3Service
            , IPaisService paisService
            , IDepartamentoService departamentoService
            , IProvinciaService provinciaService
            , IDistritoService distritoService
            , IDocumentoIdentidadService documentoIdentidadService
            , ISucursalService sucursalService
            , IUsuarioService usuarioService
            , IServiceClient serviceClient) : base(usuarioService)
        {
            _empresaService = empresaService;
            _sucursalService = sucursalService;
            _paisService = paisService;
            _departamentoService = departamentoService;
            _provinciaService = provinciaService;
            _distritoService = distritoService;
            _docIdentidadService = documentoIdentidadService;
            _serviceClient = serviceClient;
            this.s3Service  = s3Service ;
           
        }

        /// <summary>
        /// Renders the list view with no model; its rows come later from ListarBandeja.
        /// </summary>
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        /// <summary>
        /// Only non-empty arguments become filter keys, so a missing key means "no filter on that
        /// field"; for example codigo="" and nombre="ACME" send just {"nombre":"ACME"}.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string nombre, string numeroRuc, string telefono)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    dictionary.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(nombre))
                {
                    dictionary.Add("nombre", nombre);
                }
                if (!string.IsNullOrEmpty(numeroRuc))
                {
                    dictionary.Add("numeroRuc", numeroRuc);
                }
                if (!string.IsNullOrEmpty(telefono))
                {
                    dictionary.Add("telefono", telefono);
                }
                // A SysMaster caller gets no company key and sees every company; an administrator
                // of company 5 gets empresaParentId=5, and any other user gets empresaId=5.
                if (!SysMaster())
                {
                    if (EsAdministrador())
                    {
                        dictionary.Add("empresaParentId", GetEmpresaId());
                    }
                    else
                    {
                        dictionary.Add("empresaId", GetEmpresaId());
                    }
                }
                IEnumerable<EmpresaDTO> enumerable = _empresaService.ListarEmpresa(dictionary);
                // index is captured by the projection and increments once per row, so Item numbers
                // the rows 1..n in the order the service returned them.
                int index = 1;
                // The anonymous object is serialized as-is; each aaData row carries its Item
                // number and, under Campos, the fields the grid displays.
                var data = new
                {
                    iTotalDisplayRecords = 1,
                    iTotalRecords = 1,
                    sEcho = enumerable.Count(),
                    aaData = (from f in enumerable.AsEnumerable()
                              select new
                              {
                                  Item = index++,
                                  Campos = new
                                  {
                                      empresaId = f.EmpresaId,
                                      numeroRuc = f.NumeroRuc,
                                      razonSocial = f.RazonSocial,
                                      correo = f.Correo,
                                      direccion = f.Direccion,
                                      telefono = f.Telefono
                                  }
                              })
                };
              

                // The default Json overload refuses GET requests, which matches the HttpPost
                // attribute on this action.
                return Json((object)data);
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so the client gets an error response
                // rather than a JSON message.
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// editAction "1" prepares a blank form and "2" loads company empresaId; any other value
        /// renders an empty DTO with IsNew true and no drop-down lists in ViewBag.
        /// </summary>
        [HttpGet]
        public ActionResult Create(string editAction, string empresaId)
        {
            EmpresaDTO empresaDTO = new EmpresaDTO();
            try
            {
                ViewBag.IsNew = true;
                switch (editAction)
                {
                    case "1":
                        {
                            ViewBag.Title = "Nuevo Empresa";
                            // A new company starts with the identity document whose codigo is "6"
                            // preselected.
                            empresaDTO.DocumentoIdentidadId = _docIdentidadService.GetDocumentoIdentidadDTO(new Dictionary<string, object>
                        {
                            { "codigo", "6" }
                        }).DocumentoIdentidadId;
                            empresaDTO.EditAction = editAction;
                            ListarUbigeo();
                            break;
                        }
                    case "2":
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Empresa";
                        // Convert.ToInt32 turns a null empresaId into 0 and throws FormatException
                        // on non-numeric text.
                        empresaDTO = _empresaService.GetById(Convert.ToInt32(empresaId));
                        empresaDTO.EditAction = editAction;
                        // The booleans become "0"/"1" strings for the form; on save,
                        // EmpresaDTO(collection) sets the flags from whether the keys are present.
                        empresaDTO.Seguridad = ((!empresaDTO.SeguridadSsl) ? "0" : "1");
                        empresaDTO.ModoOnline = ((!empresaDTO.Online) ? "0" : "1");
                        ListarUbigeo(empresaDTO);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return PartialView(empresaDTO);
        }

        /// <summary>
        /// Fills the drop-downs for a new company by taking the first item at each level, so the
        /// department, province and district lists hold the children of the first country,
        /// department and province. An empty list at any level makes FirstOrDefault return null,
        /// and the following property access throws.
        /// </summary>
        private void ListarUbigeo()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The document-type and country queries must run before any key is added, while the
            // dictionary is still empty. The same dictionary is then reused, so the province query
            // also carries paisId and the district query carries all three ids.
            var    lstDocumento = _docIdentidadService.SearchFor(dictionary).Cast<DocumentoIdentidadDTO>().ToList();
            ViewBag.ListaDocIdenti = lstDocumento.ToSelectListItem((DocumentoIdentidadDTO x) => x.DocumentoIdentidadId.ToString(), (DocumentoIdentidadDTO x) => x.Nombre);
            List<PaisDTO> list = _paisService.SearchFor(dictionary);
            ViewBag.PaisList = list.ToSelectListItem((PaisDTO x) => x.PaisId.ToString(), (PaisDTO x) => x.Nombre);
            dictionary.Add("paisId", list.FirstOrDefault().PaisId);
            List<DepartamentoDTO> list2 = _departamentoService.SearchFor(dictionary);
            ViewBag.DepartamentoList = list2.ToSelectListItem((DepartamentoDTO x) => x.DepartamentoId.ToString(), (DepartamentoDTO x) => x.Nombre);
            dictionary.Add("departamentoId", list2.FirstOrDefault().DepartamentoId);
            List<ProvinciaDTO> list3 = _provinciaService.SearchFor(dictionary);
            ViewBag.ProvinciaList = list3.ToSelectListItem((ProvinciaDTO x) => x.ProvinciaId.ToString(), (ProvinciaDTO x) => x.Nombre);
            dictionary.Add("provinciaId", list3.FirstOrDefault().ProvinciaId);
            List<DistritoDTO> list4 = _distritoService.SearchFor(dictionary);
            ViewBag.DistritoList = list4.ToSelectListItem((DistritoDTO x) => x.DistritoId.ToString(), (DistritoDTO x) => x.Nombre);
        }

        /// <summary>
        /// Edit variant: each level is filtered by the ids on the saved company's district chain,
        /// so every list shows the siblings of the stored choice. It needs GetById to have filled
        /// DistritoDTO, ProvinciaDTO and DepartamentoDTO.
        /// </summary>
        private void ListarUbigeo(EmpresaDTO empresaDTO)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            var lstDocumento = _docIdentidadService.SearchFor(dictionary).Cast<DocumentoIdentidadDTO>().ToList();
            ViewBag.ListaDocIdenti = lstDocumento.ToSelectListItem((DocumentoIdentidadDTO x) => x.DocumentoIdentidadId.ToString(), (DocumentoIdentidadDTO x) => x.Nombre);
            List<PaisDTO> list = _paisService.SearchFor(dictionary);
            ViewBag.PaisList = list.ToSelectListItem((PaisDTO x) => x.PaisId.ToString(), (PaisDTO x) => x.Nombre);
            dictionary.Add("paisId", empresaDTO.DistritoDTO.ProvinciaDTO.DepartamentoDTO.PaisId);
            List<DepartamentoDTO> list2 = _departamentoService.SearchFor(dictionary);
            ViewBag.DepartamentoList = list2.ToSelectListItem((DepartamentoDTO x) => x.DepartamentoId.ToString(), (DepartamentoDTO x) => x.Nombre);
            dictionary.Add("departamentoId", empresaDTO.DistritoDTO.ProvinciaDTO.DepartamentoId);
            List<ProvinciaDTO> list3 = _provinciaService.SearchFor(dictionary);
            ViewBag.ProvinciaList = list3.ToSelectListItem((ProvinciaDTO x) => x.ProvinciaId.ToString(), (ProvinciaDTO x) => x.Nombre);
            dictionary.Add("provinciaId", empresaDTO.DistritoDTO.ProvinciaId);
            List<DistritoDTO> list4 = _distritoService.SearchFor(dictionary);
            ViewBag.DistritoList = list4.ToSelectListItem((DistritoDTO x) => x.DistritoId.ToString(), (DistritoDTO x) => x.Nombre);
        }

        /// <summary>
        /// Requires an anti-forgery token and always answers with a JsonResultMessage. Failures
        /// inside the try block come back as success=false with the exception message instead of an
        /// error response.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection, HttpPostedFileBase fileFirma, HttpPostedFileBase fileImage)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            // The mapping runs outside the try block, so a missing header key throws
            // KeyNotFoundException out of the action instead of producing a JSON message.
            EmpresaDTO empresaDTO = EmpresaDTO(collection);
           
            try
            {
                // Each upload gets a random 32-hex-digit name that keeps the original extension,
                // so "logo.PNG" becomes "<guid>.PNG". With no file the name is "", which replaces
                // the string.Empty set by the mapping.
                empresaDTO.Logo = fileImage != null ? Guid.NewGuid().ToString("N") + Path.GetExtension(fileImage.FileName) : "";
                empresaDTO.Certificado = fileFirma != null ? Guid.NewGuid().ToString("N") + Path.GetExtension(fileFirma.FileName) : "";

                // For any EditAction other than "1" or "2", nothing is saved and message keeps its
                // default, but the uploads below still run.
                switch (collection.EditAction)
                {
                    case "1":
                        _empresaService.CreateEmpresa(empresaDTO);
                        jsonResultMessage.message = "Grabado satisfactoriamente.";
                        break;
                    case "2":
                        _empresaService.UpdateEmpresa(empresaDTO);
                        jsonResultMessage.message = "Actualizado satisfactoriamente.";
                        break;
                }

                // Uploads run only after the save has returned. If an upload throws, the database
                // change stays in place and the client receives success=false.
                if (fileImage != null)
                {
                    if (fileImage.ContentLength > 0)
                    {
                        Stream PostedFile = fileImage.InputStream;
                        AwsFileUpload awsFileUpload = new AwsFileUpload();
                        // Path.GetFileName leaves the generated name unchanged. The trimmed
                        // NumeroRuc groups the files per company, and MimeMapping derives the
                        // content type from the extension.
                        awsFileUpload.Filename = Path.GetFileName(empresaDTO.Logo);
                        awsFileUpload.NroDocumento = empresaDTO.NumeroRuc.Trim(); 
                        awsFileUpload.ContentType = MimeMapping.GetMimeMapping(empresaDTO.Logo);
                        awsFileUpload.Ruta = RutasDocumento.LOGO;
                        awsFileUpload.Stream = PostedFile;
                        await s3Service.AmazonS3UploadAsync(awsFileUpload);
                    }
                }

                 // The certificate follows the same steps as the logo but goes under
                 // RutasDocumento.CERTIFICADO.
                 if (fileFirma != null)
                    {
                        if (fileFirma.ContentLength > 0)
                        {
                            Stream PostedFile = fileFirma.InputStream;
                            AwsFileUpload awsFileUpload = new AwsFileUpload();
                            awsFileUpload.Filename = Path.GetFileName(empresaDTO.Certificado);
                            awsFileUpload.NroDocumento = empresaDTO.NumeroRuc.Trim();
                            awsFileUpload.ContentType = MimeMapping.GetMimeMapping(empresaDTO.Certificado);
                            awsFileUpload.Ruta = RutasDocumento.CERTIFICADO;
                            awsFileUpload.Stream = PostedFile;
                            await s3Service.AmazonS3UploadAsync(awsFileUpload);
                             
                        }
                    }
                

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }
            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Converts the posted Header JSON into a string dictionary and copies it field by field;
        /// any required key that is missing throws KeyNotFoundException. EmpresaId is read only
        /// when editing, and EmpresaPadreId is always the current user's company.
        /// </summary>
        public EmpresaDTO EmpresaDTO(JsonHeader collection)
        {
            Dictionary<string, string> dictionary = WebHelper.JsonToDictionary(collection.Header);
            EmpresaDTO empresaDTO = new EmpresaDTO();
            if (collection.EditAction == "2")
            {
                empresaDTO.EmpresaId = Convert.ToInt32(dictionary["EmpresaId"]);
            }
            empresaDTO.EmpresaPadreId = GetEmpresaId();
            empresaDTO.NumeroRuc = dictionary["NumeroRuc"].ToString();
            empresaDTO.DocumentoIdentidadId = Convert.ToInt32(dictionary["DocumentoIdentidadId"]);
            empresaDTO.Nombre = dictionary["Nombre"].ToString();
            empresaDTO.RazonSocial = dictionary["RazonSocial"].ToString();
            empresaDTO.Direccion = dictionary["Direccion"].ToString();
            empresaDTO.Urbanizacion = dictionary["Urbanizacion"].ToString();
            empresaDTO.Telefono = dictionary["Telefono"].ToString();
            empresaDTO.Correo = dictionary["Correo"].ToString();
            empresaDTO.Usuario = dictionary["Usuario"].ToString();
            empresaDTO.CorreoRemitente = dictionary["CorreoRemitente"].ToString();
            empresaDTO.AliasCorreo = dictionary["AliasCorreo"].ToString();
            empresaDTO.Contrasena = dictionary["Contrasena"].ToString();
            empresaDTO.ServerSmtp = dictionary["ServerSmtp"].ToString();
            empresaDTO.PuertoSmtp = dictionary["PuertoSmtp"].ToString();
            // Only the presence of the key counts, so a posted value of "0" still sets
            // SeguridadSsl to true; the same applies to ModoOnline below.
            if (dictionary.ContainsKey("Seguridad"))
            {
                empresaDTO.SeguridadSsl = true;
            }
            if (dictionary.ContainsKey("ModoOnline"))
            {
                empresaDTO.Online = true;
            }
            empresaDTO.UsuarioSol = dictionary["UsuarioSol"].ToString();
            empresaDTO.ClaveSol = dictionary["ClaveSol"].ToString();
            // Storage routes always come from RutasDocumento constants and never from the form.
            empresaDTO.RutaXml = RutasDocumento.TRAMA_SIN_FIRMA;
            empresaDTO.RutaPdf = RutasDocumento.DOCUMENTOS;
            empresaDTO.RutaCrd = RutasDocumento.CDR;
            empresaDTO.RutaFirma = RutasDocumento.TRAMA_FIRMADO;
            // Cleared here; the POST Create then sets it to the generated name or "".
            empresaDTO.Logo = string.Empty;
            empresaDTO.PaginaWeb = dictionary["PaginaWeb"].ToString();
            empresaDTO.DistritoId = Convert.ToInt32(dictionary["DistritoId"]);
            empresaDTO.ContrasenaFirma = dictionary["ContrasenaFirma"].ToString();
            return empresaDTO;
        }

        /// <summary>
        /// Opens the file read-only, sizes the array to the file length and fills it with a single
        /// Read call. Close is reached only if no exception occurs first.
        /// </summary>
        public byte[] ImageToBinary(string imagePath)
        {
            FileStream fileStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
            byte[] array = new byte[fileStream.Length];
            fileStream.Read(array, 0, (int)fileStream.Length);
            fileStream.Close();
            return array;
        }

        /// <summary>
        /// Called when the country changes; errors come back as success=false with the message
        /// instead of being thrown.
        /// </summary>
        [HttpPost]
        public JsonResult GetDepartamento(int paisId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>
                {
                    { "paisId", paisId }
                };
                var lstDepartamento = _departamentoService.SearchFor(dictionary);
                jsonResultMessage.data = lstDepartamento.ToSelectListItem((DepartamentoDTO x) => x.DepartamentoId.ToString(), (DepartamentoDTO x) => x.Nombre);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Unlike GetDepartamento, this action logs errors and rethrows them instead of returning a
        /// message.
        /// </summary>
        [HttpPost]
        public JsonResult GetProvincia(int departamentoId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>
                {
                    { "departamentoId", departamentoId }
                };
                var lstProvincias = _provinciaService.SearchFor(dictionary);
                jsonResultMessage.data = lstProvincias.ToSelectListItem((ProvinciaDTO x) => x.ProvinciaId.ToString(), (ProvinciaDTO x) => x.Nombre);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Handles the last level of the chain; errors are logged and rethrown, as in GetProvincia.
        /// </summary>
        [HttpPost]
        public JsonResult GetDistrito(int provinciaId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>
                {
                    { "provinciaId", provinciaId }
                };
                var lstDistrito = _distritoService.SearchFor(dictionary);
                jsonResultMessage.data = lstDistrito.ToSelectListItem((DistritoDTO x) => x.DistritoId.ToString(), (DistritoDTO x) => x.Nombre);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Issues a GET to the UrlApiRuc base URL and parses the body as JSON. It takes the "data"
        /// property and deserializes it into ClienteViewModel. A body that is not JSON makes
        /// JObject.Parse throw, and the caller then receives success=false with that message.
        /// </summary>
        [HttpPost]
        public JsonResult GetClienteSunat(string numeroruc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {

                var clientParam = new RestClient(WebConfigurationManager.AppSettings["UrlApiRuc"]);
                // numeroruc is appended to the path as given, so "20123456789" requests
                // "Contribuyentes/20123456789".
                RestRequest param = new RestRequest("Contribuyentes/" + numeroruc, Method.GET);
                IRestResponse response = clientParam.Execute(param);
                var content = response.Content;
                JObject json = JObject.Parse(content);
                var data = Convert.ToString(json["data"]);
                var cliente = Newtonsoft.Json.JsonConvert.DeserializeObject<ClienteViewModel>(data);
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
    }
}
