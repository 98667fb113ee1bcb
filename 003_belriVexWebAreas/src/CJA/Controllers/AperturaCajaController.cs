/*
 * Serves the screens for opening petty-cash records, always scoped to the signed-in user's
 * personal id and branch id taken from the base controller. Bandeja renders the filter view and
 * the client then posts date strings to ListarBandeja, which returns grid rows as JSON. The GET
 * Create fills branch and staff dropdowns for the form, and the POST Create turns the submitted
 * JSON header into a record that it creates or updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Helpers;
using belriVex.Services;
using belriVex.Common;

namespace belriVex.Web.Areas.CJA.Controllers
{
    public class AperturaCajaController : AppController
    {
        private readonly ICajaChicaService cajaChicaService;
        private readonly ISucursalService sucursalService;
        private readonly IPersonalService personalService;

        /// <summary>
        /// The user service goes only to the base controller, which supplies GetPersonalId,
        /// GetSucursalId and the role checks used below.
        /// </summary>
        public AperturaCajaController(ICajaChicaService cajaChicaService, ISucursalService sucursalService, IPersonalService personalService, Service.IUsuarioService usuarioService)
            : base(usuarioService)
        {
            this.cajaChicaService = cajaChicaService;
            this.sucursalService = sucursalService;
            this.personalService = personalService;
        }

        public ActionResult Bandeja()
        {
            var model = new CajaChicaDTO();
            // The filter date starts at the current server time, so the view opens on today.
            model.FechaInicio = DateTime.Now;
            return PartialView(model);
        }

        [HttpPost]
        public ActionResult ListarBandeja(string fechaInicio, string fechaFinal)
        {
            var parametros = new Dictionary<string, object>();
            try
            {
                // An empty or null date string leaves its key out of the dictionary entirely, so
                // the service receives no date filter for that end of the range.
                if (!string.IsNullOrEmpty(fechaInicio))
                {
                    parametros.Add("fechaInicio", fechaInicio);
                }
                if (!string.IsNullOrEmpty(fechaFinal))
                {
                    parametros.Add("fechaFinal", fechaFinal);
                }
                // Person and branch are always added, so no caller can list another user's or
                // branch's records through this action.
                parametros.Add("personalId", GetPersonalId());
                parametros.Add("sucursalId", GetSucursalId());
                var listData = cajaChicaService.ListarCajaChica(parametros);
                // The lambda captures this counter and increments it per projected row, so grid
                // ids run 1, 2, 3 in enumeration order and are unrelated to CajaChicaId.
                var index = 1;
                // The envelope has a fixed page and total of 1, so the whole result comes back as
                // one page. Cell order must match the client grid's column order. The amount
                // column picks MontoSoles when the currency code is "PEN" and MontoDolares
                // otherwise, e.g. a USD record with MontoDolares 50 shows 50.
                var data = new
                {
                    page = 1,
                    total = 1,
                    records = listData.Count(),
                    rows = listData.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new object[]
                        {
                            f.CajaChicaId,
                            f.SucursalId,
                            f.SucursalDTO.Nombre,
                            f.FechaInicio.ToString("dd/MM/yyyy"),
                            f.PersonalId,
                            f.PersonalDTO.Nombres + " " + f.PersonalDTO.Apellidos,
                            f.MonedaDTO.Simbolo,
                            f.MonedaDTO.Codigo == "PEN"?f.MontoSoles:f.MontoDolares
                        }
                    })
                };
                return Json(data);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpGet]
        public async Task<ActionResult> Create()
        {
            CajaChicaDTO model = new CajaChicaDTO();
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            model.SucursalId = GetSucursalId();
            model.PersonalId = GetPersonalId();
            model.FechaInicio = DateTime.Now;
            var listSucursal = sucursalService.SearchFor(parametros).ToList();
            ViewBag.ListSucursal = listSucursal.ToSelectListItem(x => x.SucursalId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);
            parametros = new Dictionary<string, object>();
            // Equivalent to not (SysMaster and EsAdministrador): only a user who is both gets the
            // unfiltered staff list, and everyone else sees just their own entry.
            if (!SysMaster() || !EsAdministrador())
            {
            	parametros.Add("personalId", model.PersonalId);
            }
            var listPersonal = await personalService.ListarPersonals(parametros);
            ViewBag.ListPersonal = listPersonal.ToSelectListItem(x => x.PersonalId.ToString(), x => x.Nombres, SelectListFirstElementType.Select);
            return PartialView(model);
        }
        [HttpPost]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            // Header arrives as a JSON string and is read by field name from the resulting
            // dictionary.
            var nameValueCollection = WebHelper.JsonToDictionary(collection.Header);
            var jsonResult = new JsonResultMessage();
            CajaChicaDTO dataModel = new CajaChicaDTO();
            try
            {
                // EditAction "2" marks an edit, and the record id is then read from the "BancoId"
                // field.
                if (collection.EditAction == "2")
                {
                    dataModel.CajaChicaId = Convert.ToInt32(nameValueCollection["BancoId"]);
                }
                // The start date is always the server's current time, on both create and update,
                // whatever the form sent.
                dataModel.FechaInicio = DateTime.Now;
                // A non-numeric value makes Convert throw FormatException, which the catch below
                // reports back as the message.
                dataModel.PersonalId = Convert.ToInt32(nameValueCollection["PersonalId"]);
                dataModel.SucursalId = Convert.ToInt32(nameValueCollection["SucursalId"]);
                dataModel.MontoSoles = Convert.ToDecimal(nameValueCollection["MontoSoles"]);
                dataModel.MontoDolares = Convert.ToDecimal(nameValueCollection["MontoDolares"]);
                dataModel.TipoCambio = Convert.ToDecimal(nameValueCollection["TipoCambio"]);
                // "A" is the open state, the counterpart of the "C" set by
                // CierreCajaController.CerrarCaja.
                dataModel.EstadoCaja = "A";
                dataModel.Estado = EstadoConstante.ACTIVO;
                // Only "1" creates, and that call is awaited. Any other EditAction value goes to
                // the synchronous Update.
                if (collection.EditAction == "1")
                {
                    await cajaChicaService.CrearCajaChica(dataModel);
                }
                else
                {
                    cajaChicaService.Update(dataModel);
                }
                jsonResult.message = "Caja chica aperturad satisfactoriamente.";
            }
            catch (Exception exception)
            {
                // Errors are not rethrown: the client always gets a JSON reply, with success false
                // and the exception text.
                jsonResult.success = false;
                jsonResult.message = exception.Message;
            }
            return Json(jsonResult);
        }

    }
}
