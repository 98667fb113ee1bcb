/*
 * Serves the screens and JSON data for journal entries whose line items carry debit and credit
 * amounts against account-plan records. It lists entries and an entry's items as single-page grid
 * rows, prepares the entry form for a new or existing entry, and saves a posted entry. Saving
 * reads a JSON header and a JSON row array, builds the entry DTO and its item list, stamps each
 * with AuditDTO, then calls Update or CreateAsiento depending on EditAction. GetCliente supplies
 * id and label pairs for a client lookup.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using static belriVex.Common.EstadoConstante;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class AsientoDiarioController : AppController
    {
        /// <summary>
        /// The three services and the base class's user service come in through the constructor and
        /// are only assigned there.
        /// </summary>
        private IAsientoService asientoService;
        private IAsientoItemService asientoItemService;
        private IClienteService clienteService;

        public AsientoDiarioController(IAsientoService asientoService, IUsuarioService usuarioService
            , IAsientoItemService asientoItemService, IClienteService clienteService) : base(usuarioService)
        {
            this.asientoService = asientoService;
            this.asientoItemService = asientoItemService;
            this.clienteService = clienteService;
        }

        #region Overiden functions
        // GET: CT/AsientoDiario
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // The dictionary goes to ListarAsiento with no keys, so the listing gets no filter
            // values.
            Dictionary<string, object> ret = new Dictionary<string, object>();

            try
            {
                var asientos = asientoService.ListarAsiento(ret);

                // index is captured by the query and incremented as each row is projected, so
                // ToArray numbers the rows 1, 2, 3 and so on in service order.
                int index = 1;
                var bandejaData = new
                {
                    page = 1,
                    pageIndex = 1,
                    total = asientos.Count(),
                    rows = (from f in asientos.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    asientoId = f.AsientoId,
                                    ClienteId = f.ClienteId,
                                    NumeroDocumento = f.ClienteDTO.NumeroDocumento,
                                    RazonSocial = f.ClienteDTO.RazonSocial,
                                    FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                                    descripcion = f.Descripcion
                                }
                            }).ToArray()
                };
                return Json(bandejaData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarItem(string asientoId)
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();

            try
            {
                // The requested entry id stays a string and is the only filter passed to
                // ListarAsientoItem.
                ret.Add("asientoId", asientoId);
                var asientoItems = asientoItemService.ListarAsientoItem(ret);

                int index = 1;
                var bandejaData = new
                {
                    page = 1,
                    pageIndex = 1,
                    total = asientoItems.Count(),
                    rows = (from f in asientoItems.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    asientoItemId = f.AsientoItemId,
                                    asientoId = f.AsientoId,
                                    planContableId = f.PlanContableId,
                                    codigo = f.PlanContableDTO.Codigo,
                                    nombre = f.PlanContableDTO.Nombre,
                                    valorCredito = f.ValorCredito,
                                    valorDebito = f.ValorDebito
                                }
                            }).ToArray()
                };
                return Json(bandejaData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // GET: CT/AsientoDiario/Create
        [HttpGet]
        public ActionResult Create(string editAction, string asientoId)
        {
            // If editAction matches neither known value, the view gets this empty DTO with IsNew
            // still true and no title.
            var asiento = new AsientoDTO();
            ViewBag.IsNew = true;
            if (editAction == EditAction.nuevo)
            {
                ViewBag.Title = "Nuevo Registro de asiento diario";

                // New entries start with the current local date and time.
                asiento.FechaEmision = DateTime.Now;
            }
            else if (editAction == EditAction.editar)
            {
                ViewBag.IsNew = false;
                ViewBag.Title = "Editar Registro de asiento diario";

                // Convert.ToInt32 gives 0 for a null asientoId and throws FormatException for
                // non-numeric text.
                asiento = asientoService.GetById(Convert.ToInt32(asientoId));

                // Only the edit path fills the client list, with one option for the stored client,
                // so the form can show it before any lookup.
                ViewBag.ListarCliente = new List<SelectListItem>
                {
                    new SelectListItem {Value = asiento.ClienteId.ToString(), Text = asiento.ClienteDTO.NumeroDocumento + " " + asiento.ClienteDTO.RazonSocial }
                };

            }

            return PartialView(asiento);
        }
        /// <summary>
        /// Returns the view with no model.
        /// </summary>
        public ActionResult PlanContaEdit()
        {
            return PartialView();
        }
        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            JsonResultMessage ret = new JsonResultMessage();

            try
            {
                var asiento = GetAsientoDTO(collection);
                // The items are attached to the entry so the update or create call receives them
                // together.
                asiento.asientoItemDTOs = ListAsientoItem(collection);

                // Any EditAction other than the edit value falls through to creating a new entry.
                if (collection.EditAction == EditAction.editar)
                {
                    asientoService.Update(asiento);
                    ret.message = "Asiento actualizado correctamente";
                    return Json(ret);
                }
                asientoService.CreateAsiento(asiento);
                ret.message = "Asiento creado correctamente";
                return Json(ret);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public AsientoDTO GetAsientoDTO(JsonHeader collection)
        {
            // The header JSON becomes a string dictionary, and each key read below must be present
            // or the indexer throws.
            Dictionary<string, string> ret = WebHelper.JsonToDictionary(collection.Header);
            AsientoDTO asientoDTO = new AsientoDTO();

            if (collection.EditAction == EditAction.editar)
            {
                // AsientoId is read only when editing; for a new entry it keeps the default 0.
                asientoDTO.AsientoId = Convert.ToInt32(ret["AsientoId"]);
            }
            asientoDTO.ClienteId = Convert.ToInt32(ret["ClienteId"]);
            // Convert.ToDateTime parses the text with the current culture, so the client's date
            // order must match it.
            asientoDTO.FechaEmision = Convert.ToDateTime(ret["FechaEmision"]);
            asientoDTO.Descripcion = Convert.ToString(ret["Descripcion"]);

            // AuditDTO is called after every field is set, just before the DTO is returned.
            AuditDTO(asientoDTO);
            return asientoDTO;
        }
        private List<AsientoItemDTO> ListAsientoItem(JsonHeader collection)
        {
            List<AsientoItemDTO> asientos = new List<AsientoItemDTO>();
            // Each element of the posted row array becomes one dictionary and one item below.
            var requestListAsientoItem = WebHelper.JsonToArrayDictionary(collection.Row);
            foreach (var item in requestListAsientoItem)
            {
                var asiento = new AsientoItemDTO
                {
                    AsientoItemId = Convert.ToInt32(item["AsientoItemId"]),
                    AsientoId = Convert.ToInt32(item["AsientoId"]),
                    PlanContableId = Convert.ToInt32(item["PlanContableId"]),
                    ValorDebito = Convert.ToDecimal(item["ValorDebito"]),
                    ValorCredito = Convert.ToDecimal(item["ValorCredito"]),
                    Estado = EstadoConstante.ACTIVO
                };

                AuditDTO(asiento);
                asientos.Add(asiento);
            }

            return asientos;
        }

        #endregion

        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage ret = new JsonResultMessage();

            try
            {
                Dictionary<string, object> requestProveedor = new Dictionary<string, object>();
                // The search text goes to ListarProveedor under the single key "query".
                requestProveedor.Add("query", query);
                var data = await clienteService.ListarProveedor(requestProveedor);
                var dataSelect = from f in data
                                 select new
                                 {
                                     // altKey carries the client id and fillKey the text shown,
                                     // the document number and business name joined by a space.
                                     altKey = f.ClienteId,
                                     fillKey = $"{ f.NumeroDocumento } { f.RazonSocial }"
                                 };
                ret.data = dataSelect;
                // The result travels in the data property of JsonResultMessage, and AllowGet lets
                // the JSON result be written for GET requests too.
                return Json(ret, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
