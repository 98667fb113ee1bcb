/*
 * Runs a quick point-of-sale screen: product and customer lookups, a cart kept in the user's
 * session, totals, saving the sale and printing or imaging the result. Bandeja clears the cart.
 * VenderProducto, PrecioProducto and RemoveItem then edit the List<VentaRapidaModel> stored under
 * Session["listPos"], and each returns the whole numbered cart. JsonPayment reads the same session
 * list to work out totals. Create does not read the session: it rebuilds header and lines from the
 * posted JSON, saves through the order service, and returns the ids and print format that Reporte
 * and the client need next.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Infra.Factory;
using belriVex.Service;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using belriVex.Services.ITextReport;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Web.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.SessionState;
using System.Threading.Tasks;

namespace belriVex.Web.Areas.OP.Controllers
{
    /// <summary>
    /// Cart state lives only in Session["listPos"], so every cart action assumes one session per
    /// browser and runs after Bandeja or VenderProducto has created the list.
    /// </summary>
    [Authorize]
    public class VentaRapidaController : AppController
    {
        /// <summary>
        /// Read from AppSettings once, when the type is initialised, and shared by every request.
        /// </summary>
        private static readonly string filepathkey = WebConfigurationManager.AppSettings["FileUpload"];
        /// <summary>
        /// Currency code from configuration; ModalPostEdit uses it to pick the default MonedaId.
        /// </summary>
        private static readonly string _tipoMoneda = WebConfigurationManager.AppSettings["TipoMoneda"];
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IOrdenService _pedidoService;
        private readonly IOrdenItemService _pedidoItemService;
        private readonly IClienteService _clienteService;
        private readonly IDocumentoComercialService _docComercialService;
        private readonly IBienServicioService _productoService;
        private readonly ITipoOperacionService _tipoOperacionService;
        private readonly ITipoMovimientoService _tipoMovimientoService;
        private readonly IAlmacenService _almacenService;
        private readonly IBienAlmacenService bienAlmacenService;
        private readonly IMarcaService marcaService;
        private readonly IMonedaService monedaService;
        private readonly ISerieService serieService;
        private readonly IFormaPagoService formaPagoService;
        private readonly ITipoPrecioService tipoPrecioService;
        private readonly IServiceClient serviceClient;
        private readonly IAwsAzureService awsAzureService;
        private readonly IImpuestoService _impuestoService;
        private readonly IBienPrecioService _bienPrecioService;
        private readonly IParametroSistemaService _parametroSistemaService;
        private readonly ICategoriaService categoriaService;

        /// <summary>
        /// Receives every service this controller uses; usuarioService goes only to the
        /// AppController base.
        /// </summary>
        public VentaRapidaController(IOrdenService pedidoService
                                , IOrdenItemService pedidoItemService
                                , IBienServicioService productoService
                                , IFormaPagoService formaPagoService
                                , IClienteService clienteService
                                , IDocumentoComercialService docComercialService
                                , ITipoOperacionService tipoOperacionService
                                , IUsuarioService usuarioService
                                , IImpuestoService impuestoService
                                , IBienAlmacenService bienAlmacenService
                                , ITipoMovimientoService tipoMovimientoService
                                , IMarcaService marcaService
                                , IMonedaService monedaService
                                , ISerieService serieService
                                , ITipoPrecioService tipoPrecioService
                                , IServiceClient serviceClient
                                , IAlmacenService almacenService
                                , IAwsAzureService awsAzureService
                                , IBienPrecioService bienPrecioService
                                , IParametroSistemaService parametroSistemaService
                                , ICategoriaService categoriaService) : base(usuarioService)
        {
            //Services
            _pedidoService = pedidoService;            
            _pedidoItemService = pedidoItemService;
            _clienteService = clienteService;
            _docComercialService = docComercialService;
            _productoService = productoService;
            _tipoOperacionService = tipoOperacionService;
            _almacenService = almacenService;
            _tipoMovimientoService = tipoMovimientoService;
            this.bienAlmacenService = bienAlmacenService;
            this.marcaService = marcaService;
            this.monedaService = monedaService;           
            this.serieService = serieService;
            this.formaPagoService = formaPagoService;   
            this.tipoPrecioService = tipoPrecioService;
            _impuestoService = impuestoService;
            this.serviceClient = serviceClient;
            this.awsAzureService = awsAzureService;
            _bienPrecioService = bienPrecioService;
            _parametroSistemaService = parametroSistemaService;
            this.categoriaService = categoriaService;            
        }

        #region Metodos

        /// <summary>
        /// Opens the sale screen. It resets the cart and fills the brand, tax and category combos.
        /// It also picks the default tax, the one whose codigo is "S".
        /// </summary>
        [AjaxRequest]
        public ActionResult Bandeja()
        {
            // Clears any cart left from an earlier sale, so the later cart actions start from an
            // empty list.
            HttpContext.Session["listPos"] = null;
            var venta = new OrdenDTO();

            var parameters = new Dictionary<string, object>();

            var marcaList = marcaService.ListarMarca(parameters)
                .OrderBy(x => x.Nombre);

            ViewBag.marcaList = marcaList.ToSelectListItem(x => x.MarcaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione);

            // Runs while parameters is still empty, so the tax combo lists every tax; the "codigo"
            // filter is added only afterwards for the single lookup below.
            var impuestoList = _impuestoService.SearchFor(parameters).Cast<ImpuestoDTO>().ToList();

            ViewBag.ImpuestoList = impuestoList.ToSelectListItem(x => x.ImpuestoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, "", false);

            parameters.Add("codigo", "S");

            var impuesto = _impuestoService.GetImpuesto(parameters);

            venta.ImpuestoId = impuesto.ImpuestoId;

            venta.FlagImpuesto = "S";

            //Listar Categorias
            parameters = new Dictionary<string, object>();

            var lstCategorias = categoriaService.ListarCategoria(parameters);

            //Cargar Combos
            ViewBag.LstCategoria = lstCategorias.ToSelectListItem(x => x.CategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione);

            return PartialView(venta);
        }

        /// <summary>
        /// Searches priced products for the user's warehouse and chosen tax. Optional filters are
        /// added only when non-empty, so the service never receives blank keys. On error it logs
        /// and returns success = false with the message, instead of throwing.
        /// </summary>
        [HttpPost]
        public ActionResult ListarBienPrecio(string query, string codigo, string codigoComercial, string impuestoId, string marcaId, string categoriaId)
        {
            var result = new JsonResultMessage();

            try
            {
                var parameters = new Dictionary<string, object>();                

                // This filter uses UsuarioAlmacenId, while the cart and series actions use
                // GetAlmacenId.
                parameters.Add("almacenId", UsuarioAlmacenId());
                parameters.Add("impuestoId", impuestoId);
                parameters.Add("empresaId", GetEmpresaId());

                if (!string.IsNullOrEmpty(codigo))
                {
                    parameters.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    parameters.Add("codigoComercial", codigoComercial);
                }
                if (!string.IsNullOrEmpty(marcaId))
                {
                    parameters.Add("marcaId", marcaId);
                }
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    parameters.Add("categoriaId", categoriaId);
                }
                if(!string.IsNullOrEmpty(query))
                {
                    parameters.Add("query", query);
                }

                var response = _bienPrecioService.ListarBienPreciosPOS(parameters);

                var data = from f in response.lista.AsEnumerable()
                           select new
                           {
                               f.BienServicioId,
                               f.CodigoComercial,
                               f.Codigo,
                               f.Simbolo,
                               f.NombreCorto,
                               f.Descripcion,
                               f.ValorUnitario,
                               Imagen = f.Online ? f.Url : Url.AbsoluteAction("RouteImagen", "VentaRapida", new { requestId = f.ImagenFisico })
                           };

                result.data = data;

                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                result.message = exc.Message;
                result.success = false;
            }
            return Json(result);
        }

        /// <summary>
        /// Builds the payment modal with fixed defaults: document "900", payment form "008", the
        /// configured currency, the current warehouse, Tabla "0026" and ticket format. The exchange
        /// rate comes from system parameter "0002".
        /// </summary>
        [HttpGet]
        public ActionResult ModalPostEdit()
        {
            PopulateDropList();

            var parameters = new Dictionary<string, object>();
            var obj = new OrdenDTO();

            obj.AlmacenId = GetAlmacenId();
            obj.DocumentoComercialId = _docComercialService.GetDocumentoComercial("900").DocumentoComercialId;
            obj.FormaPagoId = formaPagoService.GetFormaPago("008").FormaPagoId;
            parameters.Add("codigo", _tipoMoneda);
            obj.MonedaId = monedaService.GetMoneda(parameters).MonedaId;
            // The code string is kept next to its id because Create later looks the document up
            // again by the "DocumentoComercial" header code.
            obj.DocumentoComercial = "900";
            obj.Tabla = "0026";

            // Obtener TipoCambio
            parameters = new Dictionary<string, object>();
            parameters.Add("codigo", "0002");
            obj.TipoCambio = _parametroSistemaService.GetParametroSistema(parameters).ValorNumerico;
            // "TC" matches the ticket entry in ViewBag.ListFormato and one of the three cases in
            // Reporte.
            obj.Formato = "TC";


            return PartialView(obj);
        }

        /// <summary>
        /// Loads the modal's combos. One "estado" = "A" dictionary is shared by the payment form,
        /// document, warehouse and currency searches. A new dictionary is then used for the series,
        /// which are filtered by warehouse and document code "900", the same code ModalPostEdit
        /// sets as default.
        /// </summary>
        private void PopulateDropList()
        {
            var parameters = new Dictionary<string, object>();

            parameters.Add("estado", "A");
            var formaPagoList = formaPagoService.SearchFor(parameters).Cast<FormaPagoDTO>().ToList();

            ViewBag.FormaPago = formaPagoList.ToSelectListItem(x => x.FormaPagoId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, "", false);

            var docComerciaList = _docComercialService.SearchFor(parameters).Cast<DocumentoComercialDTO>().ToList();

            ViewBag.DocComerciaList = docComerciaList.ToSelectListItem(x => x.DocumentoComercialId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, "", false);

            var almacenList = _almacenService.SearchFor(parameters).Cast<AlmacenDTO>().ToList();

            ViewBag.almacenList = almacenList.ToSelectListItem(x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, "", false);

            var monedaList = monedaService.SearchFor(parameters).Cast<MonedaDTO>().ToList();

            ViewBag.MonedaList = monedaList.ToSelectListItem(x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.Seleccione, "", false);

            parameters = new Dictionary<string, object>();
            parameters.Add("almacenId", GetAlmacenId());
            parameters.Add("codigo", "900");
            var serieList = serieService.ListarSerie(parameters);

            // Series are listed with SelectListFirstElementType.Ninguno, unlike the other combos,
            // which start with a Seleccione entry.
            ViewBag.SerieList = serieList.ToSelectListItem(x => x.SerieId.ToString(), x => x.NumeroSerie, SelectListFirstElementType.Ninguno, "", true);

            // These Value codes are the ones Reporte's switch understands.
            ViewBag.ListFormato = new List<SelectListItem>()
            {
                new SelectListItem {Value="A4" , Text = "Tamaño A4" },
                new SelectListItem {Value="A5" , Text = "Tamaño A5" },
                new SelectListItem {Value="TC" , Text = "Tamaño Ticket" }
            };

        }

        /// <summary>
        /// Reloads the series combo for another document code in the current warehouse, returned as
        /// text/value pairs. Errors are logged and rethrown.
        /// </summary>
        [HttpPost]
        public ActionResult ListarSerie(string documento)
        {
            JsonResultMessage obj = new JsonResultMessage();
            try
            {
                var parameters = new Dictionary<string, object>();

                parameters = new Dictionary<string, object>();
                parameters.Add("almacenId", GetAlmacenId());
                parameters.Add("codigo", documento);
                var lstSerie = serieService.ListarSerie(parameters);

                obj.data = lstSerie.Select(x => new SelectListItem { Text = x.NumeroSerie, Value = x.SerieId.ToString() }).ToList();
                return Json(obj);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Customer autocomplete. Users for whom SysMaster() is false are limited to their own
        /// empresaId; SysMaster() users search across all. The result carries only id, name and
        /// document number.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> GetCliente(string query)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("query", query);
                parameters.Add("tipoProveedor", "C");

                if (!SysMaster())
                {
                  parameters.Add("empresaId", GetEmpresaId()); 
                }

                var clienteList = await _clienteService.ListarCliente(parameters);

                var searchClienteList = clienteList.AsEnumerable();

                var data = from f in searchClienteList
                           select new
                           {
                               f.ClienteId,
                               f.Denominacion,
                               f.NumeroDocumento
                           };

                jsonResultMessage.data = data;

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// Looks up a customer by RUC. Only the first match is returned; with no match, data is
        /// null.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorRuc(string numeroRuc)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                var proveedor = await _clienteService.BuscarPorRuc(numeroRuc);

                var searchClienteList = proveedor.AsEnumerable();

                var data = from f in searchClienteList
                           select new
                           {
                               f.ClienteId,
                               f.NumeroDocumento,
                               f.Denominacion,
                               f.NombreVia
                           };

                // FirstOrDefault on the projection gives null when the service returns no rows, so
                // the client must handle an empty data.
                jsonResultMessage.data = data.FirstOrDefault();

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Same projection as BuscarPorRuc, but the lookup goes through ListarProveedor by id and
        /// returns the first row or null.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> BuscarPorId(int id)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                var proveedor = await _clienteService.ListarProveedor(id);

                var searchClienteList = proveedor.AsEnumerable();

                var data = from f in searchClienteList
                           select new
                           {
                               f.ClienteId,
                               f.NumeroDocumento,
                               f.Denominacion,
                               f.NombreVia
                           };

                jsonResultMessage.data = data.FirstOrDefault();

                return Json(jsonResultMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Adds a product to the session cart or changes its quantity, then returns the whole cart.
        /// The product is read as a BienAlmacen for the current warehouse and tax; when none is
        /// found the cart is left as it is.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> VenderProducto(int id, int cantidad, string impuestoId)
        {
            JsonResultMessage result = new JsonResultMessage();

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                // A quantity of 0 is treated as 1.
                var count = cantidad == 0 ? 1 : cantidad;                

                parameters.Add("almacenId", GetAlmacenId());
                parameters.Add("bienServicioId", id);
                parameters.Add("impuestoId", impuestoId);

                var bienAlmacen = await bienAlmacenService.GetBienAlmacen(parameters);

                var bien = bienAlmacen;

                if (bien != null)
                {
                    // The first product creates the list. A new product is appended with quantity
                    // 1. A product already in the cart gets its quantity replaced by count, not
                    // added to. Example: cart holds A with 1; a call for A with cantidad 3 leaves
                    // 3, and a later call with cantidad 0 sets 1.
                    if (Session["listPos"] == null)
                    {
                        //insertar
                        List<VentaRapidaModel> listPos = new List<VentaRapidaModel>();

                        listPos.Add(new VentaRapidaModel
                        {
                            BienServicioId = bien.BienServicioId,
                            CodigoComercial = bien.BienServicioDTO.CodigoComercial,
                            Codigo = bien.BienServicioDTO.CodigoComercial,
                            UnidadMedidaId = bien.UnidadMedidaId,
                            Moneda = bien?.MonedaDTO?.Simbolo,
                            MarcaId = bien.MarcaId,
                            NombreCorto = bien.BienServicioDTO.NombreCorto,
                            Descripcion = bien.BienServicioDTO.Descripcion,
                            Marca = bien.BienServicioDTO?.MarcaDTO?.Nombre,
                            ValorUnitario = bien.ValorUnitario,
                            Cantidad = 1,
                        });

                        Session["listPos"] = listPos;
                    }
                    else
                    {
                        //actualizar
                        List<VentaRapidaModel> Session_listPos = (List<VentaRapidaModel>)Session["listPos"];

                        // isExiste reads the same session list, so this index is valid for
                        // Session_listPos.
                        int existe = isExiste(Convert.ToInt32(bien.BienServicioId));

                        if (existe == -1)
                        {
                            Session_listPos.Add(new VentaRapidaModel
                            {
                                BienServicioId = bien.BienServicioId,
                                CodigoComercial = bien.BienServicioDTO.CodigoComercial,
                                Codigo = bien.BienServicioDTO.Codigo,
                                NombreCorto = bien.BienServicioDTO.NombreCorto,
                                Descripcion = bien.BienServicioDTO.Descripcion,
                                Moneda = bien?.MonedaDTO?.Simbolo,
                                Marca = bien.BienServicioDTO?.MarcaDTO?.Nombre,
                                UnidadMedidaId = bien.UnidadMedidaId,
                                MarcaId = bien.MarcaId,
                                ValorUnitario = bien.ValorUnitario,
                                Cantidad = 1
                            });
                        }
                        else
                        {
                            // VentaRapidaModel is a class, so setting Cantidad through the list
                            // index changes the object already held in the session.
                            Session_listPos[existe].Cantidad = count;
                        }

                        Session["listPos"] = Session_listPos;
                    }
                }

                var bienCarrito = (List<VentaRapidaModel>)Session["listPos"];

                // The counter is captured by the query and advances as each row is projected,
                // which numbers the rows 1..n in cart order when the result is serialised.
                int next = 1;
                var data = from f in bienCarrito.AsEnumerable()
                           select new
                           {
                               row_num = next++,
                               f.BienServicioId,
                               f.CodigoComercial,
                               f.Codigo,
                               f.NombreCorto,
                               f.Descripcion,
                               f.Moneda,
                               f.Marca,
                               f.MarcaId,
                               f.UnidadMedidaId,
                               f.Cantidad,
                               f.ValorUnitario
                           };

                result.data = data;

                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Sets a new unit price on the cart line(s) of one product and returns the cart in the
        /// same numbered form. precioUnitario is parsed with Convert.ToDecimal under the current
        /// culture.
        /// </summary>
        [HttpPost]
        public ActionResult PrecioProducto(int id, string precioUnitario)
        {
            JsonResultMessage result = new JsonResultMessage();
            var parameters = new Dictionary<string, object>();

            try
            {
                List<VentaRapidaModel> Session_listPos = (List<VentaRapidaModel>)Session["listPos"];

                // ToList copies only the list; its elements are the same objects as in the
                // session, so the price change reaches the stored cart.
                Session_listPos.ToList().ForEach(d =>
                {
                    if (d.BienServicioId.Equals(id))
                    {
                        d.ValorUnitario = Convert.ToDecimal(precioUnitario);
                    }
                });

                Session["listPos"] = Session_listPos;

                var bienCarrito = (List<VentaRapidaModel>)Session["listPos"];

                int next = 1;
                var data = from f in bienCarrito.AsEnumerable()
                           select new
                           {
                               row_num = next++,
                               f.BienServicioId,
                               f.CodigoComercial,
                               f.Codigo,
                               f.NombreCorto,
                               f.Descripcion,
                               f.Moneda,
                               f.Marca,
                               f.MarcaId,
                               f.ValorUnitario,
                               f.Cantidad,
                           };

                result.data = data;

                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Removes a product from the cart and returns what is left. First throws
        /// InvalidOperationException when the id is not in the cart, and the catch logs and
        /// rethrows it. Only the first matching line is removed.
        /// </summary>
        [HttpPost]
        public ActionResult RemoveItem(int id)
        {
            JsonResultMessage result = new JsonResultMessage();
            var parameters = new Dictionary<string, object>();

            try
            {
                var List = (List<VentaRapidaModel>)Session["listPos"];
                var b = List.First(x => x.BienServicioId == id);

                List.Remove(b);

                Session["listPos"] = List;

                var bienCarrito = (List<VentaRapidaModel>)Session["listPos"];

                int next = 1;
                var data = from f in bienCarrito.AsEnumerable()
                           select new
                           {
                               row_num = next++,
                               f.BienServicioId,
                               f.CodigoComercial,
                               f.Codigo,
                               f.NombreCorto,
                               f.Descripcion,
                               f.Moneda,
                               f.Marca,
                               f.MarcaId,
                               f.UnidadMedidaId,
                               f.ValorUnitario,
                               f.Cantidad,
                           };

                result.data = data;

                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Returns the index of the first cart line with this BienServicioId, or -1 if there is
        /// none. It expects Session["listPos"] to exist; VenderProducto calls it only in that case.
        /// </summary>
        public int isExiste(int id)
        {
            List<VentaRapidaModel> Session_listPos = (List<VentaRapidaModel>)Session["listPos"];

            for (int i = 0; i < Session_listPos.Count; i++)
            {
                if (Session_listPos[i].BienServicioId == id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Computes the totals for the whole session cart under the selected tax. It sums Cantidad
        /// * ValorUnitario over all lines. The Moneda it returns is the last line's.
        /// </summary>
        [HttpPost]
        public ActionResult JsonPayment(string impuestoId)
        {
            JsonResultMessage jsonResultMessage = new JsonResultMessage();

            try
            {
                var impuesto = _impuestoService.GetById(Convert.ToInt32(impuestoId));

                List<VentaRapidaModel> Session_listPos = (List<VentaRapidaModel>)Session["listPos"];

                // Used as a percentage: both branches divide by 100.
                decimal impuestoSunat = ImpuestoNacional();

                VentaRapidaModel ventaRapidaModel = new VentaRapidaModel();

                decimal totalGravada = 0;

                Session_listPos.ForEach(a =>
                {
                    totalGravada += (a.Cantidad * a.ValorUnitario);

                    ventaRapidaModel.Moneda = a.Moneda;
                });

                // impuestoId = Id del impuesto IGV "gravado / no gravado "
                if (impuesto.Codigo.TrimEnd() == "N")
                {
                    ventaRapidaModel.TotalGravada = totalGravada;
                
                    ventaRapidaModel.TotalImpuesto = (ventaRapidaModel.TotalGravada * impuestoSunat) / 100;

                    ventaRapidaModel.ImporteTotal = (ventaRapidaModel.TotalGravada + ventaRapidaModel.TotalImpuesto);
                }
                else
                {
                    // Otherwise prices are taken as tax-included. The base is the sum divided by
                    // the fixed 1.18 and rounded half away from zero to 2 places; tax is then
                    // worked out from that base using the rate. Example with a rate of 18: sum 118
                    // gives TotalGravada 100.00, TotalImpuesto 18.00, ImporteTotal 118. Tax is not
                    // rounded in either branch.
                    ventaRapidaModel.TotalGravada = decimal.Round(totalGravada / (decimal) 1.18 , 2, MidpointRounding.AwayFromZero);

                    ventaRapidaModel.TotalImpuesto = (ventaRapidaModel.TotalGravada * impuestoSunat) / 100;

                    ventaRapidaModel.ImporteTotal = totalGravada;
                }                

                jsonResultMessage.data = ventaRapidaModel;

                return Json(jsonResultMessage);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Empties the cart by setting the session entry to null; the next VenderProducto starts a
        /// new list.
        /// </summary>
        [HttpPost]
        public JsonResult Delete()
        {
            JsonResultMessage obj = new JsonResultMessage();

            try
            {
                Session["listPos"] = null;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return Json(obj);
        }

        /// <summary>
        /// Returns the MarcaId and Nombre of every brand; the query argument does not filter the
        /// list.
        /// </summary>
        [HttpPost]
        public JsonResult ListarMarca(string query)
        {
            var jsonResultMessage = new JsonResultMessage();

            try
            {               
                var parameters = new Dictionary<string, object>();

                var marcaList = marcaService.ListarMarca(parameters);

                var data = from f in marcaList.AsEnumerable()
                           select new
                           {
                               f.MarcaId,
                               f.Nombre,
                           };

                jsonResultMessage.data = data;

                return Json(jsonResultMessage);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Product search by text within the current warehouse. The description is taken from the
        /// nested BienServicioDTO.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> ListarProducto(string query)
        {
            var jsonResultMessage = new JsonResultMessage();

            var parameters = new Dictionary<string, object>();

            try
            {
                var almacenId = GetAlmacenId();

                var response = await bienAlmacenService.ListarBienAlmacen(query, almacenId);

                var data = from f in response.AsEnumerable()
                           select new
                           {
                               f.BienServicioId,
                               f.BienAlmacenId,
                               f.CodigoComercial,
                               f.BienServicioDTO.Descripcion
                           };

                jsonResultMessage.data = data;

                return Json(jsonResultMessage);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Saves the sale from three posted JSON parts. Form gives the lines, Header the sale
        /// header, and Detail the tax id. It does not read the session cart. Failures are logged
        /// and come back as success = false with the exception message.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Create(JsonHeader collection)
        {
            var jsonResultMessage = new JsonResultMessage();

            var venta = new OrdenDTO();

            try
            {
                List<VentaRapidaModel> listaItem = fnJsonMantDetalle(collection.Form);

                var pedidoDTO = CargarPedidoDTO(collection);

                pedidoDTO.OrderItemList = ListPedidoItem(listaItem);

                var resultPedidoDTO = await _pedidoService.InsertarVentaExpress(pedidoDTO);

                jsonResultMessage.RequestId = resultPedidoDTO.RequestId;

                // OrdenId and Formato are returned so the printable document can be fetched with
                // Reporte using the same format codes.
                jsonResultMessage.data = new
                {
                    RequestId = resultPedidoDTO.RequestId,
                    IdVenta = resultPedidoDTO.OrdenId,
                    Formato = pedidoDTO.Formato,
                };

                jsonResultMessage.message = "Documento grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                jsonResultMessage.success = false;
                jsonResultMessage.message = ex.Message;
            }

            return Json(jsonResultMessage);
        }

        /// <summary>
        /// Maps cart models to order items. Each item's total is quantity times unit price with no
        /// tax: 3 × 2.50 gives 7.50.
        /// </summary>
        private List<OrdenItemDTO> ListPedidoItem(List<VentaRapidaModel> lista)
        {
            List<OrdenItemDTO> listaItem = new List<OrdenItemDTO>();

            lista.ForEach(a =>
                {
                    var listaitem = new OrdenItemDTO();

                    listaitem.BienServicioId = a.BienServicioId;
                    listaitem.MarcaId = a.MarcaId;
                    listaitem.UnidadMedidaId = a.UnidadMedidaId;
                    listaitem.ValorUnitario = a.ValorUnitario;
                    listaitem.Cantidad = a.Cantidad;
                    listaitem.ImporteTotal = a.Cantidad * a.ValorUnitario;

                    listaItem.Add(listaitem);
                });

            return listaItem;
        }

        /// <summary>
        /// Builds the order header. Most values come from the posted header; the rest are fixed
        /// lookups or taken from the current user.
        /// </summary>
        private OrdenDTO CargarPedidoDTO(JsonHeader collection)
        {
                var headers = WebHelper.JsonToDictionary(collection.Header);
                var details = WebHelper.JsonToDictionary(collection.Detail);

                var obj = new OrdenDTO();            

                // OrdenId is set only when EditAction is "2"; otherwise it keeps its default.
                if (collection.EditAction == "2")
                {
                    obj.OrdenId = Convert.ToInt32(headers["OrdenId"]);
                }

                // ClienteId and Envio are the only header keys checked for presence; every other
                // key read here is expected in the posted header.
                obj.SerieId = Convert.ToInt32(headers["SerieId"]);
                obj.Codigo = headers["Codigo"].ToString();
                obj.MonedaId = Convert.ToInt32(headers["MonedaId"]);
                obj.FormaPagoId = Convert.ToInt32(headers["FormaPagoId"]);
                obj.Direccion = headers["Direccion"].ToString().Trim();
                obj.ClienteId = headers.ContainsKey("ClienteId") ? Convert.ToInt32(headers["ClienteId"]) : (int?)null;
                obj.Tabla = headers["Tabla"].ToString();
                obj.Formato = headers["Formato"].ToString();

                obj.FechaEmision = DateTime.Now;
                obj.FechaEntrega = DateTime.Now;
                obj.NumeroOrdenCompra = string.Empty;
                obj.NumeroCotizacion = string.Empty;
                obj.AlmacenId = GetAlmacenId();
                // The petty-cash box is chosen by the sale's currency, so MonedaId must be set
                // before this line.
                obj.CajaChicaId = GetCajaChica(Convert.ToInt32(obj.MonedaId));
                obj.Pasarela = "0";
                // The document is found by the code string posted in the header, such as the "900"
                // set in ModalPostEdit.
                obj.DocumentoComercialId = _docComercialService.GetDocumentoComercial(headers["DocumentoComercial"]).DocumentoComercialId;                
                obj.TipoMovimientoId = _tipoMovimientoService.GetTipoMovimiento("SL").TipoMovimientoId;
                obj.TipoOperacionId = _tipoOperacionService.GetTipoOperacion("01").TipoOperacionId;
                obj.TipoPrecioId = tipoPrecioService.GetTipoPrecio("01").TipoPrecioId;
                // The tax id is the only value taken from the Detail JSON instead of the header.
                obj.ImpuestoId = Convert.ToInt32(details["ImpuestoId"]);
                obj.Observacion = string.Empty;
                obj.PeriodoEmpresaId = GetPeriodoEmpresaId();
                obj.PersonalId = GetPersonalUsuarioId();
                obj.SucursalId = GetSucursalId();
                obj.Anulado = EstadoConstante.ACTIVO;
                obj.Operacion = ConceptoConstant.VENTAS;
                obj.Concepto = string.Empty;
                if (headers.ContainsKey("Envio"))
                {
                    obj.Envio = Convert.ToString(headers["Envio"]);
                }
                // Totals are taken as posted and are not recomputed from the lines here.
                obj.SubTotal = Convert.ToDecimal(headers["SubTotal"]);
                obj.Descuento = Convert.ToDecimal(headers["Descuento"]);
                obj.TotalImpuesto = Convert.ToDecimal(headers["TotalImpuesto"]);
                obj.TotalPedido = Convert.ToDecimal(headers["TotalPedido"]);
                obj.TipoCambio = Convert.ToDecimal(headers["TipoCambio"]);
            return obj;
        }

        /// <summary>
        /// Turns flat JSON with dotted keys into cart models. All properties are grouped by the
        /// text before the first dot, and each group becomes one item whose field names are the
        /// second dot segment. Example: {"0.Cantidad":"2","0.ValorUnitario":"5.5","1.Cantidad":"1"}
        /// yields two items. Null or blank input gives an empty list.
        /// </summary>
        public List<VentaRapidaModel> fnJsonMantDetalle(string json)
        {
            List<VentaRapidaModel> listaItem = new List<VentaRapidaModel>();

            if (json != null && json.Trim().Length > 0)
            {

                JObject orders = JObject.Parse(@json);

                // Descendants visits nested properties too, so every property name at any depth
                // needs a dot for the Split('.')[1] below to work.
                var myResults = from property in orders.Descendants().OfType<JProperty>()
                                group property by property.Name.Split('.')[0] into grp
                                select new { key = grp.Key, grp = grp };

                foreach (var val in myResults)
                {
                    if (val.grp != null && val.grp.Count() > 0)
                    {
                        string jsonItem = "{";
                        foreach (JProperty objItem in val.grp)
                        {
                            // Each value is written as a quoted string with double quotes turned
                            // into spaces and backslashes removed, so the hand-built JSON stays
                            // parseable; Json.NET then converts the strings to the model's
                            // property types.
                            jsonItem += string.Format("\"{0}\": \"{1}\",", objItem.Name.Split('.')[1], objItem.Value.ToString().Replace('"', ' ').Replace(@"\", string.Empty));
                        }

                        // Drops the trailing comma left by the loop before closing the object.
                        jsonItem = jsonItem.Substring(0, jsonItem.Length - 1);
                        jsonItem += "}";

                        VentaRapidaModel request = JsonConvert.DeserializeObject<VentaRapidaModel>(jsonItem);
                        listaItem.Add(request);
                    }
                }
            }

            return listaItem;
        }

        /// <summary>
        /// Renders a sale as a PDF. ReporteFactura loads the data by ordenId, and formato picks A4,
        /// A5 or ticket layout. An empty or non-numeric ordenId makes Convert.ToInt32 throw, which
        /// is logged and rethrown.
        /// </summary>
        [HttpGet]
        public FileStreamResult Reporte(string ordenId = "", string formato = "")
        {
            logger.Trace("Inicio:: Reporte" + ordenId);
            try
            {
                byte[] result = null;
                Stream stream = null;

                var viewmodel = _pedidoItemService.ReporteFactura(Convert.ToInt32(ordenId));

                ReportSharp pdfExp = new ReportSharp();

                // The cases match the Value codes in ViewBag.ListFormato; each renderer returns
                // the PDF bytes, which are wrapped in a MemoryStream.
                switch (formato)
                {
                    case "A4":
                        result = pdfExp.ReportBoletaA4(viewmodel);
                        stream = new MemoryStream(result);
                        break;
                    case "A5":
                        result = pdfExp.ReportBoletaA5(viewmodel);
                        stream = new MemoryStream(result);
                        break;
                    case "TC":
                        result = pdfExp.ReportTicket(viewmodel);
                        stream = new MemoryStream(result);
                        break;
                }
                
                return File(stream, "application/pdf");

            }
            catch (Exception e)
            {
                logger.Error(e);
                throw e;
            }          
        }

        /// <summary>
        /// Serves a product image from cloud storage. Any download failure is logged and answered
        /// with the local 512x512 placeholder.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> RouteImagen(string requestId)
        {
            ActionResult Foto_inicio;
            try
            {
                var data = new AwsFileUpload()
                {
                    Filename = Path.GetFileName(requestId),
                    RutaGeneral = true,
                    NroDocumento = GetNroDocumento(),
                    Ruta = RutasDocumento.ARCHIVOS

                };

                var archivo = await awsAzureService.FileDownloadAsync(data);
                var imgData = archivo.File;
                Stream stream = new MemoryStream(imgData);
                Foto_inicio = new FileStreamResult(stream, "application/octet-stream");

                return Foto_inicio;
            }
            catch (Exception e)
            {
                logger.Error(e);
            }

            // Fallback path, reached only when the download above throws.
            var path = Server.MapPath(Url.Content("~/Content/Image/512x512.png"));

            var result = new byte[0];

            // The whole placeholder file is read into memory, so the response stream does not
            // depend on the FileStream, which the using block closes.
            using (FileStream SourceStream = System.IO.File.Open(path, FileMode.Open))
            {
                result = new byte[SourceStream.Length];
                await SourceStream.ReadAsync(result, 0, (int)SourceStream.Length);
                Stream stream = new MemoryStream(result);
                return new FileStreamResult(stream, "application/octet-stream");
            }
        }
        #endregion
    }
}
