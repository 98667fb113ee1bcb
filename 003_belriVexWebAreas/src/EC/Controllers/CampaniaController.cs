/*
 * Serves the campaign screens of the EC area: partial views for the tray and the edit forms, JSON
 * grid data for campaigns and their slides and banners, and actions that save or deactivate
 * records. Each uploaded slide or banner image gets a new GUID-based name whose extension must
 * pass ExtensionImagen. It is then sent through IAwsAzureService to the ARCHIVOS path, and that
 * name is stored on the DTO as ImagenMin or ImagenMax. PreviewImage turns stored names into
 * RouteImagen URLs, and RouteImagen downloads the bytes by the same name and streams them back.
 * Grid listings return everything as one page, with rows numbered from 1 in output order.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.IO;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace belriVex.Web.Areas.EC.Controllers
{
    public class CampaniaController : Controller
    {
        private readonly ICampanaService _campanaService;
        private readonly ICampanaSlideService _campanaSlideService;
        private readonly ICampanaBannerService _campanaBannerService;
        /// <summary>
        /// Read from the FileUpload app setting once, when the type is first used, and shared by
        /// all instances.
        /// </summary>
        private static string filepathkey = WebConfigurationManager.AppSettings["FileUpload"];
        private readonly IAwsAzureService _awsAzureService;
        public CampaniaController(ICampanaService campanaService, ICampanaSlideService campanaSlideService, ICampanaBannerService campanaBannerService, IAwsAzureService awsAzureService)
        {
            _campanaSlideService = campanaSlideService;
            _campanaService = campanaService;
            _campanaBannerService = campanaBannerService;
            _awsAzureService = awsAzureService;
        }

        /// <summary>
        /// Returns the extension of fileName, dot included, after checking the MIME type ASP.NET
        /// maps for it. The fixed base name "archivo" is prefixed so that only the extension drives
        /// the lookup.
        /// </summary>
        internal static string ExtensionImagen(string fileName)
        {
            var extension = Path.GetExtension(fileName);
            var mime = MimeMapping.GetMimeMapping("archivo" + extension);
            if (mime.IndexOf("svg", StringComparison.OrdinalIgnoreCase) >= 0 || !(mime.StartsWith("image/", StringComparison.OrdinalIgnoreCase) || mime == "application/octet-stream"))
            {
                throw new InvalidOperationException("Tipo de archivo no permitido.");
            }
            return extension;
        }

        /// <summary>
        /// Returns the tray partial; its grid rows are fetched separately by posting to
        /// ListarBandeja.
        /// </summary>
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public async Task<ActionResult> ListarBandeja()
        {
            // The filter dictionary stays empty, so the service is asked for campaigns without any
            // filter.
            var filtros = new Dictionary<string, object>();

            try
            {
                var data = await _campanaService.ListarCampana(filtros);
                // The lambda below captures and increments this counter as the serializer
                // enumerates the query, so rows get ids 1, 2, 3 in output order.
                var n = 1;
                // page and rows are fixed at 1 and records is the full count, so the grid gets
                // every campaign in one response with no server paging. Dates are formatted
                // day/month/year. EstadoDescripcion shows the active letter only for ACTIVO and
                // the inactive letter for any other EstadoBaja value.
                var result = new
                {
                    page = 1,
                    rows = 1,
                    records = data.Count(),
                    data = data.AsEnumerable().Select(s => new
                    {
                        id = n++,
                        cell = new
                        {
                            s.CampanaId,
                            s.Nombre,
                            s.Descripcion,
                            FechaInicio = s.FechaInicio.ToString("dd/MM/yyyy"),
                            FechaFinal = s.FechaFinal.ToString("dd/MM/yyyy"),
                            s.EstadoBaja,
                            EstadoDescripcion = s.EstadoBaja == EstadoConstante.ACTIVO ? LetraEstadoConstante.ACTIVO : LetraEstadoConstante.INACTIVO
                        }
                    })
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                // The exception propagates to the caller; unlike the campaign Create and
                // GenerarBaja posts, no JSON error message is built here.
                throw ex;
            }
        }

        [HttpPost]
        public async Task<ActionResult> ListarSlide(string campanaId)
        {
            var filtros = new Dictionary<string, object>();

            try
            {
                // The campaign id is passed to the slide service as the raw string under the key
                // "campanaId".
                filtros.Add("campanaId", campanaId);

                var data = await _campanaSlideService.ListarSlideAsync(filtros);
                var n = 1;
                var result = new
                {
                    page = 1,
                    rows = 1,
                    records = data.Count(),
                    data = data.AsEnumerable().Select(s => new
                    {
                        id = n++,
                        cell = new
                        {
                            s.CampanaSlideId,
                            s.Titulo,
                            s.SubTitulo,
                            s.TextoAdicional,
                            s.Descripcion
                        }
                    })
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public async Task<ActionResult> ListarBanner(string campanaId)
        {
            var filtros = new Dictionary<string, object>();

            try
            {
                // Same filter key and string value as ListarSlide, here for the banner service.
                filtros.Add("campanaId", campanaId);

                var data = await _campanaBannerService.ListarBannerAsync(filtros);
                var n = 1;
                var result = new
                {
                    page = 1,
                    rows = 1,
                    records = data.Count(),
                    data = data.AsEnumerable().Select(s => new
                    {
                        id = n++,
                        cell = new
                        {
                            s.CampanaBannerId,
                            s.Titulo,
                            s.SubTitulo,
                            s.TextoAdicional,
                            s.Descripcion
                        }
                    })
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the model for the campaign edit partial. Insert starts both dates at the current
        /// time, and Modify loads the campaign by id. Any other editAction leaves an empty DTO and
        /// no title. A non-numeric campanaId makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public ActionResult Create(string editAction, string campanaId)
        {
            var campaniaModel = new CampanaDTO();

            switch (editAction)
            {
                case FormEditMode.Insert:
                    {
                        ViewBag.Title = "Nueva campaña";
                        campaniaModel.FechaInicio = DateTime.Now;
                        campaniaModel.FechaFinal = DateTime.Now;

                        break;
                    }
                case FormEditMode.Modify:
                    {
                        ViewBag.Title = "Editar campaña";
                        campaniaModel = _campanaService.GetById(Convert.ToInt32(campanaId));

                        break;
                    }
            }

            return PartialView(campaniaModel);
        }

        [HttpGet]
        public ActionResult PreviewImage(string requestId)
        {
            var campana = new CampanaDTO();

            // The first character selects the source: "s" reads a slide and anything else reads a
            // banner. The rest of the string is the numeric id, so "s42" loads slide 42 and "b7"
            // loads banner 7. An empty requestId makes Substring throw.
            var imageOrBanner = requestId.Substring(0, 1);
            var campanaImagenId = requestId.Substring(1);

            if (imageOrBanner == "s")
            {
                var campanaSlideModel = _campanaSlideService.GetById(Convert.ToInt32(campanaImagenId));

                // Each stored image name becomes a RouteImagen URL in the ec area, so the preview
                // view loads both images back through this controller.
                campana.UrlMin = Url.AbsoluteAction("RouteImagen", "Campania", new { area = "ec", requestId = campanaSlideModel.ImagenMin });
                campana.UrlMax = Url.AbsoluteAction("RouteImagen", "Campania", new { area = "ec", requestId = campanaSlideModel.ImagenMax });
            }
            else
            {
                var campanaBannerModel = _campanaBannerService.GetById(Convert.ToInt32(campanaImagenId));

                campana.UrlMin = Url.AbsoluteAction("RouteImagen", "Campania", new { area = "ec", requestId = campanaBannerModel.ImagenMin });
                campana.UrlMax = Url.AbsoluteAction("RouteImagen", "Campania", new { area = "ec", requestId = campanaBannerModel.ImagenMax });
            }

            return PartialView(campana);
        }

        /// <summary>
        /// Downloads a stored file by name from the ARCHIVOS path and returns its bytes.
        /// Path.GetFileName keeps only the last path segment of requestId. The content type is
        /// guessed from the extension, so "abc.png" is served as image/png.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> RouteImagen(string requestId)
        {
            try
            {
                var fileModel = new AwsFileUpload
                {
                    Filename = Path.GetFileName(requestId),
                    RutaGeneral = true,
                    ContentType = MimeMapping.GetMimeMapping(requestId),
                    Ruta = RutasDocumento.ARCHIVOS
                };

                var result = await _awsAzureService.FileDownloadAsync(fileModel);
                // The downloaded byte array is wrapped in a memory stream for FileStreamResult.
                var memStream = new MemoryStream(result.File);

                return new FileStreamResult(memStream, fileModel.ContentType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpGet]
        public ActionResult CampanaSlideEdit(string editAction, string campanaSlideId)
        {
            var campanaSlideModel = new CampanaSlideDTO();
            switch (editAction)
            {
                case FormEditMode.Insert:
                    {
                        ViewBag.Title = "Nueva ";
                        break;
                    }
                case FormEditMode.Modify:
                    {
                        ViewBag.Title = "Editar";
                        campanaSlideModel = _campanaSlideService.GetById(Convert.ToInt32(campanaSlideId));
                        break;
                    }
            }

            return PartialView(campanaSlideModel);
        }

        /// <summary>
        /// Saves a slide from a JSON post: Form supplies CampanaId and Header supplies the slide
        /// fields, plus up to two image files. Each file present is uploaded first, so a rejected
        /// extension or a failed upload throws before the slide service is called. Any file not
        /// sent leaves its name empty, and that empty name is still assigned to ImagenMin or
        /// ImagenMax, on Modify too.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> CreateSlide(JsonHeader collection, HttpPostedFileBase fileBaseMin, HttpPostedFileBase fileBaseMax)
        {
            var resultMessage = new JsonResultMessage();
            try
            {
                var slideModel = new CampanaSlideDTO();

                var formDictionary = WebHelper.JsonToDictionary(collection.Form);
                var editDictionary = WebHelper.JsonToDictionary(collection.Header);
                var fileNameMin = string.Empty;
                var fileNameMax = string.Empty;

                if (fileBaseMin != null)
                {
                    var file = fileBaseMin.InputStream;
                    // ToString("N") gives 32 hex digits without dashes. An upload named "foto.JPG"
                    // is therefore stored as those 32 digits followed by ".JPG", and the original
                    // name is not kept.
                    fileNameMin = Guid.NewGuid().ToString("N") + ExtensionImagen(fileBaseMin.FileName);
                    // ContentType is the one the browser sent, not the one ExtensionImagen checked
                    // against the extension.
                    var awsFileModel = new AwsFileUpload
                    {
                        Filename = Path.GetFileName(fileNameMin),
                        RutaGeneral = true,
                        ContentType = fileBaseMin.ContentType,
                        Ruta = RutasDocumento.ARCHIVOS,
                        Stream = file
                    };

                    // Awaited before the second file is handled, so the two uploads run one after
                    // the other.
                    await _awsAzureService.AmazonS3UploadAsync(awsFileModel);
                }

                if (fileBaseMax != null)
                {
                    var file = fileBaseMax.InputStream;
                    fileNameMax = Guid.NewGuid().ToString("N") + ExtensionImagen(fileBaseMax.FileName);

                    var awsFileModel = new AwsFileUpload
                    {
                        Filename = Path.GetFileName(fileNameMax),
                        RutaGeneral = true,
                        ContentType = fileBaseMax.ContentType,
                        Ruta = RutasDocumento.ARCHIVOS,
                        Stream = file
                    };

                    await _awsAzureService.AmazonS3UploadAsync(awsFileModel);
                }

                // Only Modify reads the existing id from Header; on Insert the id keeps its
                // default value.
                if (collection.EditAction == FormEditMode.Modify)
                {
                    slideModel.CampanaSlideId = Convert.ToInt32(editDictionary["CampanaSlideId"]);
                }

                slideModel.CampanaId = Convert.ToInt32(formDictionary["CampanaId"]);
                // A null value in any of these Header fields makes ToString throw, and the catch
                // below rethrows it to the caller.
                slideModel.Titulo = editDictionary["Titulo"].ToString();
                slideModel.SubTitulo = editDictionary["SubTitulo"].ToString();
                slideModel.TextoAdicional = editDictionary["TextoAdicional"].ToString();
                slideModel.Descripcion = editDictionary["Descripcion"].ToString();
                slideModel.ImagenMin = fileNameMin;
                slideModel.ImagenMax = fileNameMax;

                // Any EditAction other than Insert is saved through Update.
                if (collection.EditAction == FormEditMode.Insert)
                {
                    _campanaSlideService.Insert(slideModel);
                }
                else
                {
                    _campanaSlideService.Update(slideModel);
                }

                resultMessage.message = "Banner grabado correctamente.";

                return Json(resultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as CreateSlide, applied to the banner service and keyed by CampanaBannerId.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> CreateBanner(JsonHeader collection, HttpPostedFileBase fileBaseMin, HttpPostedFileBase fileBaseMax)
        {
            var resultMessage = new JsonResultMessage();
            try
            {
                var bannerModel = new CampanaBannerDTO();

                var editDictionary = WebHelper.JsonToDictionary(collection.Header);
                var formDictionary = WebHelper.JsonToDictionary(collection.Form);
                var fileNameMin = string.Empty;
                var fileNameMax = string.Empty;

                if (fileBaseMin != null)
                {
                    var file = fileBaseMin.InputStream;
                    // The extension check runs before the upload model is built, so a rejected
                    // file is never sent.
                    fileNameMin = Guid.NewGuid().ToString("N") + ExtensionImagen(fileBaseMin.FileName);
                    var awsFileModel = new AwsFileUpload
                    {
                        Filename = Path.GetFileName(fileNameMin),
                        ContentType = fileBaseMin.ContentType,
                        Ruta = RutasDocumento.ARCHIVOS,
                        RutaGeneral = true,
                        Stream = file
                    };

                    await _awsAzureService.AmazonS3UploadAsync(awsFileModel);
                }

                if (fileBaseMax != null)
                {
                    var file = fileBaseMax.InputStream;
                    fileNameMax = Guid.NewGuid().ToString("N") + ExtensionImagen(fileBaseMax.FileName);
                    var awsFileModel = new AwsFileUpload
                    {
                        Filename = Path.GetFileName(fileNameMax),
                        ContentType = fileBaseMax.ContentType,
                        Ruta = RutasDocumento.ARCHIVOS,
                        RutaGeneral = true,
                        Stream = file
                    };

                    await _awsAzureService.AmazonS3UploadAsync(awsFileModel);
                }

                // On Modify the banner id comes from Header, while CampanaId always comes from
                // Form.
                if (collection.EditAction == FormEditMode.Modify)
                {
                    bannerModel.CampanaBannerId = Convert.ToInt32(editDictionary["CampanaBannerId"]);
                }

                bannerModel.CampanaId = Convert.ToInt32(formDictionary["CampanaId"]);
                bannerModel.Titulo = editDictionary["Titulo"].ToString();
                bannerModel.SubTitulo = editDictionary["SubTitulo"].ToString();
                bannerModel.TextoAdicional = editDictionary["TextoAdicional"].ToString();
                bannerModel.Descripcion = editDictionary["Descripcion"].ToString();
                bannerModel.ImagenMin = fileNameMin;
                bannerModel.ImagenMax = fileNameMax;

                if (collection.EditAction == FormEditMode.Insert)
                {
                    _campanaBannerService.Insert(bannerModel);
                }
                else
                {
                    _campanaBannerService.Update(bannerModel);
                }

                resultMessage.message = "Banner grabado correctamente.";

                return Json(resultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Mirrors CampanaSlideEdit for banners. Parameters bind by name, so their reversed order
        /// does not affect requests.
        /// </summary>
        [HttpGet]
        public ActionResult CampanaBannerEdit(string campanaBannerId, string editAction)
        {
            var campanaBannerModel = new CampanaBannerDTO();
            switch (editAction)
            {
                case FormEditMode.Insert:
                    {
                        ViewBag.Title = "Nueva ";
                        break;
                    }
                case FormEditMode.Modify:
                    {
                        ViewBag.Title = "Editar";
                        campanaBannerModel = _campanaBannerService.GetById(Convert.ToInt32(campanaBannerId));
                        break;
                    }
            }

            return PartialView(campanaBannerModel);
        }

        /// <summary>
        /// Saves a campaign from the Header fields. Unlike the slide and banner saves, errors here
        /// are caught and returned as JSON with success set to false and the exception message.
        /// </summary>
        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            var dataCollection = WebHelper.JsonToDictionary(collection.Header);
            var resultMessage = new JsonResultMessage();
            var campanaModel = new CampanaDTO();

            try
            {
                // Only Modify carries an existing CampanaId; Insert leaves it at its default
                // value.
                if (collection.EditAction == FormEditMode.Modify)
                {
                    campanaModel.CampanaId = Convert.ToInt32(dataCollection["CampanaId"]);
                }

                // The DTO sent to either Insert or Update carries ACTIVO for both EstadoBaja and
                // Estado and the current time as FechaCreacion.
                campanaModel.EstadoBaja = EstadoConstante.ACTIVO;
                // Nombre and Descripcion are uppercased with the current culture before saving.
                campanaModel.Nombre = dataCollection["Nombre"].ToString().ToUpper();
                campanaModel.Descripcion = dataCollection["Descripcion"].ToString().ToUpper();
                // Convert.ToDateTime parses with the server's current culture, so the client's
                // date format must match it, or this throws and the error is returned as the
                // message.
                campanaModel.FechaInicio = Convert.ToDateTime(dataCollection["FechaInicio"]);
                campanaModel.FechaFinal = Convert.ToDateTime(dataCollection["FechaFinal"]);
                campanaModel.Estado = EstadoConstante.ACTIVO;
                campanaModel.FechaCreacion = DateTime.Now;

                // Any EditAction other than Insert is saved through Update.
                if (collection.EditAction == FormEditMode.Insert)
                {
                    _campanaService.Insert(campanaModel);
                }
                else
                {
                    _campanaService.Update(campanaModel);
                }

                resultMessage.message = "Campaña grabado correctamente.";
            }
            catch (Exception ex)
            {
                resultMessage.success = false;
                resultMessage.message = ex.Message;
            }

            return Json(resultMessage);
        }

        /// <summary>
        /// Loads the campaign, sets EstadoBaja to INACTIVO and passes it to GenerarBaja.
        /// </summary>
        [HttpPost]
        public ActionResult GenerarBaja(string campanaId)
        {
            var resultMessage = new JsonResultMessage();

            try
            {
                // A non-numeric id, a failed lookup or a null result throws here and is reported
                // as success false.
                var campanaModel = _campanaService.GetById(Convert.ToInt32(campanaId));

                campanaModel.EstadoBaja = EstadoConstante.INACTIVO;

                _campanaService.GenerarBaja(campanaModel);

                resultMessage.message = "Campaña se dio de baja.";
            }
            catch (Exception ex)
            {
                resultMessage.success = false;
                resultMessage.message = ex.Message;
            }

            return Json(resultMessage);
        }
    }
}
