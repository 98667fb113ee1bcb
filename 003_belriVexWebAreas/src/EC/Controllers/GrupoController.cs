/*
 * Serves the Grupo screens of the EC area: a listing shell, a JSON listing, a create-or-edit form
 * and its save. The save parses the posted JSON form into a string dictionary, uploads any
 * attached image to Amazon S3 under a generated name through IAwsAzureService, and then inserts or
 * updates the record through IGrupoService. EditAction picks the branch in both Create actions:
 * "2" loads or keys an existing record, and "1" inserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Web.Controllers;
using belriVex.Services.Interfaces;
using System.IO;
using belriVex.Helpers;
using belriVex.Common;
using System.Threading.Tasks;
using System.Data;

namespace belriVex.Web.Areas.EC.Controllers
{
    public class GrupoController : Controller
    {
        private readonly IAwsAzureService _awsAzureService;
        private readonly belriVex.Services.IGrupoService grupoService;

        public GrupoController(belriVex.Services.IGrupoService grupoService, IAwsAzureService awsAzureService)
        {
            this.grupoService = grupoService;
            _awsAzureService = awsAzureService;
        }



        public ActionResult Bandeja()
        {
            return PartialView();
        }

        /// <summary>
        /// Listars the bandeja.
        /// </summary>
        /// <returns>Json result.</returns>
        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // The filter dictionary is never filled, so every group is listed.
            Dictionary<string, object> filters = new Dictionary<string, object>();
            try
            {

                IEnumerable<GrupoDTO> listaGrupos = grupoService.ListarGrupo(filters);
             
                // The query captures this counter and advances it as each row is projected during
                // serialization, so a list of three groups gets row ids 1, 2 and 3.
                int index = 1;
                // All rows go out as one page: page and total are fixed at 1, and records is the
                // item count.
                var jsonBandeja = new
                {
                    rows = (from x in listaGrupos.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    GrupoId = x.GrupoId,
                                    Nombre = x.Nombre,
                                    Imagen = x.Imagen

                                }
                            }),
                    page = 1,
                    records = listaGrupos.Count(),
                    total = 1
                };
                return Json(jsonBandeja);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpGet]
        public ActionResult Create(string editAction, string grupoId)
        {
            GrupoDTO model = new GrupoDTO();
            // Any value other than "2" opens an empty model for a new group. For "2",
            // Convert.ToInt32 turns a null grupoId into 0 and throws FormatException on
            // non-numeric text.
            if (editAction == "2")
            {
                ViewBag.Title = "Editar campaña";
                model = grupoService.GetById(Convert.ToInt32(grupoId));
            }
            return PartialView(model);
        }

        [HttpPost]
        public async Task<ActionResult> Create(JsonHeader collection, HttpPostedFileBase fileBase)
        {
            JsonResultMessage message = new JsonResultMessage();
            try
            {
                GrupoDTO entity = new GrupoDTO();
                // The indexers below throw KeyNotFoundException when the posted form has no Nombre
                // key, or no GrupoId key in edit mode.
                Dictionary<string, string> formDictionary = WebHelper.JsonToDictionary(collection.Form);

                string fileNameMin = string.Empty;

                if (fileBase != null)
                {
                    Stream streamFile = fileBase.InputStream;
                    // The stored name is a new GUID in its 32-hex-digit N format plus the
                    // extension returned by CampaniaController.ExtensionImagen, so two uploads of
                    // the same file name get different names.
                    fileNameMin = Guid.NewGuid().ToString("N") + CampaniaController.ExtensionImagen(fileBase.FileName);
                    AwsFileUpload awsFileUpload = new AwsFileUpload()
                    {
                        Filename = Path.GetFileName(fileNameMin),
                        RutaGeneral = true,
                        ContentType = fileBase.ContentType,
                        Ruta = RutasDocumento.ARCHIVOS,
                        Stream = streamFile
                    };

                    await _awsAzureService.AmazonS3UploadAsync(awsFileUpload);
                }

                if (collection.EditAction == "2")
                {
                    entity.GrupoId = Convert.ToInt32(formDictionary["GrupoId"]);
                }
                entity.Nombre = Convert.ToString(formDictionary["Nombre"]);

                // Imagen holds the generated name, or string.Empty when no file was posted.
                entity.Imagen = fileNameMin;

                // Only "1" inserts; every other EditAction value goes to Update.
                if (collection.EditAction == "1")
                {
                    grupoService.Insert(entity);
                }
                else
                {
                    grupoService.Update(entity);
                }

                message.message = "Banner grabado correctamente.";
                return Json(message);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ActionResult Delete(int id)
        {
            return View();
        }
    }
}
