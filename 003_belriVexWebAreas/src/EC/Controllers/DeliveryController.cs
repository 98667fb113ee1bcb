/*
 * An MVC controller for delivery options (company, name, day range, shipping cost) and their
 * per-district costs. GET actions return partial views, filling ViewBag with dropdown lists. POST
 * actions return JSON grid data, cascading location lists, or a save result. Saves parse the
 * posted JSON header into a dictionary, build a DTO, and create when EditAction is "1", otherwise
 * update. Ubigeo dropdowns start with full unfiltered lists from ListarUbigeo, and the client
 * narrows them through GetDepartamento, GetProvincia and GetDistrito.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.EC.Controllers
{
    public class DeliveryController : Controller
    {

        /// <summary>
        /// One static logger is shared by every controller instance; only the three cascade
        /// endpoints write to it, when they catch an exception.
        /// </summary>
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        
        private readonly IDeliveryService _deliveryService;
        private readonly IEmpresaService _empresaService;
        private readonly IDeliveryDetalleService _deliveryDetalleService;
        private readonly IPaisService _paisService;
        private readonly IDepartamentoService _departamentoService;
        private readonly IProvinciaService _provinciaService;
        private readonly IDistritoService _distritoService;


        /// <summary>
        /// Each service is stored as given with no null check, so a missing registration only fails
        /// when an action first calls that service.
        /// </summary>
        public DeliveryController(IDeliveryService deliveryService,IEmpresaService empresaService, IDeliveryDetalleService deliveryDetalleService,IPaisService paisService,
                                IDepartamentoService departamentoService,IProvinciaService provinciaService,IDistritoService distritoService)
        {
            this._deliveryService = deliveryService;
            this._empresaService = empresaService;
            this._deliveryDetalleService = deliveryDetalleService;
            this._paisService = paisService;
            this._departamentoService = departamentoService;
            this._provinciaService = provinciaService;
            this._distritoService = distritoService;
        }

        
        /// <summary>
        /// Returns the list screen with no model; its grid rows come separately from ListarBandeja.
        /// </summary>
        public ActionResult Bandeja()
        {
            return PartialView();
        }
        [HttpPost]
        public ActionResult ListarBandeja()
        {
            // An empty dictionary passes no filter, so the service lists every delivery it returns
            // for no criteria.
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            try
            {
                
                var deliveries = _deliveryService.ListarDelivery(dic);
                // The row Id is the 1-based position in the result, not DeliveryId; ToArray runs
                // the projection once, so three deliveries get Ids 1, 2, 3 in enumeration order.
                var index = 1;
                // page and total are fixed at 1, so the client gets every record on a single page
                // and records equals the row count.
                var obj = new
                {
                    page = 1,
                    total = 1,
                    records = deliveries.Count(),
                    rows = (from c in deliveries.AsEnumerable()
                            select new
                            {
                                Id = index++,
                                cell = new object[]{
                        c.DeliveryId,
                        c.Nombre,
                        c.DiaInicio,
                        c.DiaFinal,
                        c.CostoEnvio
                    }
                            }).ToArray()
                };

                return Json(obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        [HttpPost]
        public ActionResult ListarDelivery()
        {
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            try
            {

                // Each detail's cell walks DeliveryDTO and DistritoDTO → ProvinciaDTO →
                // DepartamentoDTO, so a detail with any of those navigation objects null throws
                // and reaches the catch.
                var detalles = _deliveryDetalleService.GetAllDelivery(dic);
                var index = 1;
                var obj = new
                {
                    page = 1,
                    total = 1,
                    records = detalles.Count(),
                    rows = (from c in detalles.AsEnumerable()
                            select new
                            {
                                // The cell order (detail id, delivery id, delivery name,
                                // department, province, district, cost) is positional and must
                                // match the client grid's columns.
                                Id = index++,
                                cell = new object[]{
                        c.DeliveryDetalleId,c.DeliveryId,c.DeliveryDTO.Nombre,c.DistritoDTO.ProvinciaDTO.DepartamentoDTO.Nombre,c.DistritoDTO.ProvinciaDTO.Nombre,
                        c.DistritoDTO.Nombre,c.CostoEnvio
                    }
                            }).ToArray()
                };

                return Json(obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// editAction "1" gives an empty DTO titled as new, and "2" loads the delivery by id. Any
        /// other value leaves the empty DTO with no title. A null deliveryId converts to 0, and
        /// non-numeric text throws FormatException.
        /// </summary>
        public ActionResult Create(string editAction,string deliveryId)
        {
            DeliveryDTO entidad = new DeliveryDTO();

            //listado de empresas a pintar
            IEnumerable<EmpresaDTO> data = _empresaService.ListarEmpresa(new Dictionary<string, Object>());
            // The company dropdown is built on every call, whatever the mode, so the form can
            // always show it.
            ViewBag.EmpresaList = data.ToSelectListItem(x => x.EmpresaId.ToString(), x => x.RazonSocial, SelectListFirstElementType.Seleccione,string.Empty);   

            switch(editAction)
            {
                case "1":
                    ViewBag.Title = "Nueva delivery";
                    break;
                case "2":
                    ViewBag.Title = "Editar delivery";
                    entidad = _deliveryService.GetById(Convert.ToInt32( deliveryId));
                    break;
            }
            return PartialView(entidad);
        }



        /// <summary>
        /// Only editAction "2" loads an entity. It fetches all details and takes the first with the
        /// id, so an unknown id throws InvalidOperationException from First.
        /// </summary>
        public ActionResult Details(string editAction, string detailsId)
        {
            DeliveryDetalleDto entidad = new DeliveryDetalleDto();
            if (editAction == "2")
            {
                int deliveryDetalleId = Convert.ToInt32(detailsId);
                entidad = _deliveryDetalleService.GetAllDelivery(new Dictionary<string, object>()).First(x => x.DeliveryDetalleId == deliveryDetalleId);
            }
          
            // The location and delivery dropdowns are filled for both new and edit modes.
            ListarUbigeo();

            return PartialView(entidad);
        }

        /// <summary>
        /// Every list is loaded with the same empty dictionary, so each holds all rows. The cascade
        /// endpoints below supply the filtered lists once the user picks a parent.
        /// </summary>
        private void ListarUbigeo()
        {
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            var deliveries = _deliveryService.ListarDelivery(dic);
            ViewBag.LstDeliveryList = deliveries.ToSelectListItem(x => x.DeliveryId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);



            List<PaisDTO> paisDTO = _paisService.SearchFor(dic);
            ViewBag.PaisList = paisDTO.ToSelectListItem(x => x.PaisId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

            List<DepartamentoDTO> depaDTO = _departamentoService.SearchFor(dic);
            ViewBag.DepartamentoList = depaDTO.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

            List<ProvinciaDTO> provDTO = _provinciaService.SearchFor(dic);
            ViewBag.ProvinciaList = provDTO.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);

            List<DistritoDTO> distDTO = _distritoService.SearchFor(dic);
            ViewBag.DistritoList = distDTO.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
        }


        /*PERMITIR APLICAR FILTROS EN CASCADA PARA UBIGEO*/
        [HttpPost]
        public JsonResult GetDepartamento(int paisId)
        {
            // On failure this endpoint logs, sets success to false and returns the message as
            // JSON. GetProvincia and GetDistrito instead log and rethrow.
            JsonResultMessage json = new JsonResultMessage();
            try {
                // The dictionary key is the filter name the department service receives; here it
                // carries the chosen country id.
                Dictionary<string, Object> dic = new Dictionary<string, Object>() { { "paisId", paisId } };
                List<DepartamentoDTO> data = _departamentoService.SearchFor(dic);
                json.data = data.ToSelectListItem(x => x.DepartamentoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                json.message = ex.Message;
                json.success = false;
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetProvincia(int departamentoId)
        {
            // Errors are logged and rethrown, so the client gets an error response rather than a
            // JsonResultMessage.
            JsonResultMessage json = new JsonResultMessage();
            try
            {
                // Filters provinces by the chosen department id under the "departamentoId" key.
                Dictionary<string, Object> dic = new Dictionary<string, Object>() { { "departamentoId", departamentoId } };
                List<ProvinciaDTO> data = _provinciaService.SearchFor(dic);
                json.data = data.ToSelectListItem(x => x.ProvinciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            
            return Json(json, JsonRequestBehavior.AllowGet);
        }


        [HttpPost]
        public JsonResult GetDistrito(int provinciaId)
        {
            JsonResultMessage json = new JsonResultMessage();
            try {
                // Filters districts by the chosen province id under the "provinciaId" key.
                Dictionary<string, Object> dic = new Dictionary<string, Object>() { { "provinciaId", provinciaId } };
                List<DistritoDTO> data = _distritoService.SearchFor(dic);
                json.data = data.ToSelectListItem(x => x.DistritoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, string.Empty);
                
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }


        [HttpPost]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // The Header property holds a JSON string turned into a dictionary. A missing key
                // or a bad number below throws, and the catch returns it as success false with the
                // exception message.
                var toDictionary = WebHelper.JsonToDictionary(collection.Header);
                
                DeliveryDTO entidad = new DeliveryDTO();
                entidad.DeliveryId = Convert.ToInt32(toDictionary["DeliveryId"]);
                entidad.EmpresaId = Convert.ToInt32(toDictionary["EmpresaId"]);
                entidad.Nombre = toDictionary["Nombre"].ToString();
                entidad.DiaInicio = Convert.ToInt32(toDictionary["DiaInicio"]);
                entidad.DiaFinal = Convert.ToInt32(toDictionary["DiaFinal"]);
                entidad.CostoEnvio = Convert.ToDecimal(toDictionary["CostoEnvio"]);
                // Principal is stored as "1" or "0", and an absent key always gives "0".
                if (toDictionary.ContainsKey("Principal") && toDictionary["Principal"] != "0"){
                    entidad.Principal = "1";
                }else{
                    entidad.Principal = "0";
                }
                // Both dates take server local time on create and update alike, and Estado is
                // always reset to "A".
                entidad.FechaEnvio = DateTime.Now;
                #region Campos Auditoria
                entidad.Estado = "A";
                entidad.FechaCreacion = System.DateTime.Now;
                #endregion
                
                // Only "1" creates; any other EditAction updates the delivery whose DeliveryId
                // came in the header.
                if (collection.EditAction == "1")// new
                {
                    await _deliveryService.CreateDelivery(entidad);
                }
                else
                {
                    await _deliveryService.UpdateDelivery(entidad);
                }
                // Reached only when the awaited service call completes; an exception from it is
                // caught below, so the success message is not sent.
                jsonResultMessage.message = "grabado correctamente";
            }
            catch (Exception ex)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }
            return Json(jsonResultMessage);
        }


        [HttpPost]
        public ActionResult CreateDetails(JsonHeader collection)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();
            try
            {
                // Works like the delivery save, but runs synchronously and reads only DeliveryId,
                // DistritoId and CostoEnvio for a create.
                var toDictionary = WebHelper.JsonToDictionary(collection.Header);

                DeliveryDetalleDto entidad = new DeliveryDetalleDto();
                
                entidad.DeliveryId = Convert.ToInt32(toDictionary["DeliveryId"]);
                entidad.DistritoId =  Convert.ToInt32(toDictionary["DistritoId"]);
                entidad.CostoEnvio = Convert.ToDecimal(toDictionary["CostoEnvio"]);
               
                entidad.Estado = "A";
                entidad.FechaCreacion = System.DateTime.Now;
                
                if (collection.EditAction == "1")// new
                {
                    _deliveryDetalleService.CreateDetails(entidad);
                }
                else
                {
                    // DeliveryDetalleId is read only in the update branch, so a create request
                    // need not send it, but an update without it throws KeyNotFoundException.
                    entidad.DeliveryDetalleId = Convert.ToInt32(toDictionary["DeliveryDetalleId"]);
                    _deliveryDetalleService.UpdateDetails(entidad);
                }
                jsonResultMessage.message = "grabado correctamente";
            }
            catch (Exception ex)
            {
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }
            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Returns the default view without loading the given id.
        /// </summary>
        public ActionResult Edit(int id)
        {
            return View();
        }

        /// <summary>
        /// The posted form values are not read; the action redirects to Bandeja.
        /// </summary>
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

        /// <summary>
        /// Returns the default view without loading the given id.
        /// </summary>
        public ActionResult Delete(int id)
        { 
            return View();
        }

        /// <summary>
        /// The posted values are not read and nothing is deleted here; the action redirects to
        /// Bandeja.
        /// </summary>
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
