/*
 * Serves the auxiliary-ledger screen. Bandeja and Create return partial views. ListarBandeja
 * fetches every ledger entry from the injected ILibroService and shapes it into grid JSON holding
 * success, totalrows, page and indexed rows. The POST Create does not read the submitted form and
 * redirects to Bandeja.
 */
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Common;
using belriVex.Transport;
using belriVex.Web.Controllers;
using belriVex.Web.Models;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class LibroAuxiliarController : Controller
    {
        /// <summary>
        /// Set once by the constructor; ListarBandeja is its only reader here.
        /// </summary>
        private belriVex.Services.ILibroService libroService;

        public LibroAuxiliarController(belriVex.Services.ILibroService libroService)
        {
            this.libroService = libroService;
        }

        // GET: CT/LibroAuxiliar
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // Left empty, so ListarLibro receives no filter keys.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            try
            {
                var entityList = libroService.ListarLibro(dictionary);
                // Restarts at 1 on each request. The lambda increments it as the rows are
                // enumerated, so the first row gets 1 and the second gets 2.
                int index = 1;
                // page is fixed at 1 and totalrows is the entry count, so the whole list goes in
                // one response; an empty list gives 0 and no rows. The row array is positional:
                // index 0 is LibroId and index 8 is ValorHabeSi. Each entry must have its
                // PlanContableDTO loaded. The "/" in the date format is replaced by the current
                // culture's date separator.
                var query = new
                {
                    success = true,
                    totalrows = entityList.Count(),
                    page = 1,
                    data = entityList.AsEnumerable().Select(
                            f => new { index = index++, row = new object[]
                                        {
                                            f.LibroId,
                                            f.PlanContableId,
                                            f.FechaEmision.ToString("dd/MM/yyyy"),
                                            f.PlanContableDTO.Codigo,
                                            f.PlanContableDTO.Nombre,
                                            f.ValorDebe,
                                            f.ValorHabe,
                                            f.ValorDebeSi,
                                            f.ValorHabeSi
                                        }
                            })
                };
                return Json(query);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // GET: CT/LibroAuxiliar/Create
        public ActionResult Create()
        {
            return PartialView();
        }

        // POST: CT/LibroAuxiliar/Create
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
    }
}
