/*
 * Serves the admin screens for sorteos: it returns partial views, grid-shaped JSON lists of
 * sorteos, sorteo payments and point balances, saves sorteos, records a sorteo's winner, and looks
 * up clients. Each list action builds an optional filter dictionary, asks an injected service for
 * rows, and wraps them as total, page, records and rows, where every row has a running id and a
 * cell object. Saving goes through Create (GET to load the form model, POST to persist) and then
 * ResultadoSorteo, which moves a sorteo to state "C". Once a sorteo is in that state, the GET
 * Create sets ViewBag.Status to false. The only state the actions share is the service fields set
 * in the constructor.
 */
using belriVex.Common;
using belriVex.Services.Contratos;
using belriVex.Service;
using belriVex.Transport;
using belriVex.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Threading.Tasks;

namespace belriVex.Web.Areas.PD.Controllers
{
    /// <summary>
    /// Receives its services by constructor injection and passes usuarioService to the
    /// AppController base, whose AuditDTO is called on each DTO before it goes to a service.
    /// </summary>
    public class ProgramSorteoController : AppController
    {
        private ISorteoService sorteoService;
        private IUsuarioService usuarioService;        
        private ISaldoPuntajeService saldoPuntajeService;
        private ISorteoItemService sorteoItemService;        
        /// <summary>
        /// Typed as IClienteService despite its name, and used only for the client lookups in
        /// GetCliente, BuscarPorId and BuscarPorRuc.
        /// </summary>
        private IClienteService proveedorService;
        private ISorteoPaymentService sorteoPaymentService;

