/*
 * Stub controller for the general-ledger screens. Bandeja and Create render partial views, while
 * Details, Edit and Delete render full views with no model. Each POST ignores the posted data and
 * redirects to Bandeja.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class LibroMayorController : Controller
    {
        // GET: CT/LibroMayor
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        // GET: CT/LibroMayor/Details/5
        public ActionResult Details(int id)
        {
            // id is bound from the {id} route segment and goes unused. A missing or non-numeric
            // value cannot bind to the non-nullable int, so the call fails before the action runs.
            return View();
        }

        // GET: CT/LibroMayor/Create
        public ActionResult Create()
        {
            return PartialView();
        }

        // POST: CT/LibroMayor/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                // Redirects to this controller's Bandeja action, so the browser returns to the
                // tray page after posting.
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }

        // GET: CT/LibroMayor/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: CT/LibroMayor/Edit/5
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

        // GET: CT/LibroMayor/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: CT/LibroMayor/Delete/5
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
