/*
 * Serves the screens of the PD area that list, create and edit "venta de saldo" records and their
 * item lines, plus the lookup calls those screens make. The GET form action first fills the
 * ViewBag drop-down lists, then builds a view model: defaults for a new record, or the saved
 * record plus its client and addresses for an edit. The client later posts a JsonHeader whose
 * Header JSON becomes the main DTO and whose Row JSON becomes the item list. EditAction "1" or "2"
 * then picks create or update. The remaining actions wrap service query results as JSON for grids
 * and pickers, and no state is shared between requests beyond the injected services.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Infra.Ioc;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace belriVex.Web.Areas.PD.Controllers
{

    /// <summary>
    /// Every action builds its own parameter dictionary, so requests share only the service
    /// references held in the fields below.
    /// </summary>
    public class VentaSaldoController : AppController
    {
        private IVentaSaldoService ventaSaldoService;
        private IVentaSaldoItemService ventaSaldoItemService;
        private IMonedaService monedaService;
        private IFormaPagoService formaPagoService;
        /// <summary>
        /// Despite its field name this is the client service. GetCliente narrows it to clients by
        /// sending tipoProveedor "C".
        /// </summary>
        private IClienteService proveedorService;
        private IDocumentoComercialService documentoComercialService;
        private belriVex.Services.IDireccionService direccionService;
        private ISerieService serieService;

        /// <summary>
        /// usuarioService goes only to the base class; every other service is kept in a field for
        /// the actions.
        /// </summary>
        public VentaSaldoController(IVentaSaldoService ventaSaldoService, IVentaSaldoItemService ventaSaldoItemService, IMonedaService monedaService, ISerieService serieService, belriVex.Services.IDireccionService direccionService,
IDocumentoComercialService documentoComercialService, IClienteService proveedorService, IFormaPagoService formaPagoService,
            IUsuarioService usuarioService)
            : base(usuarioService)
        {
            this.ventaSaldoService = ventaSaldoService;
            this.ventaSaldoItemService = ventaSaldoItemService;
            this.monedaService = monedaService;
            this.formaPagoService = formaPagoService;
            this.proveedorService = proveedorService;
            this.documentoComercialService = documentoComercialService;
            this.direccionService = direccionService;
            this.serieService = serieService;
        }


        public ActionResult Bandeja()
        {
            return PartialView();
        }

         
        /// <summary>
        /// Only non-empty filters are added, so a blank textbox leaves its key out of the
        /// dictionary instead of sending an empty string to ListarVentaSaldo.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string fechaVecimien,  string fechaInicio, string  fechaFinal  , string razonSocial)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {

                if (!string.IsNullOrEmpty(codigo)) { param.Add("codigo", codigo); }

                if (!string.IsNullOrEmpty(fechaVecimien)) { param.Add("fechaVecimien", fechaVecimien); }

                if (!string.IsNullOrEmpty(fechaInicio)) { param.Add("fechaInicio", fechaInicio); }

                if (!string.IsNullOrEmpty(fechaFinal)) { param.Add("fechaFinal", fechaFinal); }

                

                if (!string.IsNullOrEmpty(razonSocial)) { param.Add("razonSocial", razonSocial); }

                // dt is enumerated twice, once by Count() for the total and once when the
                // projected rows are serialized.
                IEnumerable<VentaSaldoDTO> dt = ventaSaldoService.ListarVentaSaldo(param);

                int indice = 1;

                // page and records are fixed at 1 and total carries the row count. id comes from
                // indice, which the lazy Select bumps as each row is produced, so three rows get
                // ids 1, 2 and 3.
                var data = new
                {
                    page = 1,
                    records = 1,
                    total = dt.Count(),
                    rows = dt.AsEnumerable()
                      .Select(f => new
                      {
                          id = indice++, 
                          cell = new {
                              f.VentaSaldoId,
                              f.Codigo,
                              f.DocumentoComercialDTO.Nombre ,
                              FechaEmision = f.FechaEmision.ToString("dd/MM/yyyy"),
                              FechaVecimiento = f.FechaVecimiento.ToString("dd/MM/yyyy"), 
                              f.ProveedorDTO?.NumeroDocumento, 
                              f.ProveedorDTO?.RazonSocial,
                              f.SubTotal,
                              f.Descuento,
                              f.TotalPedido
                          } }
                      )
                };
                return Json(data);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public ActionResult ListarItem(string ventaSaldoId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {

                // With an empty id the key is left out entirely, and ListarSaldoItem gets an empty
                // dictionary.
                if (!string.IsNullOrEmpty(ventaSaldoId)) { param.Add("ventaSaldoId", ventaSaldoId); }

                IEnumerable<VentaSaldoItemDTO> dt = ventaSaldoItemService.ListarSaldoItem(param);

                int indice = 1;

                // The grid envelope has the same shape as ListarBandeja's, with a 1-based id per
                // item row.
                var data = new
                {
                    page = 1,
                    records = 1,
                    total = dt.Count(),
                    rows = dt.AsEnumerable()
                      .Select(f => new
                      {
                          id = indice++,
                          cell = new
                              {
                                  f.Codigo,
                                  f.Descripcion ,
                                  f.UnidadMedidaId ,
                                  f.UnidadMedidaDTO.Abreaviatura , 
                                  f.Cantidad , 
                                  f.ValorDescuento,
                                  f.PesoNeto, 
                                  f.PesoBruto , 
                                  f.ValorUnitario , 
                                  f.ImporteDescuento , 
                                  f.ImporteTotal 
                                 } 
                      }
                      )
                };
                return Json(data);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpGet]
        public ActionResult Create(string editAction, string ventaSaldoId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            VentaSaldoDTO dto = new VentaSaldoDTO();

            try
            {
                // Drop lists are filled before the switch so both the new and the edit form get
                // them. If editAction is neither value, the view still receives them with an empty
                // DTO and IsNew true.
                ListarDropList();
                ViewBag.IsNew = true;
                switch (editAction)
                {
                    case "1": //New
                        ViewBag.Title = "Nueva Venta de Saldo";
                         // A new record starts with the payment form coded "008", the commercial
                         // document coded "01", the currency GetMoneda returns for an empty
                         // filter, today's dates and the national tax rate.
                         dto.FormaPagoId = formaPagoService.GetFormaPago("008").FormaPagoId;  
                        dto.DocumentoComercialId = documentoComercialService.GetDocumentoComercial("01").DocumentoComercialId; 
                        dto.MonedaId = monedaService.GetMoneda(param).MonedaId;
                        dto.FechaEmision = DateTime.Now;
                        dto.FechaVecimiento = DateTime.Now;
                        dto.ValorImpuesto = ImpuestoNacional(); 
                        break;
                    case "2": //Edit 
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Venta de Saldo"; 
                        // In edit mode param gets ventaSaldoId here, and the same dictionary is
                        // reused further down for the address query.
                        param.Add("ventaSaldoId", ventaSaldoId);
                        dto = ventaSaldoService.GetVentaSaldoDTO(param);
                        dto.NumeroRuc = dto.ProveedorDTO.NumeroDocumento; 
                        //cargamos de primero 
                        ViewBag.ListarCliente = new List<SelectListItem>
                        {
                           new SelectListItem()
                           {
                               Value = dto.ClienteId.ToString(), 
                               Text = dto.ProveedorDTO.RazonSocial
                           }
                        };
                        dto.Direccion = dto.ProveedorDTO.NombreVia;  

                        // Added on top of ventaSaldoId, so ListarDireccion receives both keys, not
                        // ClienteId alone.
                        param.Add("ClienteId", dto.ClienteId);

                        var lstDireccio = direccionService.ListarDireccion(param);

                        ViewBag.ListaDirecion = lstDireccio.Select(x => new SelectListItem()
                        {
                            Value = x.DireccionId.ToString(),
                            Text = x.NombreDireccion
                        });

                        // The tax rate is reset to the current national value even when editing,
                        // not kept from the loaded record.
                        dto.ValorImpuesto = ImpuestoNacional();
                        break;
                } 
            }
            catch (Exception e)
            {
                throw e;
            }

            return PartialView(dto);
        }

        /// <summary>
        /// The three catalog lists share one empty filter, and each SearchFor result is cast to the
        /// DTO type its selectors read.
        /// </summary>
        private void ListarDropList()
        { 
            Dictionary<string, object> param = new Dictionary<string, object>();
 
            var lstFormaPago = formaPagoService.SearchFor(param, string.Empty).Cast<FormaPagoDTO>().ToList();
            ViewBag.FormaPago = lstFormaPago.ToSelectListItem((x) => { return x.FormaPagoId.ToString(); }, (x) => { return x.Nombre; }
            , SelectListFirstElementType.Texto, string.Empty
            );

            var lstDocComercial = documentoComercialService.SearchFor(param, string.Empty).Cast<DocumentoComercialDTO>().ToList();
            ViewBag.DocComerciaList = lstDocComercial.ToSelectListItem((x) => { return x.DocumentoComercialId.ToString(); }, (x) => { return x.Nombre; }
            , SelectListFirstElementType.Texto, string.Empty
            ); 

            var lstMoneda = monedaService.SearchFor(param, string.Empty).Cast<MonedaDTO>().ToList();
            ViewBag.MonedaList = lstMoneda.ToSelectListItem((x) => { return x.MonedaId.ToString(); }, (x) => { return x.Nombre; }
            , SelectListFirstElementType.Texto, string.Empty
            );

            // A new dictionary keeps the series filter apart from the empty catalog filter. Series
            // are narrowed to the user's warehouse and code "01".
            param = new Dictionary<string, object>();
            param.Add("almacenId", GetAlmacenId());
            param.Add("codigo", "01");
            var lstSerie = serieService.ListarSerie(param);
            // Unlike the other lists, the series list uses the First option for its leading
            // element and passes an extra true argument.
            ViewBag.SerieList = lstSerie.ToSelectListItem((x) => { return x.SerieId.ToString(); }, (x) => { return x.NumeroSerie; }
            , SelectListFirstElementType.First, string.Empty, true);
            
        }
         
        /// <summary>
        /// Request validation is switched off so the posted JSON text, which may hold markup
        /// characters in free-text fields, is not rejected before binding.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(JsonHeader collection)
        {
            JsonResultMessage jrm = new JsonResultMessage();
            VentaSaldoDTO dto = new VentaSaldoDTO();
            try
            {
                // Header and rows are both converted before the switch, so a bad value in either
                // stops the save before any service call.
                dto = CargarVentaSaldoDTO(collection);
                dto.VentaSaldoItemList = ListSaldoItem(collection);

                // An EditAction other than "1" or "2" calls neither service, and jrm goes back
                // without a message set here.
                switch (collection.EditAction)
                {
                    case "1": //New
                        ventaSaldoService.CreateVentaSaldo(dto);
                        jrm.message = "Grabado satisfactoriamente.";
                        break;
                    case "2": //Edit
                        ventaSaldoService.UpdateVentaSaldo(dto);
                        jrm.message = "Actualizado satisfactoriamente.";
                        break;
                }

            }
            catch (Exception e)
            {
                jrm.success = false;
                jrm.message = e.Message;
            }
            return Json(jrm);
        }

        private VentaSaldoDTO CargarVentaSaldoDTO(JsonHeader collection)
        {
            var dto = new VentaSaldoDTO();

            var header = WebHelper.JsonToDictionary(collection.Header);
              
            // VentaSaldoId is read only when editing; for a new record it keeps its default value.
            if (collection.EditAction == "2")
            {
                dto.VentaSaldoId = Convert.ToInt32(header["VentaSaldoId"]);
            }

            // Each key read through the indexer here is expected in the posted header.
            // Convert.ToInt32 and Convert.ToDecimal turn a null value into 0.
            dto.DocumentoComercialId = Convert.ToInt32(header["DocumentoComercialId"]);
            dto.SerieId = Convert.ToInt32(header["SerieId"]);
            dto.MonedaId = Convert.ToInt32(header["MonedaId"]);
            dto.FormaPagoId = Convert.ToInt32(header["FormaPagoId"]);
            dto.FechaEmision = Convert.ToDateTime(header["FechaEmision"]);
            dto.FechaVecimiento = Convert.ToDateTime(header["FechaVecimiento"]);
            dto.ClienteId = Convert.ToInt32(header["ClienteId"]);
            dto.Direccion = Convert.ToString(header["Direccion"]);
            dto.Descripcion = Convert.ToString(header["Descripcion"]);
            dto.Observacion = Convert.ToString(header["Observacion"]);

            // DireccionId is optional: without the key the DTO keeps its default.
            if (header.ContainsKey("DireccionId")) { dto.DireccionId = Convert.ToInt32(header["DireccionId"]); }

            // Period, personnel and warehouse come from the current user's context, not from the
            // posted header, so the client cannot set them.
            dto.PeriodoEmpresaId = GetPeriodoEmpresaId();
            dto.PersonalId = GetPersonalId();
            dto.AlmacenId = GetAlmacenId();
 
            // The totals are stored as posted and are not recalculated from the item rows here.
            dto.SubTotal = Convert.ToDecimal(header["SubTotal"]);
            dto.Descuento = Convert.ToDecimal(header["Descuento"]);
            dto.TotalPedido = Convert.ToDecimal(header["TotalPedido"]);

            // Audit data is applied only after every field is set, right before the DTO is
            // returned.
            AuditDTO(dto);

            return dto;
        }

        private List<VentaSaldoItemDTO> ListSaldoItem(JsonHeader collection)
        {
            var List = new List<VentaSaldoItemDTO>();

            // Each element of the Row JSON array becomes one item, so an empty array gives an
            // empty list and a create or update with no lines.
            var items = WebHelper.JsonToArrayDictionary(collection.Row);
            foreach (var item in items)
            {
                // Both ids come from the row itself, which lets the update path match existing
                // lines.
                var row = new VentaSaldoItemDTO()
                {
                    VentaSaldoItemId = Convert.ToInt32(item["VentaSaldoItemId"]),
                    VentaSaldoId = Convert.ToInt32(item["VentaSaldoId"]),
                    Codigo = Convert.ToString(item["Codigo"]),
                    Descripcion = Convert.ToString(item["Descripcion"]),
                    UnidadMedidaId = Convert.ToInt32(item["UnidadMedidaId"]),
                    Cantidad = Convert.ToDecimal(item["Cantidad"]),
                    ValorUnitario = Convert.ToDecimal(item["ValorUnitario"]),
                    PorcentDescuento = Convert.ToDecimal(item["PorcentDescuento"]),
                    ValorDescuento = Convert.ToDecimal(item["ValorDescuento"]),
                    ImporteDescuento = Convert.ToDecimal(item["ImporteDescuento"]),
                    ImporteTotal = Convert.ToDecimal(item["ImporteTotal"]),
                };

                // Each item gets the same audit step as the header DTO.
                AuditDTO(row);

                List.Add(row);
            }

            return List;
        }

        /// <summary>
        /// HttpPost still limits this action to POST; AllowGet below only lets the result be
        /// serialized for GET as well.
        /// </summary>
        [HttpPost]
           public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("query", query);
                param.Add("tipoProveedor", "C");

                // The query text and the "C" type filter both go to ListarProveedor in one
                // dictionary.
                var array = await proveedorService.ListarProveedor(  param);

                var data = from x in array
                           select new
                           {
                               // Text joins the document number and the business name with one
                               // space, for example "<NumeroDocumento> <RazonSocial>".
                               Id = x.ClienteId,
                               Text = x.NumeroDocumento + " " + x.RazonSocial
                           };

                result.data = data;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                // The lookup by numeric id also returns a sequence, of which only the first match
                // is used.
                var array = await proveedorService.ListarProveedor(id);

                var data = from x in array
                           select new
                           {
                               x.ClienteId,
                               x.NumeroDocumento,
                               x.RazonSocial, 
                               x.NombreVia
                           };

                // When nothing matches, FirstOrDefault leaves data null and the call still returns
                // normally.
                result.data = data.FirstOrDefault();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                // Same shape as BuscarPorId, keyed by the RUC text, and it returns the address
                // field NombreVia so the form can fill Direccion.
                var array = await proveedorService.BuscarPorRuc(numeroRuc);

                var data = from x in array
                           select new
                           {
                               x.ClienteId,
                               x.NumeroDocumento,
                               x.RazonSocial,
                               x.NombreVia
                           };

                // Only the first client with that RUC is returned, or null when none matches.
                result.data = data.FirstOrDefault();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public ActionResult GetDirecciones(string  ClienteId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                // ClienteId is passed even when empty, unlike the bandeja filters, which drop
                // empty values.
                param.Add("ClienteId", ClienteId); 

                // This is the same query Create uses to fill ListaDirecion when editing, but here
                // Referencia is returned too.
                var lstDireccio =  direccionService.ListarDireccion(param);

                var data = from x in lstDireccio
                           select new
                           {
                               x.DireccionId,
                               x.NombreDireccion,
                               x.Referencia 
                           };

                result.data = data;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [HttpPost]
        public ActionResult ListarSerie(string documentoId )
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                // Series are looked up by commercial document through ListarSerieVenta, not by
                // warehouse and code as in ListarDropList. The form can use this to refresh series
                // when the document type changes.
                param.Add("documentoId", documentoId); 

                var lstSerie =  serieService.ListarSerieVenta(param);

                var data = from x in lstSerie
                           select new
                           {
                               x.SerieId,
                               x.NumeroSerie
                           };

                result.data = data;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
