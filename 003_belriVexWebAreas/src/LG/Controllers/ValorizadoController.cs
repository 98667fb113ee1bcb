/*
 * Serves a stock valuation screen and its kardex export. Bandeja fills the ViewBag with warehouse,
 * line, brand, category and group choices and returns a partial view. ListarBandeja turns the
 * non-empty filters, plus the current user's warehouse, into a dictionary for
 * ListarStockValorizado and reshapes the result into a one-page grid JSON. ExportKardex builds a
 * similar dictionary, adding company and warehouse, and returns the exported bytes as a downloaded
 * .xlsx file. The injected services and the static logger are the only shared state.
 */
using belriVex.Common;
using belriVex.Service;
using belriVex.Service.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace belriVex.Web.Areas.LG.Controllers
{
    /// <summary>
    /// The usuarioService parameter goes only to the base class; this class keeps no field for it.
    /// </summary>
    public class ValorizadoController : AppController
    {
        private readonly IAlmacenService almacenService;
        private readonly IMovimientoAlmacenSaldoService movimlSaldoService;
        private readonly ILineaService lineaService;
        private readonly IMarcaService marcaService;
        private readonly ICategoriaService categoriaService;
        private readonly belriVex.Services.IGrupoService grupoService;
        /// <summary>
        /// Static, so one logger serves every instance; it is used only in the catch blocks.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public ValorizadoController(
                IAlmacenService almacenService,
                IUsuarioService usuarioService,
                IMovimientoAlmacenSaldoService movimlSaldoService,
                ILineaService lineaService,
                ICategoriaService categoriaService,
                IMarcaService marcaService,
                belriVex.Services.IGrupoService grupoService
           ) : base(usuarioService)
        {
            this.almacenService = almacenService;
            this.movimlSaldoService = movimlSaldoService;
            this.lineaService = lineaService;
            this.marcaService = marcaService;
            this.categoriaService = categoriaService;
            this.grupoService = grupoService;
        }

        public ActionResult Bandeja()
        {
            // This empty dictionary is passed unchanged to the four SearchFor calls below, so they
            // receive no filter keys.
            var dic = new Dictionary<string, object>();
            var almacenList = almacenService.SearchFor(dic).Cast<AlmacenDTO>().ToList();
            // Each option's value is the id as a string and its text is Nombre; the first element
            // type is Select.
            ViewBag.almacenList = almacenList.ToSelectListItem(x => x.AlmacenId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);


            var lineaList = lineaService.SearchFor(dic).Cast<LineaDTO>().ToList();
            ViewBag.lineaList = lineaList.ToSelectListItem(x => x.LineaId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);

            // Only brands are sorted by name here; the other lists keep the order the services
            // return.
            var listMarca = marcaService.SearchFor(dic).Cast<MarcaDTO>().OrderBy(a => a.Nombre).ToList();
            ViewBag.listMarca = listMarca.ToSelectListItem(x => x.MarcaId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);

            var listCategoria = categoriaService.SearchFor(dic).Cast<CategoriaDTO>().ToList();
            ViewBag.listCategoria = listCategoria.ToSelectListItem(x => x.CategoriaId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);


            // ListarGrupo gets its own new, empty dictionary rather than the one used above.
            dic = new Dictionary<string, object>();
            var ListarGrupo = grupoService.ListarGrupo(dic);
            ViewBag.ListarGrupo = ListarGrupo.ToSelectListItem(x => x.GrupoId.ToString(), x => x.Nombre, SelectListFirstElementType.Select);

            return PartialView();
        }


        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string codigoComercial, string descripcion, string lineaId, string marcaId, string categoriaId, string grupoId)
        {
            var dic = new Dictionary<string, object>();
            try
            {
                // A filter is added only when it is non-empty, so null or empty inputs leave the
                // key out instead of sending an empty string.
                if (!string.IsNullOrEmpty(codigo))
                {
                    dic.Add("codigo", codigo);
                }

                if (!string.IsNullOrEmpty(codigoComercial))
                {
                    dic.Add("codigoComercial", codigoComercial);
                }
                if (!string.IsNullOrEmpty(descripcion))
                {
                    dic.Add("descripcion", descripcion);
                }
                if (!string.IsNullOrEmpty(lineaId))
                {
                    dic.Add("lineaId", lineaId);
                }
                if (!string.IsNullOrEmpty(marcaId))
                {
                    dic.Add("marcaId", marcaId);
                }
                if (!string.IsNullOrEmpty(categoriaId))
                {
                    dic.Add("categoriaId", categoriaId);
                }
                if (!string.IsNullOrEmpty(grupoId))
                {
                    dic.Add("grupoId", grupoId);
                }
                // The warehouse always comes from the current user and is never taken from the
                // request, so the warehouse list built in Bandeja does not filter this query.
                dic.Add("almacenId", UsuarioAlmacenId());

                var results = movimlSaldoService.ListarStockValorizado(dic);

                // The lambda captures this counter and increments it once per projected row, so
                // three results get ids 1, 2 and 3.
                var index = 1;

                // page and total are fixed at 1, so the whole result is sent as a single page, and
                // records holds the row count.
                var data = new
                {
                    page = 1,
                    total = 1,
                    records = results.Count(),
                    rows = results.AsEnumerable().Select(f => new
                    {
                        id = index++,
                        cell = new
                        {
                            f.BienServicioDTO.Codigo,
                            f.BienServicioDTO.CodigoComercial,
                            CuentaContable = f.BienServicioDTO.PlanContableDTO?.Codigo,
                            f.BienServicioDTO.Descripcion,
                            f.Marca,
                            f.UnidadMedida,
                            f.CantidadIngreso,
                            f.CantidadAnterior,
                            f.CantidadSaldo,
                            f.ValorUnitAnterior,
                            f.ValorUnitario,
                            f.CantidadSalida,
                            f.ValorUnitSalida,
                            f.ValorSalida,
                            f.ValorIngresoAnterior,
                            f.ValorIngreso,
                            f.MontoSaldo
                        }
                    })
                };

                return Json(data);
            }
            catch (Exception ex)
            {
                // The exception is logged and then thrown again, so the request still fails after
                // logging.
                logger.Error(ex);
                throw ex;
            }
        }


        [HttpPost]
        public async Task<ActionResult> ExportKardex(string fechaInicio, string fechaFinal, string bienServicio, string tipoMovimientoId, string tipoOperacionId)
        {
            try
            {
                var dic = new Dictionary<string, object>();

                if (!string.IsNullOrEmpty(bienServicio))
                {
                    dic.Add("bienServicio", bienServicio);
                }
                if (!string.IsNullOrEmpty(fechaInicio))
                {
                    dic.Add("fechaInicio", fechaInicio);
                }
                if (!string.IsNullOrEmpty(fechaFinal))
                {
                    dic.Add("fechaFinal", fechaFinal);
                }
                if (!string.IsNullOrEmpty(tipoMovimientoId))
                {
                    dic.Add("tipoMovimientoId", tipoMovimientoId);
                }
                if (!string.IsNullOrEmpty(tipoOperacionId))
                {
                    dic.Add("tipoOperacionId", tipoOperacionId);
                }

                // Company and warehouse come from the current context and are added after the
                // optional filters, so the request cannot override them.
                dic.Add("empresaId", this.GetEmpresaId());
                dic.Add("almacenId", this.UsuarioAlmacenId());

                // The awaited result is passed straight to File as the body of the download.
                var response = await this.movimlSaldoService.ExportKardexValorizado(dic);

                // The content type is the generic octet-stream even though the name ends in .xlsx.
                // The name embeds the server's local time formatted by DateTime.ToString().
                return File(response, "application/octet-stream", $"kardex-{DateTime.Now.ToString()}.xlsx");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
    }
}
