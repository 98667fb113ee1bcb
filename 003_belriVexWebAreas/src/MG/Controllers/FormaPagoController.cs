/*
 * Serves the payment-form maintenance screens of the MG area: a partial view for the list, a JSON
 * listing filtered by code and name, an edit form, a save action and an enable action. All reads
 * and writes go through the injected IFormaPagoService, and the controller only maps request
 * values to FormaPagoDTO fields and shapes the results. The save and enable actions fill a
 * JsonResultMessage on error and then rethrow, so the caller gets the exception instead of that
 * JSON.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.MG.Controllers
{
    public class FormaPagoController : System.Web.Mvc.Controller
    {
        private readonly IFormaPagoService formaPagoService;

        public FormaPagoController(IFormaPagoService formaPagoService)
        {
            this.formaPagoService = formaPagoService;
        }

        [HttpGet]
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string nombre)
        {
            // Filters are added only when non-empty, so a blank code or name leaves that key out
            // of the dictionary passed to the service.
            Dictionary<string, Object> parametro = new Dictionary<string, object>();
            try {
                if (!string.IsNullOrEmpty(codigo))
                {
                    parametro.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(nombre))
                {
                    parametro.Add("nombre", nombre);
                }

                var formasPago = this.formaPagoService.ListarFormaPago(parametro);
                // The Select lambda captures the counter, which advances as ToArray enumerates, so
                // three results get row numbers 1, 2 and 3 in the order the service returned them.
                var count = 1;
                // Paging is fixed at one page holding every record. The client must read each cell
                // array by position: id, code, name, description, period, period type, type,
                // state.
                var result = new
                {
                    page = 1,
                    total = 1,
                    records = formasPago.Count(),
                    rows = formasPago.AsEnumerable().Select(f => new
                    {
                        i = count++,
                        cell = new object[]
                        {
                            f.FormaPagoId,
                            f.Codigo,
                            f.Nombre,
                            f.Descripcion,
                            f.Periodo,
                            f.TipoPeriodo,
                            f.Tipo,
                            f.Estado
                          }
                    }).ToArray()
                };
                return Json(result);

            }catch(Exception ex)
            {
                throw ex;
            }
        }


        [HttpGet]
        public ActionResult Create(string editAction, string formaPagoId)
        {
            FormaPagoDTO formaPagoDTO = new FormaPagoDTO();

            // With "1" the view gets an empty DTO for a new record, and with "2" it gets the
            // stored one. Any other value also leaves the DTO empty.
            switch (editAction)
            {
                case "1":
                break;
                case "2":
                    formaPagoDTO = formaPagoService.GetById(Convert.ToInt32(formaPagoId));
                break;
            }

            return PartialView(formaPagoDTO);
        }

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            Dictionary<string, string> parameter = WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage msgsalida = new JsonResultMessage();
            FormaPagoDTO formaPagoDTO = new FormaPagoDTO();
            
            try
            {
                // The id is read only for "2", so a new record keeps the DTO's default id.
                if (collection.EditAction == "2"){
                    formaPagoDTO.FormaPagoId = Convert.ToInt32(parameter["FormaPagoId"].ToString());
                }

                // These keys are read without a presence check, so a header missing any of them
                // throws KeyNotFoundException, which the catch below rethrows.
                formaPagoDTO.Codigo = parameter["Codigo"].ToString().Trim();
                formaPagoDTO.Nombre = parameter["Nombre"].ToString().Trim();
                formaPagoDTO.Descripcion = parameter["Descripcion"].ToString().Trim();
                // Periodo is optional: when it is absent or empty, the DTO keeps its default value
                // instead of getting an empty string.
                if (parameter.ContainsKey("Periodo") && !string.IsNullOrEmpty(parameter["Periodo"]))
                {
                    formaPagoDTO.Periodo = parameter["Periodo"].ToString().Trim();
                }
                formaPagoDTO.TipoPeriodo = parameter["TipoPeriodo"].ToString().Trim();
                formaPagoDTO.Tipo = parameter["Tipo"].ToString().Trim();
                // State is set to ACTIVO on both insert and update, whatever the stored record
                // held.
                formaPagoDTO.Estado = EstadoConstante.ACTIVO;

                // Only "1" inserts, and every other EditAction value goes to Update.
                if (collection.EditAction == "1")
                {
                    formaPagoService.Create(formaPagoDTO);
                }
                else
                {
                    formaPagoService.Update(formaPagoDTO);
                }

                msgsalida.message = "Forma de venta grabado satifactoriamente";

            }
            catch (Exception ex)
            {
                msgsalida.success = false;
                msgsalida.message = ex.Message;
                throw ex;
            }

            return Json(msgsalida);
        }


        [HttpPost]
        public ActionResult Habilitar(string formaPagoId)
        {
            JsonResultMessage msgsalida = new JsonResultMessage();
            FormaPagoDTO formaPagoDTO = new FormaPagoDTO();

            try
            {
                // The DTO passed on carries only the id. Convert.ToInt32 turns a null id into 0
                // and throws FormatException on an empty or non-numeric string.
                formaPagoDTO.FormaPagoId = Convert.ToInt32(formaPagoId);
                formaPagoService.HabiliarFormaPago(formaPagoDTO);

                msgsalida.message = "Forma de venta actualizado satifactoriamente";
            }
            catch (Exception ex)
            {
                msgsalida.success = false;
                msgsalida.message = ex.Message;
                throw ex;
            }

            return Json(msgsalida);
        }
        
    }
}
