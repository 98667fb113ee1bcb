/*
 * Sub-category actions: each GET returns its default view with no model, and each POST ignores its
 * posted form and id and redirects to Bandeja.
 */
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Transport;
using System.Web.Mvc;

namespace belriVex.Web.Areas.MG.Controllers
{
    public class SubCategoriaController : System.Web.Mvc.Controller
    {
        public System.Web.Mvc.ActionResult Bandeja()
        {
            return View();
        }

        /// <summary>
        /// The id is bound from the request but never used, so every id renders the same view.
        /// </summary>
        public System.Web.Mvc.ActionResult Details(int id)
        {
            return View();
        }

        public System.Web.Mvc.ActionResult Create()
        {
            return View();
        }

        [HttpPost]
        public System.Web.Mvc.ActionResult Create(System.Web.Mvc.FormCollection collection)
        {
            try
            {
                // The form is never read. The request just redirects to Bandeja on this controller,
                // so the catch branch is reached only if building the redirect throws.
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }

        public System.Web.Mvc.ActionResult Edit(int id)
        {
            return View();
        }

        [HttpPost]
        public System.Web.Mvc.ActionResult Edit(int id, System.Web.Mvc.FormCollection collection)
        {
            // As in Create, neither the id nor the form is read, and the Edit view is returned
            // only if building the redirect throws.
            try
            {
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }

        public System.Web.Mvc.ActionResult Delete(int id)
        {
            return View();
        }

        [HttpPost]
        public System.Web.Mvc.ActionResult Delete(int id, System.Web.Mvc.FormCollection collection)
        {
            // Nothing is removed here, and the request is redirected to Bandeja like the other
            // POST actions.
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
