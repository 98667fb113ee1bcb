/*
 * Manages the top-product list of the EC area, where each entry pairs an Almacen with a
 * BienServicio. GetBienServicio backs a search that returns id and description pairs.
 * ListarBandeja sends the whole list as one grid page, the GET Create fills the Almacen drop-down,
 * and the POST Create inserts a new pairing from the posted header JSON. GenerarBaja marks an
 * entry INACTIVO and hands it to the service's delete call, and it reports failure in its JSON
 * reply instead of throwing.
 */
using belriVex.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Transport;
using System.Threading.Tasks;
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Service;
using belriVex.Common;

namespace belriVex.Web.Areas.EC.Controllers
{
    public class TopsController : Controller
    {
        private readonly ITopProductoService _topProductoService;
        private readonly IBienServicioService _bienServicioService;
        private readonly IAlmacenService _almacenService;

        public TopsController(ITopProductoService topProductoService, IBienServicioService bienServicioService, 
            IAlmacenService almacenService)
        {
            _bienServicioService = bienServicioService;
            _topProductoService = topProductoService;
            _almacenService = almacenService;
        }


        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public async Task<ActionResult> GetBienServicio(string query)
        {
            JsonResultMessage res = new JsonResultMessage();
            try
            {
                // The search text goes straight to the service. The matches are reshaped into
                // bienServicioId and bienServicioName pairs and returned in the data field of a
                // JsonResultMessage.
                IEnumerable<BienServicioDTO> data = await _bienServicioService.ListarBienServicio(query);

                var listaBienServicio = from x in data
                                        select new
                                        {
                                            bienServicioId = x.BienServicioId,
                                            bienServicioName = x.Descripcion
                                        };
                res.data = listaBienServicio;
                return Json(res, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Listars the bandeja.
        /// </summary>
        /// <returns>Json result.</returns>
        [HttpPost]
        public ActionResult ListarBandeja()
        {
            Dictionary<string, object> filters = new Dictionary<string, object>();
            try
            {
                IEnumerable<TopProductoDto> lstTopProducto = _topProductoService.ListarTopProducto(filters);
                // Row ids count up from 1 as rows are projected during serialization. Every entry
                // must carry a non-null AlmacenDto and BienServicioDto, because their members are
                // read without checks.
                int index = 1;
                var jsonBandeja = new
                {
                    rows = (from x in lstTopProducto.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    TopProductoId = x.TopProductoId,
                                    AlmacenId = x.AlmacenId,
                                    Almacen = x.AlmacenDto.Nombre,
                                    BienServicioId = x.BienServicioId,
                                    BienServicioCodigo = x.BienServicioDto.Codigo,
                                    BienServicioCodigoComercial = x.BienServicioDto.CodigoComercial,
                                    BienServicioNombre = x.BienServicioDto.Descripcion,
                                    Estado = x.Estado == "A" ? "ACTIVO" : "INACTIVO"
                                }
                            }),
                    page = 1,
                    records = lstTopProducto.Count(),
                    total = 1
                };

                return Json(jsonBandeja);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ActionResult Create()
        {
            TopProductoDto topProductoDto = new TopProductoDto();

            Dictionary<string, object> filters = new Dictionary<string, object>();
            // The empty filter dictionary lists every Almacen. Options take their value from
            // AlmacenId and their text from Nombre, and SelectListFirstElementType.Select with
            // string.Empty is passed for the first entry.
            ViewBag.AlmacenList = _almacenService.ListarAlmacen(filters)
                        .ToSelectListItem(x => x.AlmacenId.ToString(),
                            x => x.Nombre.ToString(),
                            SelectListFirstElementType.Select, string.Empty);


            return PartialView(topProductoDto);
        }

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            JsonResultMessage message = new JsonResultMessage();
            try
            {
                TopProductoDto TopProductoDto = new TopProductoDto();
                // This action reads collection.Header, not collection.Form as the Grupo save does,
                // and it never sets Estado.
                Dictionary<string, string> formDictionary = WebHelper.JsonToDictionary(collection.Header);
                // A missing key throws KeyNotFoundException, and non-numeric text makes
                // Convert.ToInt32 throw FormatException.
                TopProductoDto.AlmacenId = Convert.ToInt32(formDictionary["AlmacenId"]);
                TopProductoDto.BienServicioId = Convert.ToInt32(formDictionary["BienServicioId"]);


                _topProductoService.InsertTopProducto(TopProductoDto);
                message.message = "Producto grabado correctamente.";
                return Json(message);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Generars the baja.
        /// </summary>
        /// <param name="topProductoId">The id.</param>
        /// <returns>Json result message.</returns>
        [HttpPost]
        public ActionResult GenerarBaja(string topProductoId)
        {
            JsonResultMessage res = new JsonResultMessage();
            try
            {
                // If GetById returns null for the id, setting Estado throws, and the catch reports
                // the NullReferenceException message.
                TopProductoDto TopProductoDto = _topProductoService.GetById(Convert.ToInt32(topProductoId));
                TopProductoDto.Estado = EstadoConstante.INACTIVO;
                // Estado is set before this call, so the DTO handed to DeleteTopProducto already
                // reads INACTIVO.
                _topProductoService.DeleteTopProducto(TopProductoDto);
                res.message = "Producto eliminado";
            }
            catch (Exception ex)
            {
                // Errors become a failed JsonResultMessage that carries the exception text, so the
                // client always gets a JSON reply from this action.
                res.success = false;
                res.message = ex.Message;
            }
            return Json(res);
        }
    }
}
