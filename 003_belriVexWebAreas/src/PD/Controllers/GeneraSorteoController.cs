/*
 * An MVC controller in the PD area that serves partial views and JSON for records linking a sorteo
 * to a client with a cost, an alternative and options. Bandeja and the GET Create render partial
 * views after ListaDropList fills ViewBag.ListaSorteo. ListarBandeja feeds the listing grid, and
 * the POST Create turns a JSON header into a SorteoPaymentDTO for the payment service. The
 * remaining JSON actions are lookups: a client search by text, a sorteo's defaults by id, and
 * client details by id or by numeroRuc. The three services are injected once, and the usuario
 * service is handed to the AppController base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Common;


namespace belriVex.Web.Areas.PD.Controllers
{
    public class GeneraSorteoController : AppController
    {
        private ISorteoPaymentService sorteoPaymentService;
        /// <summary>
        /// Typed as IClienteService despite its name; its ListarProveedor and BuscarPorRuc calls
        /// back all three client lookup actions.
        /// </summary>
        private IClienteService proveedorService;
        private ISorteoService sorteoService;

        public GeneraSorteoController(ISorteoPaymentService sorteoPaymentService, IClienteService proveedorService, ISorteoService sorteoService, IUsuarioService usuarioService) : base(usuarioService)
        {
            this.sorteoPaymentService = sorteoPaymentService;
            this.proveedorService = proveedorService;
            this.sorteoService = sorteoService;
        }

        // GET: GeneraSorteo
        [HttpGet]
        public ActionResult Bandeja()
        {
            // Fills ViewBag.ListaSorteo before the partial view is rendered, so the list is in
            // place when the view runs.
            ListaDropList();
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string sorteoId, string razonSocial, string fechaInicio, string fechaFinal)
        {
            // Only non-empty filters are added, so the service receives just the keys the user
            // supplied, and an empty form sends an empty dictionary.
            Dictionary<string, object> dict = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(sorteoId))
                { dict.Add("sorteoId", sorteoId); }
                if (!string.IsNullOrEmpty(razonSocial))
                { dict.Add("razonSocial", razonSocial); }
                if (!string.IsNullOrEmpty(fechaInicio))
                { dict.Add("fechaInicio", fechaInicio); }
                if (!string.IsNullOrEmpty(fechaFinal))
                { dict.Add("fechaFinal", fechaFinal); }

                var result = sorteoPaymentService.ListarSorteoPayment(dict);
                // The query below is deferred and is enumerated when Json serializes it, so this
                // captured counter numbers rows in result order.
                int index = 1;

                var data = new
                {
                    iTotalDisplayRecords = 1,
                    iTotalRecords = 1,
                    TotalRegistros = result.Count(),
                    aaData = from r in result.AsEnumerable()
                             select new
                             {
                                 // With three results, the rows get Index 1, 2 and 3.
                                 Index = index++,
                                 SorteoPayment = new
                                 {
                                     r.SorteoPaymentId,
                                     r.SorteoId,
                                     FechaInicio = r.SorteoDTO.FechaInicio.ToString("dd/MM/yyyy"),
                                     FechaFinal = r.SorteoDTO.FechaFinal.ToString("dd/MM/yyyy"),
                                     r.SorteoDTO.Descripcion,
                                     r.ProveedorDTO.NumeroDocumento,
                                     r.ProveedorDTO.RazonSocial,
                                     r.Costo,
                                     r.SorteoDTO.Alternativa,
                                     r.SorteoDTO.Opciones
                                 }
                             }
                };
                return Json(data);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpGet]
        public ActionResult Create(string editAction, string sorteoPaymentId)
        {
            // The model starts empty, so any editAction other than "2", including "1" or null,
            // renders the form with a blank DTO.
            var data = new SorteoPaymentDTO();
            ListaDropList();
            switch (editAction)
            {
                case "1":
                    ViewBag.Title = "Nueva Participación de Sorteo";

                    break;
                case "2":
                    ViewBag.IsNew = false;
                    ViewBag.Title = "Editar Participación de Sorteo";
                    // Convert.ToInt32 turns a null id into 0 and throws FormatException on
                    // non-numeric text.
                    data = sorteoPaymentService.GetSorteoPayment(Convert.ToInt32(sorteoPaymentId));
                    // Copies fields from the nested ProveedorDTO and SorteoDTO onto the flat DTO
                    // so the form can bind them directly; SorteoDTO.Opciones lands in Opcion.
                    data.NumeroRuc = data.ProveedorDTO.NumeroDocumento;
                    data.Direccion = data.ProveedorDTO.NombreVia;
                    data.Alternativa = data.SorteoDTO.Alternativa;
                    data.Opcion = data.SorteoDTO.Opciones;
                    // Seeds the client dropdown with the stored client as its only option, so the
                    // edit form shows it without running a client search.
                    ViewBag.ListarCliente = new List<SelectListItem>()
                    {
                        new SelectListItem() { Text = data.ProveedorDTO.RazonSocial, Value =  data.ClienteId.ToString() }
                    };
                    break;
            }
            return PartialView(data);
        }

        private void ListaDropList()
        {
            // An empty dictionary sends no filter keys to ListarSorteo.
            var dictSorteo = new Dictionary<string, object>();
            var result = sorteoService.ListarSorteo(dictSorteo);
            // Each option's value is the SorteoId and its text is the start date, a space, then
            // the description.
            ViewBag.ListaSorteo = result.ToSelectListItem(x => x.SorteoId.ToString(), x => x.FechaInicio.ToString("dd/MM/yyyy") +" "+ x.Descripcion, SelectListFirstElementType.SingleSelection);

        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(JsonHeader collection)
        {
            // The header is parsed before the try block, so a failure here is not turned into a
            // JSON failure message.
            var jsonHeader = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // A missing or non-numeric value throws inside the try and comes back as the
                // exception message with success set to false.
                var sorteoPaymentDTO = new SorteoPaymentDTO
                {
                    SorteoId = Convert.ToInt32(jsonHeader["SorteoId"]),
                    Costo = Convert.ToDecimal(jsonHeader["Costo"]),
                    Alternativa = Convert.ToInt32(jsonHeader["Alternativa"]),
                    ClienteId = Convert.ToInt32(jsonHeader["ClienteId"]),
                    Opciones = Convert.ToString(jsonHeader["Opciones"])
                };
                AuditDTO(sorteoPaymentDTO);
                // Edit action "1" passes the DTO to CreateSorteoPayment, while the "2" branch only
                // sets its message; any other action leaves the message unset.
                switch (collection.EditAction)
                {
                    case "1":
                        sorteoPaymentService.CreateSorteoPayment(sorteoPaymentDTO);
                        jsonResultMessage.message = "Grabado satisfactoriamente.";
                        break;
                    case "2":
                        jsonResultMessage.message = "Actualizado satisfactoriamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                // success is set only on this path, so successful responses carry
                // JsonResultMessage's initial value.
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage);
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                // The raw query text and a fixed tipoProveedor of "C" are sent on every search.
                dict.Add("query", query);
                dict.Add("tipoProveedor", "C");
                var result = await proveedorService.ListarProveedor(dict);
                var data = from d in result
                           select new
                           {
                               // Results become id/text pairs, where the text is the document
                               // number, a space, and the RazonSocial.
                               id = d.ClienteId,
                               text = d.NumeroDocumento + " " + d.RazonSocial
                           };
                jsonResultMessage.data = data;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }

        }

        [HttpPost]
        public ActionResult BuscarSorteoId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                // The id filters ListarSorteo, and only the first match's cost, alternativa and
                // opciones are returned.
                dict.Add("sorteoId", id);
                var result = sorteoService.ListarSorteo(dict);
                var data = from d in result
                           select new
                           {
                               sorteoId = d.SorteoId,
                               costo = d.Costo,
                               alternativa = d.Alternativa,
                               opciones = d.Opciones
                           };
                // When no sorteo matches, data is null in the JSON response.
                jsonResultMessage.data = data.FirstOrDefault();

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                // Uses the ListarProveedor overload that takes an int id rather than a filter
                // dictionary.
                var result = await proveedorService.ListarProveedor(id);
                var data = from d in result
                           select new
                           {
                               Id = d.ClienteId,
                               numeroRuc = d.NumeroDocumento,
                               razonSocial = d.RazonSocial,
                               direccion = d.NombreVia,
                           };
                // Only the first matching client is returned, or null when none match.
                jsonResultMessage.data = data.FirstOrDefault();

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                // Results are mapped to the same shape as BuscarPorId, so the client can fill the
                // same fields from either lookup.
                var result = await proveedorService.BuscarPorRuc(numeroRuc);
                var data = from d in result
                           select new
                           {
                               Id = d.ClienteId,
                               numeroRuc = d.NumeroDocumento,
                               razonSocial = d.RazonSocial,
                               direccion = d.NombreVia,
                           };
                // The first match wins if several clients share the numeroRuc, and data is null
                // when there is none.
                jsonResultMessage.data = data.FirstOrDefault();

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
