/*
 * Serves the credit-line screen. ListarBandeja reads every credit through the injected
 * ICreditoService and returns grid JSON with a running row index. Bandeja and Create return
 * partial views. The POST Create reads nothing from the form and answers with a JSON string
 * instead of a redirect.
 */
using belriVex.Helpers;
using belriVex.Services.Contratos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Common;
using belriVex.Transport;
using belriVex.Web.Models;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class LineaCreditoController : Controller
    {
        /// <summary>
        /// Set once in the constructor; ListarBandeja is its only reader.
        /// </summary>
        private ICreditoService creditoService;
        /// <summary>
        /// CONTRUCTOR
        /// </summary>
        /// <param name="creditoService"></param>
        public LineaCreditoController(ICreditoService creditoService)
        {
            this.creditoService = creditoService;
        }
        /// <summary>
        /// BANDEJA
        /// </summary>
        /// <returns></returns>
        // GET: CT/LineaCredito
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // Stays empty, so ListarCredito gets no filter keys.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                var entityList = creditoService.ListarCredito(dictionary);
                int index = 1;
                // page is fixed at 1 and totalrows counts every entry, so the whole list goes in
                // one response; an empty list gives totalrows 0 and no rows. The row dereferences
                // EmpresaDTO and ClienteDTO, so each entry must have both loaded. The array holds
                // nine positional columns, from CreditoId to CreditoDispo, and index counts up
                // from 1 as rows are enumerated.
                var query = new
                {
                    success = true,
                    totalrows = entityList.Count(),
                    page = 1,
                    data = entityList.AsEnumerable().Select(
                            f => new { index = index++, row = new object[]
                                        {
                                            f.CreditoId,
                                            f.EmpresaId,
                                            f.EmpresaDTO.RazonSocial,
                                            f.ClienteDTO.NumeroDocumento,
                                            f.ClienteDTO.RazonSocial,
                                            f.ValorSoles,
                                            f.ValordDolares,
                                            f.LineaCredito,
                                            f.CreditoDispo,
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
        /// <summary>
        /// CREATE
        /// </summary>
        /// <returns></returns>
        // GET: CT/LineaCredito/Create
        public ActionResult Create()
        {
            return PartialView();
        }

        // POST: CT/LineaCredito/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                // Sends the literal string "Index" as JSON, so the caller gets that text back
                // rather than a redirect.
                return Json("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
