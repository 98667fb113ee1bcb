/*
 * Serves the screens for warehouse goods and services: a tray with filter lists and a product
 * grid, a create and edit form, and side grids for prices, a characteristic tree, rating levels,
 * reviews, details and images. Read actions put string keys into a dictionary, pass it to the
 * injected services, and reshape the results into grid JSON with total, page, records and rows.
 * Write actions first parse the posted JsonHeader (its Header and Form JSON strings) into DTOs and
 * only then call a service. Images are uploaded to and downloaded from awsAzureService under
 * RutasDocumento.ARCHIVOS and GetNroDocumento, and a bundled picture is served when a download
 * fails. Most actions log and rethrow their errors; a few return success false with the exception
 * message instead.
 */
#region NameSpace
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using belriVex.Service;
using belriVex.Transport;
using System.IO;
using belriVex.Helpers;
using alteVia.Service.Contratos;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using belriVex.Common;
using System.Data;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using belriVex.Infra.Factory;
using System.Threading.Tasks;
using System.Web.Configuration;
using belriVex.Web.Models;
#endregion
namespace belriVex.Web.Areas.LG.Controllers
{
    /// <summary>
    /// GetEmpresaId, GetAlmacenId, UsuarioAlmacenId, GetNroDocumento, SysMaster, AuditDTO,
    /// ImpuestoNacional, ReadExcelEPPlus and CatchClausule are called without qualification and are
    /// not declared here, so they are members inherited from AppController.
    /// </summary>
    public class BienAlmacenController : AppController
    {
        #region Global
        /// <summary>
        /// One static logger is shared by all requests. Every catch that logs writes here, and
        /// FileUpload, ListImagen and RouteImagen also write Trace entries around their main steps.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Read once, from the FileUpload app setting, when the type is first used; if the setting
        /// is absent the field is null.
        /// </summary>
        private static string filepathkey = WebConfigurationManager.AppSettings["FileUpload"];

        private readonly IBienAlmacenService bienAlmacenService;

        private readonly IBienServicioService bienServicioService;

        private readonly IAlmacenService almacenService;

        /// <summary>
        /// Declared as IClienteService but named for suppliers; GetProveedor and ListarDropList use
        /// it to list suppliers.
        /// </summary>
        private readonly IClienteService proveedorService;

        private readonly ICategoriaService categoriaService;

        private readonly ITipoExistenciaService tipoExistenciaService;

        private readonly IMarcaService marcaService;

        private readonly IMonedaService monedaService;

        private readonly ITipoBienService tipoBienService;

        private readonly ILineaService lineaService;

        private readonly IUnidadMedidaService unidadMedidaService;

        private readonly IBienPrecioService bienPrecioService;

        private readonly IParametroSistemaService parametroSistemaService;

        private readonly IPlanContableService planContableService;

        private readonly ITipoImpuestoService tipoImpuestoService;

        private readonly IBienImagenService bienImagenService;

        /// <summary>
        /// Both values are parsed once during type initialization. Convert.ToDecimal returns 0 when
        /// the setting is absent (null). A value that is present but does not parse as a decimal in
        /// the current culture throws, and that surfaces as a TypeInitializationException the first
        /// time the controller type is used.
        /// </summary>
        private static decimal KeyPorcentajePasarela = Convert.ToDecimal(WebConfigurationManager.AppSettings["KeyPorcentajePasarela"]);
        private static decimal KeyCostoPasarela = Convert.ToDecimal(WebConfigurationManager.AppSettings["KeyCostoPasarela"]);

        private readonly ICaracteristicaService caracteristicaService;

        private readonly IDetalleBienServicioService detalleBienServicioService;

        private readonly INivelCalificaService nivelCalificaService;

        private readonly ICalificacionService calificacionService;

        private readonly IAtributoService atributoService;

        private readonly IResenaBienServicioService resenaBienServicioService;

        private readonly ISubCategoriaService subCategoriaService;

        private readonly IDetalleCategoriaService detalleCategoriaService;

        private readonly IAwsAzureService awsAzureService;

        private readonly IGrupoService grupoService;

        /// <summary>
        /// Every dependency comes in through the constructor. Only usuarioService goes to the
        /// AppController base, and it is not kept as a field here. Whatever builds the controller
        /// must supply all 27 services.
        /// </summary>
        public BienAlmacenController(IBienAlmacenService bienAlmacenService, IClienteService proveedorService, IUsuarioService usuarioService, IAlmacenService almacenService, ICategoriaService categoriaService, ITipoExistenciaService tipoExistenciaService, IMarcaService marcaService, IMonedaService monedaService, ITipoBienService tipoBienService, ILineaService lineaService, IUnidadMedidaService unidadMedidaService, IBienPrecioService bienPrecioService, IBienServicioService bienServicioService, ITipoImpuestoService tipoImpuestoService, IParametroSistemaService parametroSistemaService, IPlanContableService planContableService, IBienImagenService bienImagenService, ICaracteristicaService caracteristicaService, IDetalleBienServicioService detalleBienServicioService, INivelCalificaService nivelCalificaService, ICalificacionService calificacionService, IAtributoService atributoService, IResenaBienServicioService resenaBienServicioService, ISubCategoriaService subCategoriaService, IDetalleCategoriaService detalleCategoriaService, IAwsAzureService awsAzureService, IGrupoService grupoService) : base(usuarioService)
        {
            this.bienAlmacenService = bienAlmacenService;
            this.almacenService = almacenService;
            this.proveedorService = proveedorService;
            this.categoriaService = categoriaService;
            this.tipoExistenciaService = tipoExistenciaService;
            this.marcaService = marcaService;
            this.monedaService = monedaService;
            this.tipoBienService = tipoBienService;
            this.lineaService = lineaService;
            this.unidadMedidaService = unidadMedidaService;
            this.bienPrecioService = bienPrecioService;
            this.bienServicioService = bienServicioService;
            this.parametroSistemaService = parametroSistemaService;
            this.planContableService = planContableService;
            this.tipoImpuestoService = tipoImpuestoService;
            this.bienImagenService = bienImagenService;
            this.caracteristicaService = caracteristicaService;
            this.detalleBienServicioService = detalleBienServicioService;
            this.nivelCalificaService = nivelCalificaService;
            this.calificacionService = calificacionService;
            this.atributoService = atributoService;
            this.resenaBienServicioService = resenaBienServicioService;
            this.subCategoriaService = subCategoriaService;
            this.detalleCategoriaService = detalleCategoriaService;
            this.awsAzureService = awsAzureService;
            this.grupoService = grupoService;
        }
        #endregion

        #region Bandeja

        /// <summary>
        /// The tray's opening action returns a partial view. Its model is an empty BienServicioDTO;
        /// every filter option list reaches the view through ViewBag, filled by LstFiltros before
        /// rendering.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            var vm = new BienServicioDTO();
            LstFiltros();
            return PartialView(vm);
        }

