/*
 * Handles opening balances per client. ListarBandeja lists every balance header and ListarItem
 * lists the account lines of one balance, both as grid JSON. GetCliente serves client lookup by
 * text. The GET Create prepares the model and view flags for a new ("1") or edited ("2") balance.
 * The POST Create parses the header with GetSaldoDTO and the lines with ListSaldoItem, passes each
 * through AuditDTO from AppController, then calls Update for edits and CreateSaldo otherwise.
 */
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using belriVex.Common;
using belriVex.Transport;
using belriVex.Web.Models;


namespace belriVex.Web.Areas.CT.Controllers
{
    public class SaldoInicialController : AppController
    {
        private IClienteService clienteService;
        private ISaldoService saldoService;
        private ISaldoItemService saldoItemService;

        /// <summary>
        /// usuarioService goes only to the AppController base; the other three services are kept
        /// for the actions.
        /// </summary>
        public SaldoInicialController(ISaldoService saldoService,
            IClienteService clienteService,
            ISaldoItemService saldoItemService,
            IUsuarioService usuarioService):base(usuarioService)
        {
            this.saldoService = saldoService;
            this.clienteService = clienteService;
            this.saldoItemService = saldoItemService;
        }
        // GET: CT/SaldoInicial
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // Left empty, so ListarSaldo receives no filter keys. Each returned entry needs its
            // ClienteDTO loaded for the document-number and name columns.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                var entityList = saldoService.ListarSaldo(dictionary);
                int index = 1;
                var query = new
                {
                    success = true,
                    totalrows = entityList.Count(),
                    page = 1,
                    data = entityList.AsEnumerable().Select(
                            f => new { index = index++, row = new object[]
                                        {
                                            f.SaldoId,
                                            f.ClienteId,
                                            f.ClienteDTO.NumeroDocumento,
                                            f.ClienteDTO.RazonSocial,
                                            f.FechaEmision.ToString("dd/MM/yyyy"),
                                            f.Descripcion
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

        [HttpPost]
        public ActionResult ListarItem(string saldoId)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                // The id is passed on as the raw string, even when it is null or empty. Each item
                // needs PlanContableDTO loaded, and ValorCredito comes before ValorDebito in the
                // row array.
                dictionary.Add("saldoId",saldoId);
                var entityList = saldoItemService.ListarSaldoItem(dictionary);
                int index = 1;
                var query = new
                {
                    success = true,
                    totalrows = entityList.Count(),
                    page = 1,
                    data = entityList.AsEnumerable().Select(
                            f => new { index = index++, row = new object[]
                                        {
                                            f.SaldoId,
                                            f.PlanContableId,
                                            f.PlanContableDTO.Codigo,
                                            f.PlanContableDTO.Nombre,
                                            f.ValorCredito,
                                            f.ValorDebito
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

        [HttpGet]
        public ActionResult Create(string editAction,string saldoId)
        {
            SaldoDTO saldoDTO = new SaldoDTO();
            // Defaults to a new record; only case "2" turns it off. An unknown editAction
            // therefore renders a blank new-style form with no title.
            ViewBag.IsNew = true;
            switch (editAction)
            {
                case "1":
                     ViewBag.Title = "Nuevo Registro de saldos";
                     // A new balance starts with the current date and time.
                     saldoDTO.FechaEmision = DateTime.Now;
                     break;
                case "2":
                     ViewBag.IsNew = false;
                     ViewBag.Title = "Editar Registro de saldos";
                     // A non-numeric saldoId throws FormatException, and a null one becomes 0.
                     saldoDTO = saldoService.GetById(Convert.ToInt32(saldoId));
                     // Gives the view a one-item client list built from the stored client, with
                     // text made of the document number, a space and the business name. The
                     // new-record case sets no such list.
                     ViewBag.ListarCliente = new List<SelectListItem>
                     {
                         new SelectListItem
                         {
                             Value = saldoDTO.ClienteId.ToString(), Text = saldoDTO.ClienteDTO.NumeroDocumento+" "+ saldoDTO.ClienteDTO.RazonSocial
                         }
                     };
                    break;
                default:

                    break;
            }
            return PartialView(saldoDTO);
        }


        public ActionResult PlanContaEdit()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // Both the header and every line are parsed before any save call, so a bad field
                // in any row fails the request before anything is written.
                SaldoDTO saldoDTO = GetSaldoDTO(collection);
                // The lines travel inside the header DTO, so a single service call receives both.
                saldoDTO.saldoItemDTOs= ListSaldoItem(collection);
                // Both edit and create post here; an edit saves over the stored balance.
                if (collection.EditAction == "2")
                {
                    saldoService.Update(saldoDTO);
                    jsonResultMessage.message = "Saldo actualizado correctamente";
                    return Json(jsonResultMessage);
                }
                // Any EditAction other than "2" lands here, so a missing value also creates a new
                // balance.
                saldoService.CreateSaldo(saldoDTO);
                jsonResultMessage.message = "Saldo creado correctamente";
                return Json(jsonResultMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        public SaldoDTO GetSaldoDTO(JsonHeader collection)
        {
            Dictionary<string, string> header = WebHelper.JsonToDictionary(collection.Header);
            SaldoDTO saldoDTO = new SaldoDTO();
            // Only an edit takes SaldoId from the header; a new balance keeps the default id.
            if (collection.EditAction == "2")
            {
                saldoDTO.SaldoId = Convert.ToInt32(header["SaldoId"]);
            }
            // Each header key must exist. ClienteId must be numeric text, and FechaEmision must be
            // a date readable in the server's current culture.
            saldoDTO.ClienteId = Convert.ToInt32(header["ClienteId"]);
            saldoDTO.FechaEmision = Convert.ToDateTime(header["FechaEmision"]);
            saldoDTO.Descripcion = Convert.ToString(header["Descripcion"]);
            AuditDTO(saldoDTO);
            return saldoDTO;
        }

        private List<SaldoItemDTO> ListSaldoItem(JsonHeader collection)
        {
            List<SaldoItemDTO> saldoItemDTOList = new List<SaldoItemDTO>();
            // Each row is a string dictionary, and an empty array yields an empty item list.
            Dictionary<string, string>[] rows = WebHelper.JsonToArrayDictionary(collection.Row);
            foreach (Dictionary<string, string> row in rows)
            {
                // All five keys must be present in every row, and empty text throws
                // FormatException. Decimals parse with the server culture, so whether "1.5" or
                // "1,5" is read correctly depends on it. Estado is always forced to active.
                SaldoItemDTO saldoItem = new SaldoItemDTO
                {
                    SaldoItemId = Convert.ToInt32(row["SaldoItemId"]),
                    SaldoId = Convert.ToInt32(row["SaldoId"]),
                    PlanContableId = Convert.ToInt32(row["PlanContableId"]),
                    ValorDebito = Convert.ToDecimal(row["ValorDebito"]),
                    ValorCredito = Convert.ToDecimal(row["ValorCredito"]),
                    Estado = EstadoConstante.ACTIVO
                };
                AuditDTO(saldoItem);
                saldoItemDTOList.Add(saldoItem);
            }
            return saldoItemDTOList;
        }

        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                // The typed text is passed to ListarProveedor under the "query" key.
                dictionary.Add("query",query);
                var proveedores = await this.clienteService.ListarProveedor(dictionary);
                // Each match becomes value (the ClienteId) and data (document number, a space,
                // then the name). For example, document "123" and name "X" give "123 X".
                var query1 = proveedores.Select(f => new
                {
                    value = f.ClienteId,
                    data = $"{f.NumeroDocumento+" "+f.RazonSocial}"
                });
                jsonResultMessage.data = query1;
                // The suggestions go in the message's data. AllowGet permits a JSON reply to GET,
                // but the HttpPost attribute still limits this action to POST.
                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
