/*
 * Lists, creates and edits menu options in the CG area through an injected IMenuService. Bandeja
 * renders the tray partial, whose grid posts filters to ListarBandeja and gets rows back as JSON.
 * The GET Create stamps the form's DTO with an edit code, "1" for new or "2" for edit. The form
 * returns that code in JsonHeader.EditAction, with its fields as a JSON string in Header, and the
 * POST Create uses the code to choose between creating and updating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Helpers;
using belriVex.Transport;
using belriVex.Common;
using belriVex.Service;

namespace belriVex.Web.Areas.CG.Controllers
{
    public class OpcionesController : Controller
    {
        IMenuService menuService;
        public OpcionesController(IMenuService menuService)
        {
            this.menuService = menuService;
        }

        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string area, string nombre, string orden, string estado)
        {
            try
            {
                // Only non-empty filters are added, so the service receives just the keys the user
                // filled in.
                Dictionary<string, object> DictParam = new Dictionary<string, object>();

                if (!string.IsNullOrEmpty(area)) { DictParam.Add("area", area); }

                if (!string.IsNullOrEmpty(nombre)) { DictParam.Add("nombre", nombre); }

                if (!string.IsNullOrEmpty(orden)) { DictParam.Add("orden", orden); }

                if (!string.IsNullOrEmpty(estado)) { DictParam.Add("estado", estado); }

              

                // Pairs with the check above so "estado" is always present exactly once: an empty
                // estado becomes EstadoConstante.ACTIVO, and any sent value is kept as is.
                if (string.IsNullOrEmpty(estado)) { DictParam.Add("estado", EstadoConstante.ACTIVO); }

                var menues = menuService.ListarMenu(DictParam);

                // The Select lambda captures this counter, so rows are numbered 1, 2, 3 and so on
                // in the order the menus are enumerated. Each row is an array of that number
                // followed by the menu's fields.
                var index = 1;

                var resultado = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    aaData = menues.Count(),
                    aaInformation = menues.AsEnumerable()
                    .Select(f => new object[] { index++,
                            new
                            {
                                menuId = f.MenuId,
                                nombre = f.Nombre,
                                area = f.Area,
                                url = f.Url,
                                rutaImagen = f.RutaImagen,
                                orden =  f.Orden,
                                estado =  f.Estado,
                            }
                    })
                };

                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpGet]
        public ActionResult Create(string editAction, string menuId)
        {
            MenuDTO objMenuDTO = new MenuDTO();
            // "1" gives a blank form and "2" loads the stored menu. Any other value renders an
            // empty DTO with no EditAction and no title set.
            switch (editAction)
            {
                case "1":
                    ViewBag.Title = "Nuevo Opciones";
                    objMenuDTO.EditAction = editAction;
                    break;

                case "2":
                    ViewBag.Title = "Editar Opciones";

                    // A null menuId converts to 0, and a non-numeric one throws FormatException
                    // before any lookup. The loaded DTO replaces the blank one, so EditAction has
                    // to be set after the lookup.
                    objMenuDTO = menuService.GetById(Convert.ToInt32(menuId));
                    objMenuDTO.EditAction = editAction;

                    break;
                default:
                    break;
            }

            return PartialView(objMenuDTO);
        }

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            JsonResultMessage oJson = new JsonResultMessage();
            // Each field below is read with the dictionary indexer, so a key missing from the
            // posted header throws KeyNotFoundException. A null value converts to 0 for the
            // numeric fields.
            Dictionary<string, string> coleccion = WebHelper.JsonToDictionary(collection.Header);

            try
            {
                var menu = new MenuDTO();
                if (collection.EditAction == "2")
                {
                    menu.MenuId = Convert.ToInt32(coleccion["MenuId"]);
                }

                menu.Nombre = Convert.ToString(coleccion["Nombre"]);
                menu.Area = Convert.ToString(coleccion["Area"]);
                menu.Url = Convert.ToString(coleccion["Url"]);
                menu.RutaImagen = Convert.ToString(coleccion["RutaImagen"]);
                menu.Orden = Convert.ToInt32(coleccion["Orden"]);
                // Every save, new or edited, marks the menu active with "A", whatever its previous
                // state.
                menu.Estado = "A";

                // Any EditAction other than "1" goes to EditMenu, so an unknown code is handled as
                // an edit.
                if (collection.EditAction == "1")
                {
                    menuService.CreateMenu(menu);
                }
                else
                {
                    menuService.EditMenu(menu);
                }

                oJson.message = "Se grabo exitosamente";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Json(oJson);
        }

        // GET: CG/Opciones/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: CG/Opciones/Edit/5
        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }

        // GET: CG/Opciones/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: CG/Opciones/Delete/5
        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }
    }
}
