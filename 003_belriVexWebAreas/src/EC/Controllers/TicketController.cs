/*
 * Hosts the Ticket screens of the EC area. Bandeja and the GET Create return partial views, and
 * the POST Create reads no form fields and redirects to Bandeja.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Web.Controllers;
using System;
using System.Web;
using System.Web.Mvc;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Helpers;

namespace belriVex.Web.Areas.EC.Controllers
{
    public class TicketController : Controller
    {
        private readonly ITicketService  _ticketService;

        public TicketController(ITicketService ticketService)
        {
            _ticketService = ticketService;
        }


        public ActionResult Bandeja()
        {
            return PartialView();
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
    }
}
