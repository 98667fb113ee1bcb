/*
 * Serves the CG admin tray view as a partial, with no model or data.
 */
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CG.Controllers
{
    public class AdminController : Controller
    {
        public ActionResult Bandeja()
        {
            return PartialView();
        }
    }
}
