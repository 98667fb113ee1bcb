/*
 * Provides the EstadoResultado actions with no dependencies or stored data. Bandeja and the GET
 * Create return partial views, while Details, Edit and Delete return full views. Every POST action
 * builds a redirect to Bandeja and reads neither id nor the submitted form.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class EstadoResultadoController : Controller
    {
        public ActionResult Bandeja()
        {
            // PartialView renders without the layout page.
            return PartialView();
        }

        // GET: /CT/EstadoResultado/Details/5

        public ActionResult Details(int id)
        {
            return View();
        }

        // GET: /CT/EstadoResultado/Create

        public ActionResult Create()
        {
            // Unlike the Edit and Delete GET actions, Create renders as a partial view.
            return PartialView();
        }

        // POST: /CT/EstadoResultado/Create

        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                // If building the redirect throws, the catch falls back to the view named after
                // this action.
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }
        
        // GET: /CT/EstadoResultado/Edit/5
 
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: /CT/EstadoResultado/Edit/5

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

        // GET: /CT/EstadoResultado/Delete/5
 
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: /CT/EstadoResultado/Delete/5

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
