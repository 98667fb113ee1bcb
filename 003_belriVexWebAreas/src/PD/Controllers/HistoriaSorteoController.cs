/*
 * Serves the PD area's tray of draw payments. Bandeja fills a draw dropdown from ISorteoService
 * and returns a partial view. ListarBandeja turns optional filter strings into a parameter
 * dictionary, fetches payments from ISorteoPaymentService and returns them as JSON rows. The two
 * services come in through the constructor and are the only state the actions share. The create,
 * edit and delete actions render views or redirect to Bandeja.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using belriVex.Services.Contratos;
using belriVex.Helpers;
using belriVex.Transport;
using belriVex.Common;

namespace belriVex.Web.Areas.PD.Controllers
{
    public class HistoriaSorteoController : Controller
    {
        /// <summary>
        /// Supplies the payment rows for ListarBandeja; set once in the constructor.
        /// </summary>
        private ISorteoPaymentService sorteoPaymentService;
        /// <summary>
        /// Supplies the draws that ListaDropList turns into dropdown options.
        /// </summary>
        private ISorteoService sorteoService;

        public HistoriaSorteoController(ISorteoPaymentService sorteoPaymentService, ISorteoService sorteoService)
        {
            this.sorteoPaymentService = sorteoPaymentService;
            this.sorteoService = sorteoService;
        }

        [HttpGet]
        public ActionResult Bandeja()
        {
            // Must run before PartialView so the view finds ViewBag.ListaSorteo already set.
            ListaDropList();
            return PartialView();
        }

        private void ListaDropList()
        {
            // Left empty, so ListarSorteo receives no filter keys.
            var parameters = new Dictionary<string, object> { };
            var ListaSorteo = sorteoService.ListarSorteo(parameters);

            // Each option's value is the draw id and its text is the start date as dd/MM/yyyy, a
            // space and the description; the helper is also given the Seleccionar first-element
            // type and an empty string.
            ViewBag.ListaSorteo = ListaSorteo.ToSelectListItem(
                x => x.SorteoId.ToString(),
                x => x.FechaInicio.ToString("dd/MM/yyyy") + " " + x.Descripcion,
                SelectListFirstElementType.Seleccionar,
                string.Empty
            );
        }

        [HttpPost]
        public ActionResult ListarBandeja(string sorteoId, string fechaInicio, string fechaFinal, string razonSocial, string opciones)
        {
            var parameters = new Dictionary<string, object> { };
            try
            {
                // Only non-empty arguments become keys, so a blank field adds no filter, and if
                // all five are empty the service gets an empty dictionary; dates and options are
                // passed on as the raw strings the client sent.
                if (!string.IsNullOrEmpty(sorteoId))
                {
                    parameters.Add("sorteoId", sorteoId);
                }
                if (!string.IsNullOrEmpty(razonSocial))
                {
                    parameters.Add("razonSocial", razonSocial);
                }
                if (!string.IsNullOrEmpty(fechaInicio))
                {
                    parameters.Add("fechaInicio", fechaInicio);
                }
                if (!string.IsNullOrEmpty(fechaFinal))
                {
                    parameters.Add("fechaFinal", fechaFinal);
                }
                if (!string.IsNullOrEmpty(opciones))
                {
                    parameters.Add("opciones", opciones);
                }

                var sorteoPayments = sorteoPaymentService.ListarSorteoPayment(parameters);
                // Row id counter; Select is lazy, so ids 1, 2, 3 and so on are assigned as the
                // rows are enumerated during JSON serialization.
                var index = 1;
                // All rows go back as one page: page and total are fixed at 1 and records is the
                // row count, so five payments give records = 5 with ids 1 to 5. EstadoDescripcion
                // maps "P" to PENDIENTE and any other EstadoSorteo value to FINALIZADO.
                var data_resultado = new
                {
                    page = 1,
                    total = 1,
                    records = sorteoPayments.Count(),
                    rows = sorteoPayments.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.SorteoPaymentId,
                            f.SorteoId,
                            FechaInicio = f.SorteoDTO.FechaInicio.ToString("dd/MM/yyyy"),
                            FechaFinal = f.SorteoDTO.FechaFinal.ToString("dd/MM/yyyy"),
                            Descripcion = f.SorteoDTO.Descripcion,
                            RUC = f.ProveedorDTO.NumeroDocumento,
                            RazonSocial = f.ProveedorDTO.RazonSocial,
                            Costo = f.Costo,
                            Alternativa = f.SorteoDTO.Alternativa,
                            Opciones = f.Opciones,
                            Ganador = f.SorteoDTO.Ganador,
                            Asierto = f.Asierto,
                            Estado = f.SorteoDTO.EstadoSorteo,
                            EstadoDescripcion = (f.SorteoDTO.EstadoSorteo == "P" ? EstadoSorteo.PENDIENTE : EstadoSorteo.FINALIZADO)
                        }
                    })
                };

                return Json(data_resultado);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        // GET: PD/HistoriaSorteo/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: PD/HistoriaSorteo/Create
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

        // GET: PD/HistoriaSorteo/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: PD/HistoriaSorteo/Edit/5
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

        // GET: PD/HistoriaSorteo/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: PD/HistoriaSorteo/Delete/5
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
