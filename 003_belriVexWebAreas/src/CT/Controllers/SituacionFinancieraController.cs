/*
 * Stub controller for the financial-position screens. Bandeja and Create render partial views,
 * while Edit and Delete render full views with no model. Each POST ignores its id and form data
 * and redirects to Bandeja.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class SituacionFinancieraController : Controller
    {
        // GET: CT/SituacionFinanciera
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        // GET: CT/SituacionFinanciera/Create
        public ActionResult Create()
        {
            return PartialView();
        }

        // POST: CT/SituacionFinanciera/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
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

        // GET: CT/SituacionFinanciera/Edit/5
        public ActionResult Edit(int id)
        {
            // id is bound from the {id} route segment and goes unused. A missing or non-numeric
            // value cannot bind to the int parameter.
            return View();
        }

        // POST: CT/SituacionFinanciera/Edit/5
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

        // GET: CT/SituacionFinanciera/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: CT/SituacionFinanciera/Delete/5
        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // Neither id nor the form is read; the response is a redirect to this controller's
                // Bandeja.
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }
    }
}
