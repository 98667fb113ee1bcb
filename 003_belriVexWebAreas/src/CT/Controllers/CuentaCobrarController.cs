/*
 * Serves the CuentaCobrar screens. ListarBandeja asks ICuentasService for every row with an empty
 * filter dictionary. It returns them as one page of grid JSON whose cell holds CuentasId,
 * CreditoId, BancoId, Comision and Concepto. Bandeja renders the partial view, and the Create,
 * Edit and Delete actions render views, while their POST versions redirect to Bandeja without
 * reading the submitted data.
 */
using belriVex.Helpers;
using belriVex.Infra.Factory;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class CuentaCobrarController : Controller
    {
        private ICuentasService cuentasService;

        /// <summary>
        /// The service is supplied by constructor injection and is this controller's only
        /// dependency.
        /// </summary>
        public CuentaCobrarController(ICuentasService cuentasService)
        {
            this.cuentasService = cuentasService;
        }

        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // No keys are added, so the service receives no filter criteria.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            try
            {
                var result = cuentasService.ListarCuentas(dic);

                int index = 1;

                // page and total are both 1, so all rows arrive in a single page; records is the
                // row count.
                var res = new
                {
                    page = 1,
                    total = 1,
                    records = result.Count(),

                    rows = (

                        from f in result.AsEnumerable()
                        select new
                        {
                            // index++ runs while ToArray enumerates, numbering rows from 1 in
                            // result order; CuentasId travels separately inside cell.
                            id = index++,
                            cell = new
                            {

                                f.CuentasId,
                                f.CreditoId,
                                f.BancoId,
                                f.Comision,
                                f.Concepto,
                            }
                        }).ToArray()
                };

                return Json(res);
            }
            catch (Exception ex)
            {
                // Errors propagate to the MVC pipeline instead of returning a JSON message.
                throw ex;
            }
        }

        // GET: /CT/CuentaCobrar/Create

        public ActionResult Create()
        {
            return View();
        }

        // POST: /CT/CuentaCobrar/Create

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
        
        // GET: /CT/CuentaCobrar/Edit/5
 
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: /CT/CuentaCobrar/Edit/5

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

        // GET: /CT/CuentaCobrar/Delete/5
 
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: /CT/CuentaCobrar/Delete/5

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