        public ProgramSorteoController(ISorteoService sorteoService,
                                       IUsuarioService usuarioService,
                                       IClienteService proveedorService,
                                       ISorteoItemService sorteoItemService,
                                       ISorteoPaymentService sorteoPaymentService,
                                       ISaldoPuntajeService saldoPuntajeService)
            : base(usuarioService)
        {
            this.sorteoService = sorteoService;
            this.usuarioService = usuarioService;
            this.saldoPuntajeService = saldoPuntajeService;
            this.sorteoItemService = sorteoItemService;
            this.proveedorService = proveedorService;
            this.sorteoPaymentService = sorteoPaymentService;
        }

        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string descripcion, string fechaInicio, string fechaFinal)
        {
            // Starts empty so that only filters the caller actually sent become keys; a blank
            // filter is left out instead of being passed as an empty value.
            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {

            };
            // Exceptions are rethrown rather than turned into a JsonResultMessage, so a service
            // failure surfaces through the MVC error pipeline instead of as JSON.
            try
            {
                if (!string.IsNullOrEmpty(descripcion)) dictionary.Add("descripcion", descripcion);
                if (!string.IsNullOrEmpty(fechaInicio)) dictionary.Add("fechaInicio", fechaInicio);
                if (!string.IsNullOrEmpty(fechaFinal)) dictionary.Add("fechaFinal", fechaFinal);
                var lstSorteos = sorteoService.ListarSorteo(dictionary);
                // Captured and incremented inside the Select, so row ids are positions in
                // enumeration order: three sorteos produce ids 1, 2 and 3.
                int index = 1;
                // total and page are fixed at 1, so the whole result is sent as one page. Creation
                // time is formatted with the clock time, start and end dates without it. Estado
                // maps "P" to PENDIENTE and any other state, "C" included, to FINALIZADO.
                var json = new
                {
                    total = 1,
                    page = 1,
                    records = lstSorteos.Count(),
                    rows = lstSorteos.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.SorteoId,
                            FechaCreacion = f.FechaCreacion.ToString("dd/MM/yyyy HH:mm:ss"),
                            f.Descripcion,
                            FechaInicio = f.FechaInicio.ToString("dd/MM/yyyy"),
                            FechaFinal = f.FechaFinal.ToString("dd/MM/yyyy"),
                            f.Costo,
                            f.Alternativa,
                            f.Opciones,
                            f.Ganador,
                            f.EstadoSorteo,
                            Estado = f.EstadoSorteo == "P" ? EstadoSorteo.PENDIENTE : EstadoSorteo.FINALIZADO
                        }
                    })
                };
                return Json(json);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public ActionResult ListaSorteoItem(string sorteoId)
        {
            // sorteoId is passed to the service as the raw string, without conversion to an
            // integer.
            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                { "sorteoId",sorteoId}
            };

            // Fetched before the try block, so an exception here propagates the same way as one
            // inside it.
            var listarSorteoPayment = sorteoPaymentService.ListarSorteoPayment(dictionary);
            try
            {
                int index = 1;
                // Flattens each payment with its SorteoDTO and ProveedorDTO. Costo and Opciones
                // come from the payment itself, while Alternativa, the dates and the description
                // come from the sorteo.
                var json = new
                {
                    total = 1,
                    page = 1,
                    records = listarSorteoPayment.Count(),
                    rows = listarSorteoPayment.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.SorteoPaymentId,
                            f.SorteoId,
                            FechaInicio = f.SorteoDTO.FechaInicio.ToString("dd/MM/yyyy"),
                            FechaFinal = f.SorteoDTO.FechaFinal.ToString("dd/MM/yyyy"),
                            f.SorteoDTO.Descripcion,
                            f.ProveedorDTO.NumeroDocumento,
                            f.ProveedorDTO.RazonSocial,
                            f.Costo,
                            f.SorteoDTO.Alternativa,
                            f.Opciones
                        }
                    })
                };
                return Json(json);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public ActionResult ListaPremios()
        {
            try
            {
                return Json(string.Empty);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public ActionResult ListarSaldos(string numeroDocumento,string razonSocial)
        {
            try
            {
                // Same filter pattern as ListarBandeja: only a non-empty document number or
                // business name becomes a key.
                Dictionary<string, object> dictionary = new Dictionary<string, object>();

                if (!string.IsNullOrEmpty(numeroDocumento)) dictionary.Add("numeroDocumento", numeroDocumento);
                if (!string.IsNullOrEmpty(razonSocial)) dictionary.Add("razonSocial", razonSocial);
                var lstSaldos = saldoPuntajeService.ListarSaldoPuntaje(dictionary);
                int index = 1;
                // Each row pairs a balance's SaldoAcumu and SaldoFinal with the client's document
                // number and business name, in the same one-page grid shape.
                var json = new
                {
                    total = 1,
                    page = 1,
                    records = lstSaldos.Count(),
                    rows = lstSaldos.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.SaldoPuntajeId,
                            f.ClienteId, 
                            f.ProveedorDTO.NumeroDocumento,
                            f.ProveedorDTO.RazonSocial,
                            f.SaldoAcumu,
                            f.SaldoFinal
                        }
                    })
                };
                return Json(json);
            }
            catch (Exception e)
            {
                throw e;
            }        
        }

        [HttpGet]
        public ActionResult ClienteEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// editAction "1" prepares a new sorteo and "2" loads an existing one. Any other value
        /// returns a default SorteoDTO with ViewBag.Status true and no title.
        /// </summary>
        public ActionResult Create(string editAction, string sorteoId)
        {
            SorteoDTO sorteoDTO = new SorteoDTO();
            ViewBag.Status = true;

            switch (editAction)
            {
                case "1":
                    ViewBag.Title = "Nueva Creación de Sorteo";
                    // A new sorteo starts with both start and end dates set to the current time,
                    // so the form opens with a one-day range.
                    sorteoDTO.FechaInicio = DateTime.Now;
                    sorteoDTO.FechaFinal = DateTime.Now;
                    break;

                case "2":
                    // IsNew is only ever assigned here, in the edit branch; the new branch leaves
                    // it unset.
                    ViewBag.IsNew = false;
                    ViewBag.Title = "Editar Creación de Sorteo";                    
                    // Convert.ToInt32 turns a null sorteoId into 0 and throws FormatException on
                    // non-numeric text.
                    sorteoDTO = sorteoService.GetSorteo(Convert.ToInt32(sorteoId));                   

                    // A sorteo already closed by ResultadoSorteo ("C") gets Status false.
                    if (sorteoDTO.EstadoSorteo == "C") ViewBag.Status = false;
                    break;
            }

            return PartialView(sorteoDTO);
        }

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            // Parsing happens before the try block, so malformed header JSON is not reported back
            // through jsonResultMessage.
            var dic = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // Every key is read with the indexer, so a missing field raises
                // KeyNotFoundException, which the catch below turns into an error message. Dates
                // and the decimal cost are parsed with the current culture. For both create and
                // update, the DTO carries EstadoSorteo "P" and an empty Ganador.
                var item = new SorteoDTO
                {
                    SorteoId = Convert.ToInt32(dic["SorteoId"]),
                    Descripcion = Convert.ToString(dic["Descripcion"]),
                    FechaInicio = Convert.ToDateTime(dic["FechaInicio"]),
                    FechaFinal = Convert.ToDateTime(dic["FechaFinal"]),
                    Costo = Convert.ToDecimal(dic["Costo"]),
                    Alternativa = Convert.ToInt32(dic["Alternativa"]),
                    Opciones = Convert.ToInt32(dic["Opciones"]),
                    EstadoSorteo = "P",
                    Ganador = string.Empty
                };

                // Applied after all fields are filled, so the base class can stamp the finished
                // DTO before either service call.
                AuditDTO(item);

                // An EditAction other than "1" or "2" calls no service and leaves the message
                // unset.
                switch (collection.EditAction)
                {
                    case "1":
                        sorteoService.CrearSorteo(item);
                        jsonResultMessage.message = "Grabado satisfactoriamente.";
                        break;
                    case "2":
                        sorteoService.UpdateSorteo(item);
                        jsonResultMessage.message = "Actualizado satisfactoriamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including conversion errors, is returned as a JSON message with
                // success false rather than thrown.
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }
            return Json(jsonResultMessage);
        }

        [HttpPost]
        public ActionResult ResultadoSorteo(JsonHeader collection,string sorteoId)
        {
            // The sorteo id comes from a separate parameter and the winner from the header, so the
            // header needs only a "Ganador" key.
            var dic = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // Only the id, winner and state "C" are set; ResultSorteo receives no dates, cost
                // or description.
                var item = new SorteoDTO
                {
                    SorteoId = Convert.ToInt32(sorteoId),
                    Ganador = Convert.ToString(dic["Ganador"]),
                    EstadoSorteo = "C"
                };

                AuditDTO(item);

                sorteoService.ResultSorteo(item);
                jsonResultMessage.message = "Resultado Ingresado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                jsonResultMessage.message = ex.Message;
                jsonResultMessage.success = false;
            }           
            return Json(jsonResultMessage);

        }       

        /// <summary>
        /// Builds one audited SorteoItemDTO per row, carrying only ClienteId. An empty array yields
        /// an empty list, and a row without "ClienteId" throws KeyNotFoundException.
        /// </summary>
        public List<SorteoItemDTO> ListarSorteItem(Dictionary<string, string>[] rowDictionary)
        {
            List<SorteoItemDTO> lstSorteoItem = new List<SorteoItemDTO>();
            foreach (var item in rowDictionary)
            {
                var SorteoItemDTO = new SorteoItemDTO
                {
                    ClienteId = Convert.ToInt32(item["ClienteId"])
                };
                
                AuditDTO(SorteoItemDTO);
                lstSorteoItem.Add(SorteoItemDTO);
                
            }

            return lstSorteoItem;
        }

        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // The typed search text is sent together with a fixed tipoProveedor of "C".
                var dictionary = new Dictionary<string, object>
                {
                    { "query", query},
                    { "tipoProveedor", "C"}
                };

                var lstProveedor = await proveedorService.ListarProveedor(dictionary);
                // Shapes results as id/text pairs, where text joins document number and business
                // name with a space: document "123" and name "Foo" give "123 Foo".
                var data = lstProveedor
                .AsEnumerable()
                .Select(f => new
                {
                    id = f.ClienteId,
                    text = f.NumeroDocumento + " " + f.RazonSocial,
                });

                // The pairs go into the data property of the response wrapper instead of being
                // returned as a bare array.
                jsonResultMessage.data = data;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // Uses the integer overload of ListarProveedor. Only the first match is kept; with
                // no match, data is null.
                var lstCliente = await proveedorService.ListarProveedor(id);
                var data = lstCliente
                    .AsEnumerable()
                    .Select(f => new
                    {
                        f.ClienteId,
                        f.NumeroDocumento,
                        f.RazonSocial,
                        f.NombreVia,
                    }).FirstOrDefault();
                jsonResultMessage.data = data;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // Works like BuscarPorId but searches by RUC; when several clients match, only the
                // first is returned.
                var lstCliente = await proveedorService.BuscarPorRuc(numeroRuc);
                var data = lstCliente
                    .AsEnumerable()
                    .Select(f => new
                    {
                        f.ClienteId,
                        f.NumeroDocumento,
                        f.RazonSocial,
                        f.NombreVia,
                    }).FirstOrDefault();
                jsonResultMessage.data = data;
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
