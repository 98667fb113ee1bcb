/*
 * Serves a list of product lots: it renders the list view, returns a filtered product list as JSON
 * for a client grid, and sends an Excel export of the same kind of data. ListarBandeja and
 * ExportControl build the same dictionary of optional filters and pass it to the injected
 * IBienControlService. Only the export also scopes the query by the current user's company and
 * warehouse, taken from the base controller. The Create actions only render a view or redirect
 * back to Bandeja.
 */
using belriVex.Service;
using belriVex.Services.Contratos;
using NLog;
using NPOI.SS.UserModel;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Collections.Generic;

namespace belriVex.Web.Areas.LG.Controllers
{
    public class ControlProductoController : AppController
    {
        /// <summary>
        /// Static, so every controller instance shares one logger; only ExportControl writes to it.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set once by the constructor and used by both the list and export actions.
        /// </summary>
        private readonly IBienControlService _bienControlService;

        public ControlProductoController(IBienControlService bienControlService,
            IUsuarioService usuarioService) : base(usuarioService)
        {
            _bienControlService = bienControlService;
        }

        // GET: LG/ControlProducto
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string numeroLote, string fechaInicio, string fechaFinal, string descripcion)
        {
            // Each filter key is added only when its string is non-null and non-empty, so the
            // service receives only the filters the user filled in.
            var param = new Dictionary<string, object>();
            try
            {

                if (!string.IsNullOrEmpty(codigo))
                {
                    param.Add("codigo", codigo);
                }
                if (!string.IsNullOrEmpty(numeroLote))
                {
                    param.Add("numeroLote", numeroLote);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    param.Add("descripcion", descripcion);
                }
                if (!string.IsNullOrEmpty(fechaInicio))
                {
                    param.Add("fechaInicio", fechaInicio);
                }
                if (!string.IsNullOrEmpty(fechaFinal))
                {
                    param.Add("fechaFinal", fechaFinal);
                }

                // Unlike ExportControl, no empresaId or almacenId is added here, so this query is
                // not scoped to the user's company or warehouse.
                var listado = _bienControlService.ListarProductos(param);
                // Row counter captured by the Select lambda and incremented as the rows are
                // enumerated; for example, three products get Codigo 1, 2 and 3.
                var indice = 1;
                // draw and pagina are fixed at 1 and recordsTotal is the full count, so the grid
                // receives every matching row as a single page.
                var registros = new
                {
                    draw = 1,
                    pagina = 1,
                    recordsTotal = listado.Count(),
                    data = listado.AsEnumerable().Select(c => new
                    {
                        Codigo = indice++,
                        datos = new
                        {
                            c.BienControlId,
                            c.MovimientoAlmacenDTO.Codigo,
                            c.BienServicioId,
                            c.NumeroSerie,
                            c.NumeroLote,
                            c.Dias,
                            c.BienServicioDTO?.Descripcion,
                            c.BienServicioDTO?.UnidadMedidaDTO?.Abreaviatura,
                            c.BienServicioDTO?.MarcaDTO?.Nombre,
                            FechaIngreso = Convert.ToDateTime(c.FechaIngreso).ToString("dd/MM/yyyy"),
                            FechaExpira = Convert.ToDateTime(c.FechaExpira).ToString("dd/MM/yyyy"),
                            c.Cantidad,
                            c.LetraEstado,
                            c.TextoEstado
                        }
                    })
                };
                return Json(registros);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // GET: LG/ControlProducto/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: LG/ControlProducto/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {

                // The posted form is never read; success simply redirects to the Bandeja action,
                // and the catch re-renders the Create view.
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }

        [HttpPost]
        public async Task<ActionResult> ExportControl(string codigo, string numeroLote, string fechaInicio, string fechaFinal, string descripcion)
        {
            try
            {
                var param = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(codigo))
                {
                    param.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(numeroLote))
                {
                    param.Add("numeroLote", numeroLote);
                }

                if (!string.IsNullOrEmpty(descripcion))
                {
                    param.Add("descripcion", descripcion);
                }

                if (!string.IsNullOrEmpty(fechaInicio))
                {
                    param.Add("fechaInicio", fechaInicio);
                }

                if (!string.IsNullOrEmpty(fechaFinal))
                {
                    param.Add("fechaFinal", fechaFinal);
                }

                // These two keys are always added, even when no other filter was given.
                param.Add("empresaId", GetEmpresaId());
                param.Add("almacenId", UsuarioAlmacenId());

                // The service's result is passed unchanged to File below as the download content.
                var file = await _bienControlService.ExportControl(param);
                var rutaArchivo = file;
                // DateTime.Now.ToString() uses the current culture's format, so the file name's
                // date part varies with server settings.
                var nombreExcel = "Control_Productos-" + DateTime.Now.ToString() + ".xlsx";
                // The octet-stream content type together with a file name makes the browser
                // download the file rather than display it.
                return File(rutaArchivo, System.Net.Mime.MediaTypeNames.Application.Octet, nombreExcel);
            }
            catch (Exception ex)
            {
                // The error is logged before it is rethrown, so failures are recorded even though
                // the caller still gets the exception.
                logger.Error(ex);
                throw ex;
            }

        }

    }
}