        /// <summary>
        /// Fills the tray's filter lists in ViewBag. The warehouse list uses
        /// SelectListFirstElementType.Name, while the yes/no, brand, category and group lists use
        /// Select, so their leading entries are built differently.
        /// </summary>
        private void LstFiltros()
        {
            var almacenes = almacenService.ListarAlmacen();
            ViewBag.AlmacenList = almacenes.ToSelectListItem(x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);

            #region SysMaster
            // ViewBag.Disabled is false only when system parameter 0006 has a ValorCadena of
            // exactly "S". Equals is case-sensitive, so "s" or any other value disables. If the
            // parameter or its ValorCadena is null, this line throws NullReferenceException.
            var SysMaster = parametroSistemaService.GetParametroSistema("0006");
            if (SysMaster.ValorCadena.Equals("S"))
            {
                ViewBag.Disabled = false;
            }
            else
            {
                ViewBag.Disabled = true;
            }
            #endregion

            // A fixed two-item list with values "1" and "0". It is passed back through
            // ToSelectListItem so it is built the same way as the other filter lists.
            List<SelectListItem> siNo = new List<SelectListItem>
            {
                new SelectListItem
                {
                    Value="1",
                    Text="Sí"
                },
                new SelectListItem
                {
                    Value="0",
                    Text="No"
                }
            };
            ViewBag.ListComercial = siNo.ToSelectListItem(x => x.Value.ToString(), x => x.Text, SelectListFirstElementType.Select, string.Empty);

            // One empty map is reused for the brand, category and group queries, so each returns
            // its unfiltered list. Each list is sorted by Nombre in memory before conversion.
            var map = new Dictionary<string, object>();
            var marcas = marcaService.ListarMarca(map).OrderBy(a => a.Nombre).ToList();
            ViewBag.LstMarca = marcas.ToSelectListItem(x => x.MarcaId.ToString(), x => x.Nombre, SelectListFirstElementType.Select, string.Empty);

            var categoria = categoriaService.ListarCategoria(map).OrderBy(a => a.Nombre).ToList();
            ViewBag.LstCategoria = categoria.ToSelectListItem(x => x.CategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Select, string.Empty);

            var grupo = grupoService.ListarGrupo(map).OrderBy(a => a.Nombre).ToList();
            ViewBag.LstGrupo = grupo.ToSelectListItem(x => x.GrupoId.ToString(), x => x.Nombre, SelectListFirstElementType.Select, string.Empty);
        }
        /// <summary>
        /// Grid data for the tray. A filter goes into the map only when it is non-empty, so a blank
        /// field means no restriction rather than a match on an empty value. almacenId is always
        /// added from UsuarioAlmacenId, so the warehouse scope comes from the user and never from
        /// the posted fields.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ListarBandeja(string codigo,
                                                string codigoComercial,
                                                string descripcion,
                                                string marcaId,
                                                string pasarela,
                                                string categoriaId,
                                                string grupoId)
        {
            var map = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(codigo))
                {
                    map.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    map.Add("codigoComercial", codigoComercial);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    map.Add("descripcion", descripcion);
                }
                if (!string.IsNullOrEmpty(marcaId))
                {
                    map.Add("marcaId", marcaId);
                }
                if (!string.IsNullOrEmpty(pasarela))
                {
                    map.Add("pasarela", pasarela);
                }
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    map.Add("categoriaId", categoriaId);
                }
                if (!string.IsNullOrEmpty(grupoId))
                {
                    map.Add("grupoId", grupoId);
                }
                map.Add("almacenId", UsuarioAlmacenId());

                #region Datos
                // The envelope is fixed at a single page (total 1, page 1) holding every row, and
                // records is the row count. Row ids come from a counter captured by the query, so
                // they run 1, 2, 3 in the order ListarProductos returned the products; the real
                // ids travel inside Row.
                var data = await bienAlmacenService.ListarProductos(map);
                int index = 1;
                var modelStore =
                    new
                    {
                        total = 1,
                        page = 1,
                        records = data.Count(),
                        rows =
                    from f in data.AsEnumerable()
                    select new
                    {
                        id = index++,
                        Row = new
                        {
                            f.BienAlmacenId,
                            f.BienServicioId,
                            f.Codigo,
                            f.CodigoComercial,
                            f.PlanContable,
                            f.Descripcion,
                            f.Marca,
                            f.MargenLista,
                            f.UnidadMedida,
                            f.CostoDolar,
                            f.CostoDolarIgv,
                            f.StockMinimo,
                            f.StockMaximo,
                            f.PrecioCompraSn,
                            f.PrecioCompraInc,
                            f.PrecioVentaSn,
                            f.PrecioVentaInc
                        }
                    }
                    };
                #endregion
                return Json(modelStore);
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the caller receives an error response instead of JSON.
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Price rows of one warehouse item. Both ids go into the map exactly as received, even
        /// when null or empty. Cast requires every element from SearchFor to be a BienPrecioDTO or
        /// it throws InvalidCastException. Nombre reads f.TipoPrecioDTO.Nombre, so each price must
        /// carry its TipoPrecioDTO, or a NullReferenceException is raised when the rows are
        /// enumerated.
        /// </summary>
        [HttpPost]
        public JsonResult ListarPrecio(string bienAlmacenId, string bienServicioId)
        {
            var map = new Dictionary<string, object>();
            try
            {
                map.Add("bienServicioId", bienServicioId);
                map.Add("bienAlmacenId", bienAlmacenId);
                List<BienPrecioDTO> lstPrecio = bienPrecioService.SearchFor(map).Cast<BienPrecioDTO>().ToList();
                int index = 1;
                var model =
                    new
                    {
                        total = 1,
                        page = 1,
                        records = lstPrecio.Count(),
                        rows =
                    from f in lstPrecio.AsEnumerable()
                    select new
                    {
                        id = index++,
                        Row = new
                        {
                            BienPrecioId = f.BienPrecioId,
                            TipoPrecioId = f.TipoPrecioId,
                            BienAlmacenId = f.BienAlmacenId,
                            Nombre = f.TipoPrecioDTO.Nombre,
                            Margen = f.Margen,
                            PrecioSinIgv = f.PrecioSinIgv,
                            PrecioNacional = f.PrecioNacional,
                            PrecioDolares = f.PrecioDolares
                        }
                    }
                    };
                return Json(model);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Tree-grid feed of a product's characteristics. ordenarLista first reorders the flat list
        /// so that each parent is followed directly by its whole subtree. Each node then gets
        /// IsLeaf, which is true when no other node names it as parent, plus parent_id (empty for
        /// roots) and level (0 for roots, otherwise from getLevel).
        /// </summary>
        [HttpPost]
        public ActionResult ListarCaracteristica(string bienServicioId)
        {
            var map = new Dictionary<string, object>();
            try
            {
                map.Add("bienServicioId", bienServicioId);

                var lstCaracteristica = caracteristicaService.ListarCaracteristica(map);
                var caracteristicaDto = ordenarLista(lstCaracteristica.ToList(), null);

                var model =
                    new
                    {
                        total = 1,
                        page = 1,
                        records = caracteristicaDto.Count(),
                        rows =
                    from m in caracteristicaDto.AsEnumerable()
                    select new
                    {
                        // Here the id is the CaracteristicaId as text rather than a running
                        // counter, because the parent_id of each child row has to match it.
                        id = Convert.ToString(m.CaracteristicaId),
                        AtributoId = m.AtributoId,
                        caracteristicaId = m.CaracteristicaId,
                        bienServicioId = m.BienServicioId,
                        IsLeaf = !caracteristicaDto.Exists(e => e.CaracteristicaPadreId == m.CaracteristicaId),
                        Activo = true,
                        parent_id = m.CaracteristicaPadreId == null ? string.Empty : m.CaracteristicaPadreId.ToString(),
                        level = m.CaracteristicaPadreId == null ? 0 : getLevel(caracteristicaDto, m.CaracteristicaPadreId),
                        Nombre = m.Nombre,
                        Descripcion = m.Descripcion,
                        Observacion = m.Observacion
                    }
                    };
                return Json(model, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Depth-first preorder. It takes the items whose CaracteristicaPadreId equals
        /// caractPadreId, keeping their original order, and after each one recursively appends that
        /// item's descendants. A call with null starts at the roots. An item whose parent id
        /// matches no item in the list is never reached and drops out of the result. Each call
        /// scans the whole list.
        /// </summary>
        private List<CaracteristicaDTO> ordenarLista(List<CaracteristicaDTO> list, int? caractPadreId)
        {
            var lst = new List<CaracteristicaDTO>();

            foreach (var item in list.Where(x => x.CaracteristicaPadreId == caractPadreId))
            {
                lst.Add(item);
                var lstCaract = ordenarLista(list, item.CaracteristicaId);
                if (lstCaract.Count > 0)
                {
                    lst.AddRange(lstCaract);
                }
            }

            return lst;
        }

        /// <summary>
        /// Counts the steps from the node with id caracteristicaId up to a root. The root itself
        /// counts 1, and each further ancestor adds 1. The id must be present in the list;
        /// otherwise FirstOrDefault gives null and the next line throws.
        /// </summary>
        private int getLevel(List<CaracteristicaDTO> caracteristicaDTOs, int? caracteristicaId)
        {
            var item = caracteristicaDTOs.Where(x => x.CaracteristicaId == caracteristicaId).FirstOrDefault();
            if (item.CaracteristicaPadreId == null)
            {
                return 1;
            }

            return 1 + getLevel(caracteristicaDTOs, item.CaracteristicaPadreId);
        }

        /// <summary>
        /// Rating-level grid for one product. The first pass labels each level by Orden, from 1 as
        /// MUY_BUENO to 5 as MUY_MALO; any other Orden keeps its current TipoOrden. The same pass
        /// sums every Contador into ctd. The second pass then sets each Porcentaje from that total.
        /// </summary>
        [HttpPost]
        public ActionResult ListarNivelCalifica(int bienServicioId)
        {
            var map = new Dictionary<string, object>();
            try
            {
                var nivelCalificaDTO = nivelCalificaService.NivelCalificaByIdBienServicio(bienServicioId);

                List<NivelCalificaDTO> nivelList = new List<NivelCalificaDTO>();

                int ctd = 0;
                for (int i = 0; i < nivelCalificaDTO.Count(); i++)
                {
                    NivelCalificaDTO nivel = new NivelCalificaDTO();
                    nivel = nivelCalificaDTO.ElementAt(i);
                    ctd = ctd + nivel.Contador;
                    if (nivel.Orden == 1)
                    {
                        nivel.TipoOrden = NivelCalificacion.MUY_BUENO;
                    }
                    else if (nivel.Orden == 2)
                    {
                        nivel.TipoOrden = NivelCalificacion.BUENO;
                    }
                    else if (nivel.Orden == 3)
                    {
                        nivel.TipoOrden = NivelCalificacion.REGULAR;
                    }
                    else if (nivel.Orden == 4)
                    {
                        nivel.TipoOrden = NivelCalificacion.MALO;
                    }
                    else if (nivel.Orden == 5)
                    {
                        nivel.TipoOrden = NivelCalificacion.MUY_MALO;
                    }
                }

                // When no level has any count, every Porcentaje is set to 0, which avoids dividing
                // by zero. Otherwise the arithmetic is integer and truncates: counts of 1, 1 and 1
                // give 100*1/3 = 33 each, so the shares can add up to less than 100.
                if (ctd > 0)
                {
                    for (int i = 0; i < nivelCalificaDTO.Count(); i++)
                    {
                        NivelCalificaDTO nivel = new NivelCalificaDTO();
                        nivel = nivelCalificaDTO.ElementAt(i);
                        nivel.Porcentaje = 100 * nivel.Contador / ctd;
                        nivelList.Add(nivel);
                    }
                }
                else
                {
                    for (int i = 0; i < nivelCalificaDTO.Count(); i++)
                    {
                        NivelCalificaDTO nivel = new NivelCalificaDTO();
                        nivel = nivelCalificaDTO.ElementAt(i);
                        nivel.Porcentaje = 0;
                        nivelList.Add(nivel);
                    }
                }

                int index = 1;
                var model =
                    new
                    {
                        total = 1,
                        page = 1,
                        records = nivelCalificaDTO.Count(),
                        rows =
                    from f in nivelCalificaDTO.AsEnumerable()
                    select new
                    {
                        id = index++,
                        Row = new
                        {
                            NivelClasificaId = f.NivelClasificaId,
                            BienServicioId = f.BienServicioId,
                            CalificacionId = f.CalificacionId,
                            Orden = f.Orden,
                            Contador = f.Contador,
                            Porcentaje = f.Porcentaje,
                            TipoOrden = f.TipoOrden
                        }
                    }
                    };
                return Json(model);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Review rows for one product, in the order the service returns them, each with a running
        /// row id starting at 1.
        /// </summary>
        [HttpPost]
        public ActionResult ListarComentarios(int bienServicioId)
        {
            var map = new Dictionary<string, object>();
            try
            {
                var lstComentario = resenaBienServicioService.ListarResenaBienServicioByBienServicioId(bienServicioId);
                int index = 1;
                var model =
                    new
                    {
                        total = 1,
                        page = 1,
                        records = lstComentario.Count(),
                        rows =
                    from f in lstComentario.AsEnumerable()
                    select new
                    {
                        id = index++,
                        Row = new
                        {
                            ResenaBienServicioId = f.ResenaBienServicioId,
                            BienServicioId = f.BienServicioId,
                            Nombre = f.Nombre,
                            Descripcion = f.Descripcion,
                            Observacion = f.Observacion
                        }
                    }
                    };
                return Json(model);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Detail rows for one product. The id is passed under the bienServicioId key, and rows are
        /// numbered from 1.
        /// </summary>
        [HttpPost]
        public ActionResult ListarDetalles(int bienServicioId)
        {
            try
            {
                Dictionary<string, object> parms = new Dictionary<string, object>();
                parms.Add("bienServicioId", bienServicioId);
                var lstDetalle = detalleBienServicioService.ListarDetalleBienServicio(parms);
                int index = 1;
                var model =
                    new
                    {
                        total = 1,
                        page = 1,
                        records = lstDetalle.Count(),
                        rows =
                    from f in lstDetalle.AsEnumerable()
                    select new
                    {
                        id = index++,
                        Row = new
                        {
                            DetalleBienServicioId = f.DetalleBienServicioId,
                            BienServicioId = f.BienServicioId,
                            Nombre = f.Nombre,
                            Descripcion = f.Descripcion,
                            Observacion = f.Observacion
                        }
                    }
                    };
                return Json(model);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Adds one detail line. The product id comes from the Form JSON, and the name and
        /// description come from the Header JSON. Observacion is always stored as an empty string.
        /// A missing key in either dictionary throws KeyNotFoundException, which is logged and
        /// rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult DetalleBien(JsonHeader collection)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                Dictionary<string, string> FormCollection = WebHelper.JsonToDictionary(collection.Form);
                Dictionary<string, string> Header = WebHelper.JsonToDictionary(collection.Header);
                DetalleBienServicioDTO item = new DetalleBienServicioDTO();
                item.BienServicioId = Convert.ToInt32(FormCollection["BienServicioId"]);
                item.Nombre = Convert.ToString(Header["Nombre"]);
                item.Descripcion = Convert.ToString(Header["Descripcion"]);
                item.Observacion = string.Empty;
                detalleBienServicioService.Insert(item);
                return Json(result);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Images of a product with estado "A" in the current company (empresaId from
        /// GetEmpresaId), shaped as carousel items.
        /// </summary>
        [HttpPost]
        public JsonResult ListImagen(string bienServioId)
        {
            logger.Trace("Inicio:: ListImagen");
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>();
                map.Add("bienServicioId", bienServioId);
                map.Add("estado", "A");
                map.Add("empresaId", GetEmpresaId());
                var bienImagen = bienImagenService.ListarBienImagen(map);
                int index = 1;
                // Member initializers run in order, so Active is evaluated before index is
                // incremented, and only the first image gets "active". Online images keep their
                // stored Url. Every other image points to RouteImagen with its RequestId, built as
                // an absolute URL.
                var model = bienImagen.Select(f => new
                {
                    Active = index == 1 ? "active" : "",
                    index = index++,
                    f.BienImageId,
                    f.BienServicioId,
                    f.NombreReal,
                    f.NombreFisico,
                    Url = f.Online ? f.Url : Url.AbsoluteAction("RouteImagen", "BienAlmacen", new { requestId = f.RequestId })
                });
                logger.Trace("Final:: ListImagen");
                result.data = model;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Streams one stored image by request id. Path.GetFileName keeps only the last path
        /// segment of requestId, so any directory parts in the query string are dropped before the
        /// storage lookup.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> RouteImagen(string requestId)
        {
            logger.Trace("Inicio:: RouteImagen");
            try
            {
                // The download key matches the one FileUpload builds: the same RutaGeneral,
                // NroDocumento and ARCHIVOS route, with the request id as the file name.
                var fileAWS = new AwsFileUpload
                {
                    Filename = Path.GetFileName(requestId),
                    RutaGeneral = true,
                    NroDocumento = GetNroDocumento(),
                    Ruta = RutasDocumento.ARCHIVOS
                };
                var responseAWS = await awsAzureService.FileDownloadAsync(fileAWS);

                // A null File, or any exception thrown above, falls through to the placeholder
                // below, so the client gets image bytes as long as the placeholder file exists.
                if (responseAWS.File != null)
                {
                    Stream fileAwsStreams = new MemoryStream(responseAWS.File);
                    logger.Trace("Final:: RouteImagen");
                    return new FileStreamResult(fileAwsStreams, "application/octet-stream");
                }

                logger.Trace("Final:: RouteImagen");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            logger.Trace("Inicio:: Imagen alternativo");
            byte[] content = null;
            // The fallback reads the bundled 512x512.png into a buffer sized from the stream
            // length and returns it with the same octet-stream type as a stored image.
            using (FileStream streamSource = System.IO.File.Open(Server.MapPath(Url.Content("~/Content/Image/512x512.png")), FileMode.Open))
            {
                content = new byte[streamSource.Length];
                await streamSource.ReadAsync(content, 0, (int)streamSource.Length);
                Stream fileUnidas = new MemoryStream(content);
                logger.Trace("Final:: Imagen alternativo");
                return new FileStreamResult(fileUnidas, "application/octet-stream");
            }
        }

        /// <summary>
        /// Makes one image the principal one through UpdatePicture. Failures are not rethrown: the
        /// JSON carries success false and the exception's message. A non-numeric id fails in
        /// Convert.ToInt32 and takes the same path.
        /// </summary>
        [HttpPost]
        public ActionResult CambiarImagen(string bienImagenId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                BienImagenDTO modelo = new BienImagenDTO
                {
                    BienImageId = Convert.ToInt32(bienImagenId)
                };
                bienImagenService.UpdatePicture(modelo);
                result.message = "Imagen actualizado como principal";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                result.success = false;
                result.message = ex.Message;
            }
            return Json(result);
        }

        /// <summary>
        /// Deletes one image through EliminarImagen. A failure, including a non-numeric id, comes
        /// back as success false with the message.
        /// </summary>
        [HttpPost]
        public ActionResult EliminarImagen(string bienImagenId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                BienImagenDTO modelo = new BienImagenDTO
                {
                    BienImageId = Convert.ToInt32(bienImagenId)
                };
                bienImagenService.EliminarImagen(modelo);
                result.message = "Imagen eliminado";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                result.success = false;
                result.message = ex.Message;
            }
            return Json(result);
        }

        [HttpPost]
        public ActionResult PrecioBienEdit()
        {
            return PartialView();
        }

        /// <summary>
        /// Saves edited price rows. Row is a JSON array of objects, and each object must carry all
        /// seven keys or the dictionary indexer throws. The JSON is parsed before the try, so
        /// malformed JSON becomes an unhandled error rather than a success false reply. Every row
        /// is saved as ACTIVO, and the whole list goes to ActualizarPrecioBien in a single call.
        /// </summary>
        [HttpPost]
        public ActionResult ActualizarPrecio(string Row)
        {
            JsonResultMessage result = new JsonResultMessage();
            Dictionary<string, string>[] row = WebHelper.JsonToArrayDictionary(Row);
            BienPrecioDTO item = new BienPrecioDTO();

            try
            {
                List<BienPrecioDTO> list = new List<BienPrecioDTO>();
                // Convert.ToDecimal parses with the current culture, so a value such as "12.50" is
                // read differently where the comma is the decimal separator.
                foreach (var fila in row)
                {
                    BienPrecioDTO itm = new BienPrecioDTO
                    {
                        BienPrecioId = Convert.ToInt32(fila["BienPrecioId"]),
                        BienAlmacenId = Convert.ToInt32(fila["BienAlmacenId"]),
                        TipoPrecioId = Convert.ToInt32(fila["TipoPrecioId"]),
                        Margen = Convert.ToDecimal(fila["Margen"]),
                        PrecioSinIgv = Convert.ToDecimal(fila["PrecioSinIgv"]),
                        PrecioNacional = Convert.ToDecimal(fila["PrecioNacional"]),
                        PrecioDolares = Convert.ToDecimal(fila["PrecioDolares"]),
                        Estado = EstadoConstante.ACTIVO
                    };
                    list.Add(itm);
                }
                bienPrecioService.ActualizarPrecioBien(list);
                result.message = "Precio bien y servicio Actualizado  correctamente";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                result.success = false;
                result.message = ex.Message;
            }
            return Json(result);
        }

        /// <summary>
        /// Search for the accounting-plan picker. query is added only when non-empty, and each
        /// account becomes a value and text pair in result.data.
        /// </summary>
        [HttpPost]
        public ActionResult GetPlanContable(string query)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(query))
                {
                    map.Add("query", query);
                }
                var lstPlanContable = planContableService.ListarPlanContable(map);
                var model = lstPlanContable.Select(x => new
                {
                    value = x.PlanContableId,
                    text = x.PlanContable
                });
                result.data = model;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
        #endregion

        #region Create
        /// <summary>
        /// Builds the create and edit form. editAction "1" prepares a new item with defaults. "2"
        /// loads the warehouse item by bienAlmacenId and copies the fields of its BienServicioDTO
        /// onto the flat view model. Any other value leaves an empty model, with ViewBag.Disable
        /// and IsNew both still true. Every path then fills the drop-downs and the values read from
        /// system parameters.
        /// </summary>
        [HttpGet]
        [AjaxRequest]
        public async Task<ActionResult> Create(string bienAlmacenId, string editAction)
        {
            var vm = new BienAlmacenDTO();
            var map = new Dictionary<string, object>();

            try
            {
                ViewBag.Disable = true;
                ViewBag.IsNew = true;
                switch (editAction)
                {
                    case "1":
                        vm.EditAction = editAction;
                        ViewBag.Title = "Nuevo Bienes y Servicio";
                        vm.AlmacenId = GetAlmacenId();
                        // The ?. leaves UnidadMedidaId or MarcaId null when FindUnidadMedida or
                        // GetMarca finds no match. The three type ids default to 1.
                        vm.UnidadMedidaId = unidadMedidaService.FindUnidadMedida("NIU")?.UnidadMedidaId;
                        map.Add("codigo", "PEN");
                        vm.MonedaId = monedaService.GetMoneda(map).MonedaId;
                        vm.MarcaId = marcaService.GetMarca("00014")?.MarcaId;
                        vm.TipoBienId = 1;
                        vm.TipoExistenciaId = 1;
                        vm.TipoImpuestoId = 1;
                        break;
                    case "2":
                        ViewBag.Disable = false;
                        ViewBag.IsNew = false;
                        ViewBag.Title = "Editar Bienes y Servicio";
                        // Most of the copies below read vm.BienServicioDTO without ?., so the
                        // loaded item must carry its BienServicioDTO, or the action throws before
                        // the view is built.
                        vm = bienAlmacenService.BienAlmacenById(Convert.ToInt32(bienAlmacenId));
                        vm.Codigo = vm.BienServicioDTO.Codigo;
                        vm.CodigoComercial = vm.BienServicioDTO.CodigoComercial;
                        vm.ClienteId = vm.BienServicioDTO.ClienteId;
                        vm.TipoBienId = vm.BienServicioDTO.TipoBienId;
                        vm.CategoriaId = vm.BienServicioDTO.CategoriaId;
                        vm.TipoExistenciaId = vm.BienServicioDTO.TipoExistenciaId;
                        vm.MarcaId = vm.BienServicioDTO.MarcaId;
                        vm.MonedaId = vm.MonedaId;
                        vm.LineaId = vm.BienServicioDTO.LineaId;
                        vm.UnidadMedidaId = vm?.BienServicioDTO?.UnidadMedidaId;
                        vm.Procedencia = vm.BienServicioDTO.Procedencia;
                        vm.Descripcion = vm.BienServicioDTO.Descripcion;
                        vm.Nombre = vm.BienServicioDTO.Nombre;
                        vm.NombreCorto = vm.BienServicioDTO.NombreCorto;
                        vm.TipoImpuestoId = vm.BienServicioDTO?.TipoImpuestoId;
                        vm.Modelo = vm.BienServicioDTO.Modelo;
                        vm.CategoriaId = vm.BienServicioDTO?.CategoriaId;
                        vm.SubCategoriaId = vm.BienServicioDTO?.SubCategoriaId;
                        vm.DetalleCategoriaId = vm.BienServicioDTO?.DetalleCategoriaId;
                        vm.GrupoId = vm.BienServicioDTO?.GrupoId;
                        vm.CodigoFabricante = vm.BienServicioDTO?.CodigoFabricante;
                        vm.Garantia = vm.BienServicioDTO?.Garantia;
                        // Absolute link to the BarCode action for this item's code.
                        vm.BarCode = Url.AbsoluteAction("BarCode", "BienAlmacen", new { codigo = vm.Codigo });
                        await ListarDropList(vm.BienServicioDTO);
                        // When the item has an account, ViewBag.ListaPlanConta holds only that one
                        // account, so the view has its text without loading the full plan.
                        if (vm.PlanContableId.HasValue)
                        {
                            ViewBag.ListaPlanConta = new List<SelectListItem>{
                                                                        new SelectListItem
                                                                        {
                                                                            Value=vm.PlanContableId.ToString(),
                                                                            Text=vm.PlanContable
                                                                        }
                                                                    };
                        }
                        vm.EditAction = editAction;
                        break;
                }
                // Runs in every mode. ListDropList reads vm.CategoriaId and vm.SubCategoriaId, so
                // in edit mode the sub-category and detail lists are narrowed to the item's
                // current choices.
                ListDropList(vm);
                map = new Dictionary<string, object>();
                var parametros = parametroSistemaService.ListarParametros(map);
                vm.Impuesto = ImpuestoNacional();
                // Parameters 0002, 0009 and 0008 must all exist, or First throws
                // InvalidOperationException, which is logged and rethrown. Their ValorNumerico
                // values become TipoCambio, PorcentajePasarela and CostoAdicionalDolar.
                vm.TipoCambio = Convert.ToDecimal(parametros.First(a => a.Codigo == "0002").ValorNumerico);
                vm.PorcentajePasarela = Convert.ToDecimal(parametros.First(a => a.Codigo == "0009").ValorNumerico);
                vm.CostoAdicionalDolar= Convert.ToDecimal(parametros.First(a => a.Codigo == "0008").ValorNumerico);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return PartialView(vm);
        }

        /// <summary>
        /// Used only in edit mode. Fills ViewBag.ProveedorList from ListarProveedor, called with
        /// the item's ClienteId converted to int; each label joins NumeroDocumento and RazonSocial
        /// with a space.
        /// </summary>
        private async Task ListarDropList(BienServicioDTO modelo)
        {

            var proveedor = await proveedorService.ListarProveedor(Convert.ToInt32(modelo.ClienteId));
            ViewBag.ProveedorList = proveedor.ToSelectListItem(x => x.ClienteId.ToString(), x => x.NumeroDocumento + " " + x.RazonSocial, SelectListFirstElementType.Name, string.Empty);
        }

        /// <summary>
        /// Fills every form drop-down. One map is shared by all the calls and grows along the way:
        /// categoriaId is added before the sub-category query and subCategoriaId before the detail
        /// query. Both keys are still in the map when it is passed to the existence type, brand,
        /// currency, goods type, line, unit, tax and group queries that follow. The warehouse list
        /// takes no map.
        /// </summary>
        private void ListDropList(BienAlmacenDTO bienAlmacenDTO)
        {
            var map = new Dictionary<string, object>();
            var categoria = categoriaService.ListarCategoria(map);
            ViewBag.ListCategoria = categoria.ToSelectListItem(x => x.CategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);

            if (bienAlmacenDTO.CategoriaId.HasValue)
            {
                map.Add("categoriaId", bienAlmacenDTO.CategoriaId);
            }
            var subCategoria = subCategoriaService.ListarSubCategoria(map);
            ViewBag.ListSubCategoria = subCategoria.ToSelectListItem(x => x.SubCategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);

            if (bienAlmacenDTO.SubCategoriaId.HasValue)
            {
                map.Add("subCategoriaId", bienAlmacenDTO.SubCategoriaId);
            }
            var detCategoria = detalleCategoriaService.ListarDetalleCategoria(map);
            ViewBag.ListDetCategoria = detCategoria.ToSelectListItem(x => x.DetalleCategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var tipoExistencia = tipoExistenciaService.SearchFor(map);
            ViewBag.ListExistencia = tipoExistencia.ToSelectListItem(x => x.TipoExistenciaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var marcas = marcaService.SearchFor(map);
            ViewBag.MarcaList = marcas.ToSelectListItem(x => x.MarcaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var moneda = monedaService.SearchFor(map);
            ViewBag.MonedaList = moneda.ToSelectListItem(x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var tipoBien = tipoBienService.SearchFor(map);
            ViewBag.TipoBienList = tipoBien.ToSelectListItem(x => x.TipoBienId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var linea = lineaService.SearchFor(map);
            ViewBag.LineaList = linea.ToSelectListItem(x => x.LineaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var almacen = almacenService.ListarAlmacen();
            ViewBag.AlmacenList = almacen.ToSelectListItem(x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var undMedida = unidadMedidaService.SearchFor(map);
            ViewBag.UnidadMedidaList = undMedida.ToSelectListItem(x => x.UnidadMedidaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var tipoImpuesto = tipoImpuestoService.ListarTipoImpuesto(map);
            ViewBag.TipoImpuestoList = tipoImpuesto.ToSelectListItem(x => x.TipoImpuestoId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            var grupo = grupoService.ListarGrupo(map);
            ViewBag.ListGrupo= grupo.ToSelectListItem(x => x.GrupoId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
        }

        /// <summary>
        /// Saves the form. CargarProductoDTO runs before the switch, so a malformed form fails
        /// before anything is written. EditAction "2" updates the item in the warehouse given by
        /// GetAlmacenId. Any other value writes nothing and still returns the default result. On
        /// failure the message becomes a generic support text, and the details reach only the log.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                BienServicioDTO oBienServicioDTO = CargarProductoDTO(collection);

                switch (collection.EditAction)
                {
                    case "1":
                        // The message is set before the insert. If InsertarBienAlmacen throws, the
                        // catch replaces it, so the client never sees this text for a failed
                        // insert.
                        result.message = "Grabado satisfactoriamente.";
                        await bienAlmacenService.InsertarBienAlmacen(oBienServicioDTO);
                        break;
                    case "2":
                        var almacenId = GetAlmacenId();
                        await bienAlmacenService.UpdateBienAlmacen(oBienServicioDTO, almacenId);
                        result.message = "Actualizado satisfactoriamente.";
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                result.success = false;
                result.message = "Ha ocurrido un error por favor comuniquese con soporte";
            }
            return Json(result);
        }

        /// <summary>
        /// Maps the Header JSON onto a BienServicioDTO. Keys read with the plain indexer must
        /// exist, or KeyNotFoundException is thrown; only ClienteId, SubCategoriaId,
        /// DetalleCategoriaId and PlanContableId are checked with ContainsKey first. BienServicioId
        /// is read only for EditAction "2", so an insert leaves it at its default. The company and
        /// warehouse ids never come from the form.
        /// </summary>
        private BienServicioDTO CargarProductoDTO(JsonHeader collection)
        {
            Dictionary<string, string> Header = WebHelper.JsonToDictionary(collection.Header);
            var oBienServicioDTO = new BienServicioDTO();
            if (collection.EditAction == "2")
            {
                oBienServicioDTO.BienServicioId = Convert.ToInt32(Header["BienServicioId"]);
            }
            oBienServicioDTO.Codigo = Header["Codigo"].ToString();
            oBienServicioDTO.CodigoComercial = Header["CodigoComercial"].ToString();
            oBienServicioDTO.CodigoFabricante = Header["CodigoFabricante"].ToString();
            oBienServicioDTO.Garantia = Header["Garantia"].ToString();
            oBienServicioDTO.Descripcion = Header["Descripcion"].ToString();
            oBienServicioDTO.Nombre = Header["Nombre"].ToString();
            oBienServicioDTO.NombreCorto = Header["NombreCorto"].ToString();
            oBienServicioDTO.Sku = Header["Sku"].ToString();
            oBienServicioDTO.Tag = Header["Tag"].ToString();
            oBienServicioDTO.EmpresaId = GetEmpresaId();
            oBienServicioDTO.AlmacenId = GetAlmacenId();
            if (Header.ContainsKey("ClienteId") && !string.IsNullOrEmpty(Header["ClienteId"]))
            {
                oBienServicioDTO.ClienteId = Convert.ToInt32(Header["ClienteId"]);
            }
            // Optional ids: an empty string leaves the property unset instead of failing in
            // Convert.ToInt32. The key itself must still be present.
            if (!string.IsNullOrEmpty(Header["TipoExistenciaId"]))
            {
                oBienServicioDTO.TipoExistenciaId = Convert.ToInt32(Header["TipoExistenciaId"]);
            }
            if (!string.IsNullOrEmpty(Header["LineaId"]))
            {
                oBienServicioDTO.LineaId = Convert.ToInt32(Header["LineaId"]);
            }
            if (!string.IsNullOrEmpty(Header["MonedaId"]))
            {
                oBienServicioDTO.MonedaId = Convert.ToInt32(Header["MonedaId"]);
            }
            if (!string.IsNullOrEmpty(Header["MonedaVentaId"]))
            {
                oBienServicioDTO.MonedaVentaId = Convert.ToInt32(Header["MonedaVentaId"]);
            }
            if (!string.IsNullOrEmpty(Header["TipoImpuestoId"]))
            {
                oBienServicioDTO.TipoImpuestoId = Convert.ToInt32(Header["TipoImpuestoId"]);
            }
            if (!string.IsNullOrEmpty(Header["TipoBienId"]))
            {
                oBienServicioDTO.TipoBienId = Convert.ToInt32(Header["TipoBienId"]);
            }
            if (!string.IsNullOrEmpty(Header["MarcaId"]))
            {
                oBienServicioDTO.MarcaId = Convert.ToInt32(Header["MarcaId"]);
            }
            if (!string.IsNullOrEmpty(Header["CategoriaId"]))
            {
                oBienServicioDTO.CategoriaId = Convert.ToInt32(Header["CategoriaId"]);
            }
            if (Header.ContainsKey("SubCategoriaId") && !string.IsNullOrEmpty(Header["SubCategoriaId"]))
            {
                oBienServicioDTO.SubCategoriaId = Convert.ToInt32(Header["SubCategoriaId"]);
            }
            if (Header.ContainsKey("DetalleCategoriaId") && !string.IsNullOrEmpty(Header["DetalleCategoriaId"]))
            {
                oBienServicioDTO.DetalleCategoriaId = Convert.ToInt32(Header["DetalleCategoriaId"]);
            }
            // Checkbox-style flags. The key's presence alone gives "1", whatever its value, and
            // its absence gives "0".
            if(Header.ContainsKey("Ecommerce"))
            {
                oBienServicioDTO.Ecommerce = "1";
            }
            else
            {
                oBienServicioDTO.Ecommerce = "0";
            }
            if (Header.ContainsKey("Pasarela"))
            {
                oBienServicioDTO.Pasarela = "1";
            }
            else
            {
                oBienServicioDTO.Pasarela = "0";
            }
            if (!string.IsNullOrEmpty(Header["GrupoId"]))
            {
                oBienServicioDTO.GrupoId = Convert.ToInt32(Header["GrupoId"]);
            }
            // These fields are always converted. For a string, Convert.ToInt32 and
            // Convert.ToDecimal return 0 on null but throw FormatException on an empty string, so
            // the form must send a number. Decimals are parsed with the current culture.
            oBienServicioDTO.UnidadMedidaId = Convert.ToInt32(Header["UnidadMedidaId"]);
            oBienServicioDTO.StockMinimo = Convert.ToDecimal(Header["StockMinimo"]);
            oBienServicioDTO.StockMaximo = Convert.ToDecimal(Header["StockMaximo"]);
            oBienServicioDTO.PesoNeto = Convert.ToDecimal(Header["PesoNeto"]);
            oBienServicioDTO.PesoBruto = Convert.ToDecimal(Header["PesoBruto"]);
            if (Header.ContainsKey("PlanContableId") && !string.IsNullOrEmpty(Header["PlanContableId"]))
            {
                oBienServicioDTO.PlanContableId = Convert.ToInt32(Header["PlanContableId"]);
            }
            // The purchase and sale prices and MargenLista are taken as posted; nothing here
            // checks how they relate to each other.
            oBienServicioDTO.PrecioCompraSn = Convert.ToDecimal(Header["PrecioCompraSn"]);
            oBienServicioDTO.PrecioCompraInc = Convert.ToDecimal(Header["PrecioCompraInc"]);
            oBienServicioDTO.MargenLista = Convert.ToDecimal(Header["MargenLista"]);
            oBienServicioDTO.PrecioVentaSn = Convert.ToDecimal(Header["PrecioVentaSn"]);
            oBienServicioDTO.PrecioVentaInc = Convert.ToDecimal(Header["PrecioVentaInc"]);

            // PorcentajePasarela and the cost fields are also stored as posted; nothing here
            // recalculates them from the static settings or from the prices.
            oBienServicioDTO.PorcentajePasarela = Convert.ToDecimal(Header["PorcentajePasarela"]);
            oBienServicioDTO.CostoAdicionalDolar =Convert. ToDecimal(Header["CostoAdicionalDolar"]);
            oBienServicioDTO.CostoAdicionalSoles= Convert.ToDecimal(Header["CostoAdicionalSoles"]);
            oBienServicioDTO.CostoDelivery= Convert.ToDecimal(Header["CostoDelivery"]);
            oBienServicioDTO.CostoDolar = Convert.ToDecimal(Header["CostoDolar"]);
            oBienServicioDTO.CostoDolarIgv = Convert.ToDecimal(Header["CostoDolarIgv"]);

            // Trim needs non-null values, so Url, Pagina, Procedencia and Observacion must arrive
            // as strings. Busqueda goes through Convert.ToString and may be null.
            oBienServicioDTO.Url = Header["Url"].Trim();
            oBienServicioDTO.Pagina = Header["Pagina"].Trim();
            oBienServicioDTO.Procedencia = Header["Procedencia"].Trim();
            oBienServicioDTO.Observacion = Header["Observacion"].Trim();
            oBienServicioDTO.Busqueda = Convert.ToString(Header["Busqueda"]);
            // AuditDTO runs last, on the fully populated object.
            AuditDTO(oBienServicioDTO);
            return oBienServicioDTO;
        }
        #endregion

        #region CargaMasiva
        /// <summary>
        /// Bulk-load preview. ReadExcelEPPlus turns the uploaded workbook into
        /// BienAlmacenStoreModel rows, which are returned as data; nothing is saved here. On
        /// failure, success becomes false, the message is the exception's, and CatchClausule
        /// receives the uploaded file.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ReadExcelFile(HttpPostedFileBase fileBase)
        {
            var response = new JsonResultMessage();
            List<belriVex.Transport.StoreProcedure.BienAlmacenStoreModel> bienAlmacenes = null;
            try
            {
                bienAlmacenes = await ReadExcelEPPlus(fileBase);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                response.success = false;
                response.message = ex.Message;
                CatchClausule(fileBase);
            }
            // The rows are attached only when the catch did not clear success.
            if (response.success)
            {
                response.data = bienAlmacenes;
            }
            return Json(response, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Catalogos

        #region Datos generales

        /// <summary>
        /// Supplier search. Unless SysMaster() is true, the search is limited to the company from
        /// GetEmpresaId. The query text is always added, even when empty, together with
        /// tipoProveedor "P". Errors are rethrown without logging.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> GetProveedor(string query)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>();
                if (!SysMaster())
                {
                    map.Add("empresaId", GetEmpresaId());
                }
                map.Add("query", query);
                map.Add("tipoProveedor", "P");
                var lstProveedores = await proveedorService.ListarProveedor(map);
                var model = lstProveedores.Select(x => new
                {
                    value = x.ClienteId,
                    text = x.NumeroDocumento + " " + x.RazonSocial
                });
                result.data = model;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Warehouse search by text, mapped to value and text pairs for a picker. Errors are
        /// rethrown without logging.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> GetAlmacen(string query)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var lstAlmacen = await almacenService.ListarAlmacen(query);
                var model = lstAlmacen.Select(x => new
                {
                    value = x.AlmacenId,
                    text = x.Nombre
                });
                result.data = model;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Sends the bulk-load template stored in App_Data as a download under the name
        /// bienes_servicios.xlsx. ReadAllBytes loads the whole file, and a missing file throws.
        /// </summary>
        [HttpPost]
        public ActionResult DownloadFormat()
        {
            try
            {
                string filename = "bienes_servicios.xlsx";
                string filepath = Server.MapPath(@"~/App_Data/bienes_servicios.xlsx");

                Dictionary<string, object> parms = new Dictionary<string, object>();
                byte[] fileBytes = System.IO.File.ReadAllBytes(filepath);

                return File(fileBytes, System.Net.Mime.MediaTypeNames.Application.Octet, filename);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Calls RefrecarBienes for the warehouse from GetAlmacenId and the company from
        /// GetEmpresaId; ListarBandeja and ExportBienServicio use UsuarioAlmacenId instead. Errors
        /// come back as success false with the exception message and are not logged.
        /// </summary>
        [HttpPost]
        public ActionResult Refrescar()
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>();

                map.Add("almacenId", GetAlmacenId());
                map.Add("empresaId", GetEmpresaId());
                bienAlmacenService.RefrecarBienes(map);
                result.message = "Bienes y servicios actualizado";
            }
            catch (Exception ex)
            {
                result.message = ex.Message;
                result.success = false;
            }
            return Json(result);
        }

        #endregion

        #region Imagenes
        [HttpPost]
        public ActionResult CarouselEdit()
        {
            return PartialView();
        }
        #endregion

        #region Caracteristica

        /// <summary>
        /// Characteristic editor; the attribute list is loaded in every mode. For "1", a non-empty
        /// atributoId presets both the attribute and the parent, and Convert.ToInt32 turns a null
        /// caracteristicaPadreId into 0. For "2", the stored record is loaded and its nullable
        /// CaracteristicaPadreId is copied to PadreId, where a root becomes 0. Caracteristica turns
        /// that 0 back into null on update.
        /// </summary>
        public ActionResult CaracteristicaEdit(string editAction, string caracteristicaId, string atributoId, string caracteristicaPadreId)
        {
            var modelo = new CaracteristicaDTO();
            var atributo = atributoService.ListarAtributo().ToList();
            ViewBag.ListaAtributo = atributo.ToSelectListItem(x => x.AtributoId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            switch (editAction)
            {
                case "1":
                    if (!string.IsNullOrEmpty(atributoId))
                    {
                        modelo.AtributoId = Convert.ToInt32(atributoId);
                        modelo.CaracteristicaPadreId = Convert.ToInt32(caracteristicaPadreId);
                    }
                    break;
                case "2":
                    modelo = caracteristicaService.GetById(Convert.ToInt32(caracteristicaId));
                    modelo.PadreId = Convert.ToInt32(modelo.CaracteristicaPadreId);
                    break;
            }
            return PartialView(modelo);
        }

        public ActionResult NivelCalificaEdit()
        {
            var vm = new NivelCalificaDTO();
            ListCalificacion();
            return PartialView(vm);
        }

        /// <summary>
        /// Scale options labelled "Inicio - Final" and valued by CalificacionId; for example, a
        /// scale from 1 to 5 shows as "1 - 5".
        /// </summary>
        public void ListCalificacion()
        {
            var calificaciones = calificacionService.ListarCalificacionDTO();
            ViewBag.LstCalifica = calificaciones.ToSelectListItem(x => x.CalificacionId.ToString(), x => x.Inicio.ToString() + " - " + x.Final.ToString(), SelectListFirstElementType.Name, string.Empty);
        }

        /// <summary>
        /// Creates or updates a characteristic from the Header and Form JSON. A non-blank
        /// CaracteristicaPadreId makes the node a child and clears AtributoId, so a child is saved
        /// without an attribute; a blank one, whitespace included, makes it a root. The
        /// CaracteristicaId and CaracteristicaPadreId keys must be present even on create, or the
        /// indexer throws.
        /// </summary>
        [HttpPost]
        public ActionResult Caracteristica(JsonHeader collection)
        {
            JsonResultMessage result = new JsonResultMessage();
            var modelo = new CaracteristicaDTO();
            Dictionary<string, string> FormCollection = WebHelper.JsonToDictionary(collection.Form);
            Dictionary<string, string> Header = WebHelper.JsonToDictionary(collection.Header);
            try
            {
                modelo.BienServicioId = Convert.ToInt32(FormCollection["BienServicioId"]);
                modelo.CaracteristicaId = Convert.ToInt32(Header["CaracteristicaId"]);
                if (Header.ContainsKey("AtributoId"))
                {
                    modelo.AtributoId = Convert.ToInt32(Header["AtributoId"]);
                }
                if (!string.IsNullOrWhiteSpace(Header["CaracteristicaPadreId"]))
                {
                    modelo.CaracteristicaPadreId = Convert.ToInt32(Header["CaracteristicaPadreId"]);
                    modelo.AtributoId = null;
                }
                else
                {
                    modelo.CaracteristicaPadreId = null;
                }
                modelo.Nombre = Convert.ToString(Header["Nombre"]);
                modelo.Descripcion = Convert.ToString(Header["Descripcion"]);
                modelo.Observacion = Convert.ToString(Header["Observacion"]);
                switch (collection.EditAction)
                {
                    case "1":
                        caracteristicaService.Create(modelo);
                        result.message = "Grabado correctamente.";
                        break;
                    case "2":
                        // On update the parent comes from PadreId instead, overriding the value
                        // set above. A 0, which CaracteristicaEdit gives to roots, is turned back
                        // into null. The AtributoId decision above still follows the Header's
                        // CaracteristicaPadreId.
                        modelo.CaracteristicaPadreId = Convert.ToInt32(Header["PadreId"]);
                        if (modelo.CaracteristicaPadreId.Equals(0))
                        {
                            modelo.CaracteristicaPadreId = null;
                        }
                        caracteristicaService.Update(modelo);
                        result.message = "Actualizado correctamente";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Rethrown without logging.
                throw ex;
            }
            return Json(result);
        }

        #endregion

        #region Detalles

        public ActionResult DatallesEdit()
        {
            var vm = new DetalleBienServicioDTO();
            return PartialView(vm);
        }
        #endregion

        #region Resena

        /// <summary>
        /// Creates the rating levels of a product from the chosen scale. CalificacionId 1, 2, 3 or
        /// 4 creates 5, 10, 15 or 20 levels with Orden counting down; for 1, i runs from 1 to 5 and
        /// Orden takes 5, 4, 3, 2, 1. Any other id creates nothing but still reports success. The
        /// same modelo instance goes to every Create, with only Orden changed.
        /// </summary>
        [HttpPost]
        public ActionResult Resena(JsonHeader collection)
        {
            JsonResultMessage result = new JsonResultMessage();
            var modelo = new NivelCalificaDTO();
            Dictionary<string, string> FormCollection = WebHelper.JsonToDictionary(collection.Form);
            Dictionary<string, string> Header = WebHelper.JsonToDictionary(collection.Header);

            try
            {
                modelo.CalificacionId = Convert.ToInt32(Header["CalificacionId"]);
                modelo.BienServicioId = Convert.ToInt32(FormCollection["BienServicioId"]);

                int i = 1;
                if (modelo.CalificacionId == 1)
                {
                    for (; i <= 5; i++)
                    {
                        modelo.Orden = 6 - i;
                        nivelCalificaService.Create(modelo);
                    }
                }
                else if (modelo.CalificacionId == 2)
                {
                    for (; i <= 10; i++)
                    {
                        modelo.Orden = 11 - i;
                        nivelCalificaService.Create(modelo);
                    }
                }
                else if (modelo.CalificacionId == 3)
                {
                    for (; i <= 15; i++)
                    {
                        modelo.Orden = 16 - i;
                        nivelCalificaService.Create(modelo);
                    }
                }
                else if (modelo.CalificacionId == 4)
                {
                    for (; i <= 20; i++)
                    {
                        modelo.Orden = 21 - i;
                        nivelCalificaService.Create(modelo);
                    }
                }
                result.message = "Calificaciones creado exitosamente.";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Json(result);
        }
        #endregion

        #region Imagen

        /// <summary>
        /// Uploads product images. Each file's storage name is a new GUID in N format (32 hex
        /// digits, no dashes) plus the extension from CampaniaController.ExtensionImagen, so two
        /// uploads with the same original name get different keys. NombreReal keeps the uploaded
        /// name. Files go to storage one at a time, before any database record is written.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> FileUpload(HttpPostedFileBase[] fileBase, string bienServcioId)
        {
            logger.Trace("Inicio:: FileUpload");
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                List<BienImagenDTO> lista = new List<BienImagenDTO>();
                if (fileBase != null && fileBase.Length > 0)
                {
                    foreach (var file in fileBase)
                    {
                        BienImagenDTO modelo = new BienImagenDTO();
                        var stream = file.InputStream;
                        var fileName = System.Guid.NewGuid().ToString("N") + belriVex.Web.Areas.EC.Controllers.CampaniaController.ExtensionImagen(file.FileName);
                        var fileToUpload = new AwsFileUpload
                        {
                            Filename = Path.GetFileName(fileName),
                            RutaGeneral = true,
                            NroDocumento = GetNroDocumento(),
                            ContentType = file.ContentType,
                            Ruta = RutasDocumento.ARCHIVOS,
                            Stream = stream
                        };
                        logger.Trace("Inicio:: AmazonS3UploadAsync");
                        await awsAzureService.AmazonS3UploadAsync(fileToUpload);
                        logger.Trace("Final:: AmazonS3UploadAsync");
                        modelo.BienServicioId = Convert.ToInt32(bienServcioId);
                        modelo.NombreFisico = fileName;
                        modelo.NombreReal = file.FileName;
                        lista.Add(modelo);
                    }
                }
                // Records are created in one call after all uploads, and the call is made even
                // when no file was sent (with an empty list). If an upload fails partway through,
                // the files already sent stay in storage and no records are created.
                bienImagenService.CreateBienImagen(lista);
                result.message = "La carga de imagen se realizo exitosamente.";
                logger.Trace("Inicio:: FileUpload");
                return Json(result);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
        #endregion

        #region Categoria
        /// <summary>
        /// First step of the category cascade: sub-categories of the chosen category, returned as
        /// select items in result.data.
        /// </summary>
        [HttpPost]
        public JsonResult ListarSubCategoria(int categoriaId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>
                {
                    { "categoriaId", categoriaId }
                };
                var subcategorias = subCategoriaService.ListarSubCategoria(map);
                result.data = subcategorias.ToSelectListItem(x => x.SubCategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Next step of the cascade: detail categories of the chosen sub-category, in the same
        /// select-item shape.
        /// </summary>
        [HttpPost]
        public JsonResult ListarDetalleCategoria(int subCategoriaId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>
                {
                    { "subCategoriaId", subCategoriaId }
                };
                var detcategorias = detalleCategoriaService.ListarDetalleCategoria(map);
                result.data = detcategorias.ToSelectListItem(x => x.DetalleCategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Name, string.Empty);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Botones Adicionales
        /// <summary>
        /// Passes bienServioIdOrg "0" and bienServioIdDest set to the given product to
        /// bienServicioService.Caracteristica, then reports the characteristics as preloaded.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> CaractReloadAsync(string bienServicioId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>();
                map.Add("bienServioIdOrg", "0");
                map.Add("bienServioIdDest", bienServicioId);

                var bienservicio = await bienServicioService.Caracteristica(map);
                result.message = "Caracteristica precargado!";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Downloads the export for the current company and the user's warehouse. The file name
        /// embeds DateTime.Now formatted by the current culture, so its exact text depends on the
        /// server's settings.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ExportBienServicio()
        {
            try
            {
                var map = new Dictionary<string, object>();
                map.Add("empresaId", GetEmpresaId());
                map.Add("almacenId", UsuarioAlmacenId());

                var result = await bienAlmacenService.ExportBienServicio(map);
                byte[] fileBytes = result;
                string fileName = "bienyservicio-" + DateTime.Now.ToString() + ".xlsx";

                return File(fileBytes, System.Net.Mime.MediaTypeNames.Application.Octet, fileName);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one characteristic by id. A non-numeric id or a service failure is logged and
        /// rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult Eliminar(string caracteristicaId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>();
                CaracteristicaDTO modelo = new CaracteristicaDTO();
                modelo.CaracteristicaId = Convert.ToInt32(caracteristicaId);
                caracteristicaService.Delete(modelo);
                result.message = "Eliminar de caracteristica!";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Deletes one detail line by id through EliminarDetalle. Errors are logged and rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult EliminarDetalle(string detalleBienServicioId)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {
                var map = new Dictionary<string, object>();
                DetalleBienServicioDTO modelo = new DetalleBienServicioDTO();
                modelo.DetalleBienServicioId = Convert.ToInt32(detalleBienServicioId);
                detalleBienServicioService.EliminarDetalle(modelo);
                result.message = "Detalle eliminado correctamente!";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Renders the code as an image through QRCodeTagHelper.GenerateBarCodeImage and serves it
        /// as image/jpeg. Create's edit mode links here through vm.BarCode.
        /// </summary>
        [HttpGet]
        public ActionResult BarCode(string codigo)
        {
            var helper = new QRCodeTagHelper();
            var bytes = helper.GenerateBarCodeImage(codigo);
            Stream fileUnidas = new MemoryStream(bytes);
            return new FileStreamResult(fileUnidas, "image/jpeg");
        }
        #endregion
        #endregion
    }
}
