/*
 * Holds the module and role controllers of the SG area, which follow the same tray pattern.
 * Bandeja returns the partial view. ListarBandeja turns optional filters into an argument
 * dictionary, asks the service for the list and returns it as one-page grid JSON. The GET Create
 * returns a partial view bound to a DTO: ModuloController loads an existing module when editAction
 * is "2", while RolController always shows an empty RolDTO. Each controller receives its service
 * through the constructor and keeps it in a field for its list and form actions.
 */
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Web.Areas.SG.Controllers
{
    public class ModuloController : Controller
    {
        /// <summary>
        /// Read by ListarBandeja and by the edit branch of the GET Create.
        /// </summary>
        private IModuloService moduloService;

        public ModuloController(IModuloService moduloService) {
            this.moduloService = moduloService;
        }
        
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string nombre, string imagen)
        {
          
                // Only non-empty filters are added, so a blank nombre or imagen does not restrict
                // the list, and with both blank the dictionary is empty.
                var arguments = new Dictionary<string, object>();
                try
                {
                    if (!string.IsNullOrEmpty(nombre))
                    {
                        arguments.Add("nombre", nombre);
                    }
                    if (!string.IsNullOrEmpty(imagen))
                    {
                        arguments.Add("imagen", imagen);
                    }
                    var dataRespuesta = moduloService.ListarModulo(arguments);
                    //Grilla Respuesta
                    int index = 1;
                    // One page holds every row: page and total are 1 and records is the list's
                    // Count, so the grid does no server-side paging.
                    var oJsonRespuesta = new
                    {
                        page = 1,
                        total = 1,
                        records = dataRespuesta.Count,
                        rows = (from f in dataRespuesta.AsEnumerable()
                                select new
                                {
                                    // Evaluated when the result is serialized, so rows are
                                    // numbered 1, 2, 3 in list order; cell carries ModuloId,
                                    // Nombre and Imagen in that order.
                                    id = index++,
                                    cell = new { f.ModuloId, f.Nombre, f.Imagen }
                                })
                    };

                    // AllowGet lets the JSON be written for a GET request; the [HttpPost]
                    // attribute still decides which requests reach the action.
                    return Json(oJsonRespuesta, JsonRequestBehavior.AllowGet);

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            
            
        }

        // GET: Area/Modulo/Create
        [HttpGet]
        public ActionResult Create(string editAction, string moduloId)
        {

            var resultado = new ModuloDTO();

            // "1" shows an empty module form and "2" loads an existing one; any other value,
            // including null, returns an empty DTO with no title.
            switch (editAction)
            {
                case "1":
                    ViewBag.Title = "Nuevo Modulo";
                
                    break;

                case "2":

                    // IsNew is set only here, to false; for a new module it stays unset in
                    // ViewBag.
                    ViewBag.IsNew = false;
                    ViewBag.Title = "Editar Modulo";
                 
                    // Convert.ToInt32 gives 0 for a null moduloId and throws FormatException for
                    // non-numeric text.
                    resultado = moduloService.GetModulo(Convert.ToInt32(moduloId));

                  

                    break;
            }

            return PartialView(resultado);
        }

        // POST: Area/Modulo/Create
        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            try
            {
                return Json("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Area/Modulo/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: Area/Modulo/Edit/5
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

        // GET: Area/Modulo/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: Area/Modulo/Delete/5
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


    /// <summary>
    /// Role tray controller; its service type comes from the belriVex.Service namespace, unlike
    /// IModuloService above.
    /// </summary>
    public class RolController : Controller
    {
        private belriVex.Service.IRolService rolService;

        public RolController(belriVex.Service.IRolService rolService)
        {
            this.rolService = rolService;
           
        }


        #region Bandeja 
        /// <summary>
        /// Bandeja Rol
        /// </summary>
        /// <returns></returns>
        public ActionResult Bandeja()
        {
            return PartialView();
        }
        /// <summary>
        /// Grilla principal del Rol
        /// </summary>
        /// <param name="nombre"></param>
        /// <param name="codigo"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarBandeja(string nombre, string codigo)
        {
            // Same filter rule as the module tray: only non-empty nombre and codigo become
            // arguments for ListarRol.
            var arguments = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(nombre))
                {
                    arguments.Add("nombre", nombre);
                }
                if (!string.IsNullOrEmpty(codigo))
                {
                    arguments.Add("codigo", codigo);
                }
                var dataRespuesta = rolService.ListarRol(arguments);
                //Grilla Respuesta
                int index = 1;
                // A single page with every role; each cell lists RolId, Codigo and Nombre, and
                // that order sets the column order in the JSON.
                var oJsonRespuesta = new
                {
                    page = 1,
                    total = 1,
                    records = dataRespuesta.Count,
                    rows = (from f in dataRespuesta.AsEnumerable()
                            select new
                            {
                                // Row ids are sequence numbers assigned at serialization, starting
                                // at 1, and are not RolId.
                                id = index++,
                                cell = new { f.RolId, f.Codigo, f.Nombre }
                            })
                };

                return Json(oJsonRespuesta, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // GET: /Rol/Create
        [HttpGet]
        public ActionResult Create()
        {

            // Always a blank role, because this Create has no edit mode, unlike
            // ModuloController's.
            var resultado = new RolDTO();
            return PartialView(resultado);
        }

        // POST: /Rol/Create

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            try
            {
                return Json("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: /Rol/Edit/5

        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: /Rol/Edit/5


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

        // GET: /Rol/Delete/5

        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: /Rol/Delete/5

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
        #endregion
     







    }
}
