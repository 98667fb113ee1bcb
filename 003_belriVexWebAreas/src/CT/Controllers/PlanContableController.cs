/*
 * Maintains the chart of accounts. ListarBandeja turns optional code and name filters into a
 * dictionary for IPlanContableService and returns grid JSON. The GET Create builds the form model,
 * either empty or loaded by id depending on editAction. The POST Create reads the form's JSON
 * header, forces the account active, and then creates or updates it. Both Create actions use the
 * same codes: "1" for a new account and "2" for an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Infra.Factory;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Web.Models;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class PlanContableController : Controller
    {
        private IPlanContableService planContableService;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="planContableService"></param>
        public PlanContableController(IPlanContableService planContableService)
        {
            this.planContableService = planContableService;
        }

        /// <summary>
        /// Vista bandeja plan contable
        /// </summary>
        /// <returns></returns>
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        /// <summary>
        /// Listado de plan contable
        /// </summary>
        /// <param name="codigo"></param>
        /// <param name="nombre"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string nombre)
        {
            // Only non-empty filters are added. For codigo "10" and an empty nombre, the service
            // receives just the key "codigo" with value "10".
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    dictionary.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(nombre))
                {
                    dictionary.Add("nombre", nombre);
                }

                var entityList = planContableService.ListarPlanContable(dictionary);
                int index = 1;
                // Each row holds four positional values: the id, the code, the name and the
                // PlanContable property.
                var query = new
                {
                    success = true,
                    totalrows = entityList.Count(),
                    page = 1,
                    data = entityList.AsEnumerable().Select(
                            f => new { index = index++, row = new object[]
                                        {
                                            f.PlanContableId,
                                            f.Codigo,
                                            f.Nombre,
                                            f.PlanContable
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
        /// Vista Formulario Plan Contable
        /// </summary>
        /// <param name="editAction"></param>
        /// <param name="planContableId"></param>
        /// <returns></returns>
       [HttpGet]
        public ActionResult Create(string editAction, string planContableId)
        {
            PlanContableDTO planContableDTO = new PlanContableDTO();
            // Both "1" and any unknown code keep the empty DTO and give a blank form; only "2"
            // loads the stored account.
            switch (editAction)
            {
                case "1":
                    break;
                case "2":
                    // Convert.ToInt32 turns a null id into 0 and throws FormatException on
                    // non-numeric text.
                    planContableDTO = planContableService.GetById(System.Convert.ToInt32(planContableId));
                    break;
                default:

                    break;
            }
            return PartialView(planContableDTO);
        }

        /// <summary>
        /// Crea el plan contable
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            // Header values arrive as strings. A missing Codigo or Nombre key, or a missing
            // PlanContableId key on edit, throws KeyNotFoundException.
            Dictionary<string, string> header = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            PlanContableDTO planContableDTO = new PlanContableDTO();
            try
            {
                // Only an edit copies the id from the header; otherwise the DTO keeps its default
                // id.
                if (collection.EditAction == "2")
                {
                    planContableDTO.PlanContableId = Convert.ToInt32(header["PlanContableId"]);
                }
                planContableDTO.Codigo = header["Codigo"].ToString();
                planContableDTO.Nombre = header["Nombre"].ToString();
                // Every save marks the account active, whatever state it had before.
                planContableDTO.Estado = EstadoConstante.ACTIVO;
                // Only "1" creates. Every other EditAction value, "2" included, goes to Update.
                if (collection.EditAction == "1")
                {
                    this.planContableService.Create(planContableDTO);
                }
                else
                {
                    this.planContableService.Update(planContableDTO);
                }

                jsonResultMessage.message = "Plan contable grabado satifactoriamente";
            }
            catch (Exception ex)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
                throw ex;
            }
            // Reached only after a successful save, so the returned message is the confirmation
            // text.
            return Json(jsonResultMessage);
        }
    }
}
