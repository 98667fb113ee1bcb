/*
 * Lists operations in the CG area through an injected IOperacionService, filtered only by name,
 * and serves the create form with a blank OperacionDTO. Bandeja renders the tray partial, and
 * ListarBandeja answers the grid's post with JSON rows.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CG.Controllers
{
    public class OperacionController : Controller
    {
        IOperacionService operacionService;
        public OperacionController(IOperacionService operacionService)
        {
            this.operacionService = operacionService;
        }
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string nombre)
        {
            try
            {
                Dictionary<string, object> DictParam = new Dictionary<string, object>();
                // With no name given, the dictionary stays empty and the service is asked with no
                // filter.
                if (!string.IsNullOrEmpty(nombre)) { DictParam.Add("nombre", nombre); }
               
                var operaciones = this.operacionService.ListarOperacion(DictParam);

                // Numbers rows from 1 in enumeration order. Each row is that number followed by
                // the operation's id, name and ModuloId, the last sent under the key "modulo".
                var index = 1;

                var resultado = new
                {
                    iTotalRecords = 1,
                    iTotalDisplayRecords = 1,
                    aaData = operaciones.Count(),
                    aaInformation = operaciones.AsEnumerable()
                    .Select(f => new object[] { index++,
                            new {
                                operacionId = f.OperacionId,
                                nombre = f.Nombre,
                                modulo = f.ModuloId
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
        public ActionResult Create()
        {
            OperacionDTO operacionDTO = new OperacionDTO();
            // The form starts from an empty DTO with no values loaded.
            return PartialView(operacionDTO);
        }

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            try
            {
                // The posted header is not read here; the reply is the JSON string "Index".
                return Json("Index");
            }
            catch
            {
                return View();
            }
        }

        public ActionResult Edit(int id)
        {
            return View();
        }

        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                // Redirects to this controller's Bandeja action within the CG area.
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }

        public ActionResult Delete(int id)
        {
            return View();
        }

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
