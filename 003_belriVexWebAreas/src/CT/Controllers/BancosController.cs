/*
 * Provides the CT bank catalogue screens: a tray partial view, a JSON grid of banks, and a form
 * that creates or updates one bank. It derives directly from Controller. Its save action reports
 * failures inside the JSON reply instead of rethrowing them. The posted JsonHeader carries the
 * form fields in Header, and its EditAction chooses between Create and Update.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using static belriVex.Common.EstadoConstante;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class BancosController : Controller
    {
        private IBancoService bancoService;

        public BancosController(IBancoService bancoService)
        {
            this.bancoService = bancoService;
        }
        #region Overiden functions
        // GET: CT/Bancos
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        [HttpPost]
        public ActionResult ListarBandeja(string codigo, string nombre)
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();

            // Only a non-empty nombre becomes a filter. Without one, the service gets an empty
            // dictionary.
            if (!string.IsNullOrEmpty(nombre))
            {
                ret.Add("nombre", nombre);
            }

            try
            {
                var bancos = bancoService.ListarBanco(ret);

                int index = 1;
                // The grid uses the same shape as the other trays: one page, total as the full
                // count, and row ids starting at 1.
                var bandejaData = new
                {
                    page = 1,
                    pageIndex = 1,
                    total = bancos.Count(),
                    rows = (from f in bancos.AsEnumerable()
                            select new
                            {
                                id = index++,
                                cell = new
                                {
                                    bancoId = f.BancoId,
                                    nombre = f.Nombre,
                                    descripcion = f.Descripcion
                                }
                            }).ToArray()
                };
                return Json(bandejaData);
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        // GET: CT/Bancos/Create
        public ActionResult Create(string editAction, string bancoId)
        {
            BancoDTO banco = new BancoDTO();
            // For nuevo the model stays an empty BancoDTO. Other editAction values also get the
            // empty model, but without a title.
            if (editAction == EditAction.nuevo)
            {
                ViewBag.Title = "Nuevo banco";
            }
            else if (editAction == EditAction.editar)
            {
                // Edit mode loads the bank by its numeric id and sets no title.
                banco = bancoService.GetById(Convert.ToInt32(bancoId));
            }

            return PartialView(banco);
        }

        [HttpPost]
        public ActionResult Create(JsonHeader collection)
        {
            // Parsing happens before the try block, so only errors after it are reported as JSON
            // messages.
            Dictionary<string, string> dic = WebHelper.JsonToDictionary(collection.Header);

            JsonResultMessage ret = new JsonResultMessage();
            BancoDTO banco = new BancoDTO();

            try
            {
                // BancoId is read only in edit mode, so a new bank keeps the default id of 0.
                if (collection.EditAction == EditAction.editar)
                {
                    banco.BancoId = Convert.ToInt32(dic["BancoId"]);
                }

                banco.Nombre = dic["Nombre"].ToString();
                banco.Descripcion = dic["Descripcion"].ToString();
                // Saved banks are always marked ACTIVO, on update as well as on create.
                banco.Estado = EstadoConstante.ACTIVO;

                // Any EditAction other than nuevo, including an unknown one, goes to Update.
                if (collection.EditAction == EditAction.nuevo)
                {
                    bancoService.Create(banco);
                }
                else
                {
                    bancoService.Update(banco);
                }

                ret.message = "Banco grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                // Errors come back as success=false with the exception message instead of being
                // thrown.
                ret.success = false;
                ret.message = ex.Message;
            }
            return Json(ret);
        }

        #endregion
    }
}
