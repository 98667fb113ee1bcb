/*
 * Serves an ASP.NET MVC area that maintains a three-level hierarchy: categories, subcategories
 * under a category, and details under a subcategory. Each level follows the same path. A list
 * action sends grid JSON built from its service, and an edit action returns a partial view holding
 * either a blank DTO or one loaded by id. A create action turns a posted JSON header into a DTO
 * and inserts or updates it, and a delete action removes a row by id. The string "1" selects the
 * insert path and "2" selects the load-by-id or update path. Dropdowns come from ToSelectListItem
 * with a leading Seleccionar entry.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Service;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace belriVex.Web.Areas.MG.Controllers
{
    public class CategoriaController : Controller
    {

        /// <summary>
        /// The three services are assigned only in the constructor and shared by every action, one
        /// for each level of the hierarchy.
        /// </summary>
        private readonly ICategoriaService _categoriaService;
        private readonly ISubCategoriaService _subCategoriaService;
        private readonly IDetalleCategoriaService _detalleCategoriaService;
            
        public CategoriaController(ICategoriaService categoriaService, ISubCategoriaService subCategoriaService, IDetalleCategoriaService detalleCategoriaService) 
        {
            _categoriaService = categoriaService;
            _subCategoriaService = subCategoriaService;
            _detalleCategoriaService = detalleCategoriaService;
        }

        #region Area Categoria

        /// <summary>
        /// Opens the category screen: an empty parameter dictionary means no filter keys, and the
        /// result fills ViewBag.ListCategoria for the view's dropdown.
        /// </summary>
        public ActionResult Bandeja()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();            

            IEnumerable<CategoriaDTO> oCategoriaDTO = _categoriaService.ListarCategoria(parameters);

            // Each item's value is the category id as text and its label is the name, with a
            // Seleccionar entry first and an empty string as the last argument.
            ViewBag.ListCategoria = oCategoriaDTO.ToSelectListItem<CategoriaDTO>(
               p => p.CategoriaId.ToString(),
               p => p.Nombre,
              SelectListFirstElementType.Seleccionar, string.Empty);

            // PartialView renders without a layout, so the result is meant to be loaded into an
            // existing page.
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // Passes no filter keys, so the service is asked for categories without any category,
            // subcategory or other restriction.
            Dictionary<string, object> parameters = new Dictionary<string, object>();      

            try
            {
                IEnumerable<CategoriaDTO> oCategoriaDTO = _categoriaService.ListarCategoria(parameters);

                // The counter is captured by the lambda below and incremented once per projected
                // row, giving row ids 1, 2, 3 in output order rather than database ids.
                int correlativo = 1;

                // Grid shape: total carries the number of categories while page and records stay
                // fixed at 1. Each row has an id and a cell array whose order (id, code, name,
                // state) must match the grid's columns. Select is lazy, so the ids are assigned
                // when the serializer enumerates the rows.
                var jsonresult = new { page = 1, records = 1, total = oCategoriaDTO.Count(),
                    rows = oCategoriaDTO.AsEnumerable().Select(f => new {
                        id = correlativo++,
                        cell = new object[] { f.CategoriaId, f.Codigo, f.Nombre, f.Estado}
                    }
                )};

                return Json(jsonresult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarSubCategoria(string categoriaId)
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                // The key is added only for a non-empty value, so a null or empty categoriaId
                // sends no categoriaId filter to the service.
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    parameters.Add("categoriaId", categoriaId);
                }

                IEnumerable<SubCategoriaDTO> oSubCategoriaDTO = _subCategoriaService.ListarSubCategoria(parameters);

                int correlativo = 1;

                // Cell order is subcategory id, parent category id, parent name, subcategory name
                // and image. The parent name is read through f.CategoriaDTO, so each returned item
                // needs that navigation filled.
                var jsonresult = new
                {
                    page = 1,
                    records = 1,
                    total = oSubCategoriaDTO.Count(),
                    rows = oSubCategoriaDTO.AsEnumerable().Select(f => new {
                        id = correlativo++,
                        cell = new object[] { f.SubCategoriaId, f.CategoriaId, f.CategoriaDTO.Nombre, f.Nombre, f.Imagen }
                    }
                )
                };

                return Json(jsonresult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarDetCategoria(string categoriaId, string subCategoriaId)
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                // The two filters are independent: either, both or neither key may be present
                // depending on which arguments are non-empty.
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    parameters.Add("categoriaId", categoriaId);
                }
                if (!string.IsNullOrEmpty(subCategoriaId))
                {
                    parameters.Add("subCategoriaId", subCategoriaId);
                }
                    

                IEnumerable<DetalleCategoriaDTO> oDetCategoriaDTO = _detalleCategoriaService.ListarDetalleCategoria(parameters);

                int correlativo = 1;

                // Cell order is detail id, subcategory id, category name, subcategory name and
                // detail name, reached through two nested navigation objects on each detail.
                var jsonresult = new
                {
                    page = 1,
                    records = 1,
                    total = oDetCategoriaDTO.Count(),
                    rows = oDetCategoriaDTO.AsEnumerable().Select(f => new {
                        id = correlativo++,
                        cell = new object[] { f.DetalleCategoriaId, f.SubCategoriaId, f.SubCategoriaDTO.CategoriaDTO.Nombre, f.SubCategoriaDTO.Nombre, f.Nombre }
                    }
                )
                };

                return Json(jsonresult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Returns the category form model. With editAction "1", or any value other than "2", the
        /// view gets a freshly constructed DTO. With "2" the category is loaded by id.
        /// </summary>
        public ActionResult CategoriaEdit(string editAction, string categoriaId)
        {
            CategoriaDTO oCategoriaDTO = new CategoriaDTO();           

            if (editAction == "1")
            {

            }
            else if (editAction == "2")
            {
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for
                // non-numeric text, for example "abc".
                oCategoriaDTO = _categoriaService.GetById(Convert.ToInt32(categoriaId));
            }


            return PartialView(oCategoriaDTO);            
        }

        /// <summary>
        /// Fills the category dropdown before choosing the model, so the form can pick a parent
        /// category both when adding and when editing.
        /// </summary>
        public ActionResult SubCategoriaEdit(string editAction, string subCategoriaId)
        {
            SubCategoriaDTO oSubCategoriaDTO = new SubCategoriaDTO();

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            IEnumerable<CategoriaDTO> oCategoriaDTO = _categoriaService.ListarCategoria(parameters);

            ViewBag.ListCategoria = oCategoriaDTO.ToSelectListItem<CategoriaDTO>(
                p => p.CategoriaId.ToString(),
                p => p.Nombre,
                SelectListFirstElementType.Seleccionar, string.Empty
                );

            if (editAction == "1")
            {

            }
            else if (editAction == "2")
            {
                oSubCategoriaDTO = _subCategoriaService.GetById(Convert.ToInt32(subCategoriaId));
            }

            return PartialView(oSubCategoriaDTO);            
        }

        /// <summary>
        /// Builds both dropdowns for the detail form, then returns either a new detail DTO or one
        /// loaded by detalleId when editAction is "2".
        /// </summary>
        public ActionResult DetCategoriaEdit(string editAction, string detalleId)
        {
            DetalleCategoriaDTO oDetalleCategoriaDTO = new DetalleCategoriaDTO();

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            IEnumerable<CategoriaDTO> oCategoriaDTO = _categoriaService.ListarCategoria(parameters);

            ViewBag.ListCategoria = oCategoriaDTO.ToSelectListItem<CategoriaDTO>(
                p => p.CategoriaId.ToString(),
                p => p.Nombre,
                SelectListFirstElementType.Seleccionar, string.Empty
                );

            // Reuses the same empty parameters dictionary, so the subcategory list is not narrowed
            // to any category.
            IEnumerable<SubCategoriaDTO> oSubCategoriaDTO = _subCategoriaService.ListarSubCategoria(parameters);


            ViewBag.ListSubCategoria = oSubCategoriaDTO.ToSelectListItem<SubCategoriaDTO>(
                p => p.SubCategoriaId.ToString(),
                p => p.Nombre,
                SelectListFirstElementType.Seleccionar, string.Empty
                );


            if (editAction == "1")
            {

            }
            else if (editAction == "2")
            {
                oDetalleCategoriaDTO = _detalleCategoriaService.GetById(Convert.ToInt32(detalleId));
            }

            return PartialView(oDetalleCategoriaDTO);            
        }

        /// <summary>
        /// The posted header is JSON that WebHelper turns into a string dictionary. Each data[...]
        /// read throws KeyNotFoundException if the key is absent, so the client must send Codigo
        /// and Nombre, plus CategoriaId when editing.
        /// </summary>
        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            Dictionary<string, string> data = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage jsonResult = new JsonResultMessage();

            CategoriaDTO categoriaDTO = new CategoriaDTO();

            try
            {
                // The id is read only on the "2" path. On other paths CategoriaId keeps the DTO's
                // default value.
                if (collection.EditAction == "2")
                {
                    categoriaDTO.CategoriaId = Convert.ToInt32(data["CategoriaId"]);
                }
                categoriaDTO.Codigo = data["Codigo"].ToString();
                categoriaDTO.Nombre = data["Nombre"].ToString();
                // The state is set to ACTIVO on both insert and update, so saving through this
                // action always leaves the category active.
                categoriaDTO.Estado = EstadoConstante.ACTIVO;

                // Only "1" calls Create. Every other value, "2" or not, goes to Update.
                if (collection.EditAction == "1")
                {
                    _categoriaService.Create(categoriaDTO);
                }
                else
                {
                    _categoriaService.Update(categoriaDTO);
                }

                jsonResult.message = "Categoria grabado satifactoriamente";

            }
            catch (Exception ex)
            {
                jsonResult.success = false;
                jsonResult.message = ex.Message;
                throw ex;
            }

            return Json(jsonResult);
        }

        /// <summary>
        /// Mirrors Create for subcategories, but the parent CategoriaId is always required and
        /// inserting calls the service's Insert method.
        /// </summary>
        [HttpPost]
        public ActionResult SubCategoriaCreate(JsonHeader collection)
        {
            Dictionary<string, string> data = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage jsonResult = new JsonResultMessage();
            SubCategoriaDTO subCategoriaDTO = new SubCategoriaDTO();

            try
            {
                if (collection.EditAction == "2")
                {
                    subCategoriaDTO.SubCategoriaId = Convert.ToInt32(data["SubCategoriaId"]);
                }
                subCategoriaDTO.CategoriaId = Convert.ToInt32(data["CategoriaId"]);
                subCategoriaDTO.Nombre = data["Nombre"].ToString();
                subCategoriaDTO.Estado = EstadoConstante.ACTIVO;

                if (collection.EditAction == "1")
                {
                    _subCategoriaService.Insert(subCategoriaDTO);
                }
                else
                {
                    _subCategoriaService.Update(subCategoriaDTO);
                }

                jsonResult.message = "Categoria grabado satifactoriamente";

            }
            catch (Exception ex)
            {
                jsonResult.success = false;
                jsonResult.message = ex.Message;
                throw ex;
            }

            return Json(jsonResult);
        }


        /// <summary>
        /// Saves a detail under the SubCategoriaId given in the header, with DetalleCategoriaId
        /// read only when EditAction is "2" and the state forced to ACTIVO.
        /// </summary>
        [HttpPost]
        public ActionResult DetCategoriaCreate(JsonHeader collection)
        {
            Dictionary<string, string> data = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage jsonResult = new JsonResultMessage();
            DetalleCategoriaDTO detalleCategoriaDTO = new DetalleCategoriaDTO();

            try
            {
                if (collection.EditAction == "2")
                {
                    detalleCategoriaDTO.DetalleCategoriaId = Convert.ToInt32(data["DetalleCategoriaId"]);
                }
                detalleCategoriaDTO.SubCategoriaId = Convert.ToInt32(data["SubCategoriaId"]);
                detalleCategoriaDTO.Nombre = data["Nombre"].ToString();
                detalleCategoriaDTO.Estado = EstadoConstante.ACTIVO;

                if (collection.EditAction == "1")
                {
                    _detalleCategoriaService.Insert(detalleCategoriaDTO);
                }
                else
                {
                    _detalleCategoriaService.Update(detalleCategoriaDTO);
                }

                jsonResult.message = "Categoria grabado satifactoriamente";

            }
            catch (Exception ex)
            {
                jsonResult.success = false;
                jsonResult.message = ex.Message;
                throw ex;
            }

            return Json(jsonResult);
        }

        /// <summary>
        /// Refreshes the subcategory dropdown when a category is chosen. The int parameter is
        /// always added as the categoriaId filter, and the select items travel in jsonResult.data.
        /// </summary>
        [HttpPost]
        public JsonResult ListarSubDropListCategoria(int categoriaId)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();

            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "categoriaId",categoriaId }
                };

                IEnumerable<SubCategoriaDTO> oDetCategoriaDTO = _subCategoriaService.ListarSubCategoria(parameters);

                jsonResult.data = oDetCategoriaDTO.ToSelectListItem<SubCategoriaDTO>(
                   p => p.SubCategoriaId.ToString(),
                   p => p.Nombre,
                  SelectListFirstElementType.Seleccionar, string.Empty);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Deletes by id alone: only CategoriaId is set on the DTO passed to the service.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteCatItem(int id)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                CategoriaDTO oCategoriaDTO = new CategoriaDTO();

                oCategoriaDTO.CategoriaId = id;

                _categoriaService.Delete(oCategoriaDTO);

                jsonResult.message = "Elimiando correctamente.";
            }
            catch (Exception)
            {
                jsonResult.success = false;
                jsonResult.message = "No se puede eliminar categoria por que esta relacionado.";
            }

            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult DeleteSubItem(int id)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                SubCategoriaDTO oSubCategoriaDTO = new SubCategoriaDTO();

                oSubCategoriaDTO.SubCategoriaId = id;

                _subCategoriaService.Delete(oSubCategoriaDTO);

                jsonResult.message = "Elimiando correctamente.";
            }
            catch (Exception)
            {
                jsonResult.success = false;
                jsonResult.message = "No se puede eliminar sub categoria por que esta relacionado.";
            }

            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult DeleteDetItem(int id)
        {
            JsonResultMessage jsonResult = new JsonResultMessage();
            try
            {
                DetalleCategoriaDTO oDetalleCategoriaDTO = new DetalleCategoriaDTO();

                oDetalleCategoriaDTO.DetalleCategoriaId = id;

                _detalleCategoriaService.Delete(oDetalleCategoriaDTO);

                jsonResult.message = "Elimiando correctamente.";
            }
            catch (Exception ex)
            {
                jsonResult.success = false;
                jsonResult.message = ex.Message;
            }

            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }


        #endregion

    }
}
