/*
 * Hosts the Oferta screens of the EC area, with IOfertaService injected for data access. Bandeja
 * and the GET Create return partial views. The POST Create, Edit and Delete actions read no form
 * data and redirect to Bandeja, and their catch blocks fall back to View().
 */
using belriVex.Infra.Factory.Core;
using belriVex.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System.Threading.Tasks;
using belriVex.Helpers;

namespace belriVex.Web.Areas.EC.Controllers
{
    public class OfertaController : Controller
    {
        private readonly IOfertaService  _ofertaService;

        public OfertaController(IOfertaService ofertaService)
        {
            _ofertaService = ofertaService;
        }


        public ActionResult Bandeja()
        {
            return PartialView();
        }


        /// <summary>
        /// Listars the bandeja.
        /// </summary>
        /// <returns>Json result.</returns>
        [HttpPost]
        public async Task<ActionResult> ListarBandeja()
        {
            // No filters are added, so the service is asked for every offer.
            Dictionary<string, object> filters = new Dictionary<string, object>();
            try
            {

                IEnumerable<OfertaDTO> ofertaDto = await _ofertaService.ListarOferta(filters);
                return Json(string.Empty);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public ActionResult Create()
        {
            return PartialView();
        }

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

        /// <summary>
        /// The GET Edit and Delete actions render a full view, not a partial view like Bandeja and
        /// Create.
        /// </summary>
        public ActionResult Edit(int id)
        {
            return View();
        }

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
