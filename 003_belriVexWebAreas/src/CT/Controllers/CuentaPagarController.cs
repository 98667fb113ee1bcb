/*
 * Provides the CuentaPagar actions, which hold no state or dependencies. Bandeja returns a partial
 * view, and the GET Create, Edit and Delete actions return full views. Each POST action builds a
 * redirect to Bandeja without reading id or the form collection.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class CuentaPagarController : Controller
    {
        /// <summary>
        /// Rendered as a partial view, without the layout page, unlike the other GET actions here.
        /// </summary>
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        public ActionResult Create()
        {
            return View();
        }

        // POST: /CT/CuentaPagar/Create

        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            // The catch returns the Create view if building the redirect throws.
            try
            {
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }
        
        // GET: /CT/CuentaPagar/Edit/5
 
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: /CT/CuentaPagar/Edit/5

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

        // GET: /CT/CuentaPagar/Delete/5
 
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: /CT/CuentaPagar/Delete/5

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
