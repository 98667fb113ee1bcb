/*
 * Serves the driver screens of the RHH area. Bandeja returns the tray partial view, and
 * ListarBandeja fills its grid with drivers filtered by document and name. The two Create actions
 * load and save the driver form through the injected IConductorService. Both use the same
 * EditAction codes, "1" for a new driver and "2" for an existing one, so the code chosen when the
 * form opens decides on post whether Insert or Update runs. Edit and Delete render their view or
 * redirect to Bandeja.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace belriVex.Web.Areas.RHH.Controllers
{
    public class ConductorController : Controller
    {
        /// <summary>
        /// Set once by the constructor and used by every action that reads or writes drivers.
        /// </summary>
        private IConductorService conductorService;

        public ConductorController(IConductorService conductorService)
        {
            this.conductorService = conductorService;
        }

        #region Bandeja

        /// <summary>
        /// Arma Cadena para Bandeja del Conductor
        /// </summary>
        /// <returns></returns>
        public ActionResult Bandeja()
        {
            return PartialView();
        }

        /// <summary>
        /// Grilla principal del Conductor
        /// </summary>
        /// <param name="documento"></param>
        /// <param name="nombre"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ListarBandeja(string documento, string nombre)
        {
            // Only non-empty filters are added, so a blank input means no filter; with both blank
            // the service receives an empty dictionary.
            var arguments = new Dictionary<string, object>();
            try
            {
                if (!string.IsNullOrEmpty(documento))
                {
                    arguments.Add("documento", documento);
                }
                if (!string.IsNullOrEmpty(nombre))
                {
                    arguments.Add("nombre", nombre);
                }
                var dataRespuesta = conductorService.ListarConductor(arguments);
                //Grilla Respuesta
                int index = 1;
                // All rows go back as a single page: page and total are fixed at 1 and records is
                // the row count, so the grid does no server-side paging.
                var oJsonRespuesta = new
                {
                    page = 1,
                    total = 1,
                    records = dataRespuesta.Count(),
                    rows = (from f in dataRespuesta.AsEnumerable()
                            select new
                            {
                                // The row query runs when the JSON result is serialized, so rows
                                // get the ids 1, 2, 3 in row order rather than their ConductorId.
                                id = index++,
                                cell = new { f.ConductorId, f.NumeroDocumento, f.Nombre, f.NumeroLicencia, f.Telefono }
                            })
                };

                return Json(oJsonRespuesta);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion Bandeja

        // GET: Area/Conductor/Create
        public ActionResult Create(string editAction, string conductorId)
        {
            var resultado = new ConductorDTO();
            try
            {
                // Any other editAction, including null, returns an empty DTO with no title and
                // with EditAction unset.
                switch (editAction)
                {
                    case "1":
                        ViewBag.Title = "Nuevo Conductor";
                        resultado.EditAction = editAction;
                        break;

                    case "2":

                        ViewBag.Title = "Editar Conductor";
                        // Convert.ToInt32 turns a null conductorId into 0 and throws
                        // FormatException for non-numeric text.
                        resultado = conductorService.GetById(Convert.ToInt32(conductorId));
                        resultado.EditAction = editAction;
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return PartialView(resultado);
        }

        // POST: Area/Conductor/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(JsonHeader collection)
        {
            // The form fields arrive as JSON in collection.Header and are read by key from the
            // dictionary built from it; the post must also carry the anti-forgery token.
            var jsonData = WebHelper.JsonToDictionary(collection.Header);
            var result = new JsonResultMessage();
            var resultado = new ConductorDTO();

            try
            {
                // Only the edit code "2" copies ConductorId, but every EditAction other than "1"
                // goes to Update below, so any other value updates with ConductorId left at its
                // default.
                if(collection.EditAction == "2")
                {
                    resultado.ConductorId = Convert.ToInt32(jsonData["ConductorId"]);
                }
                // The name is stored upper-cased; for example "ana" is saved as "ANA".
                resultado.Nombre = jsonData["Nombre"].ToUpper().ToString();
                resultado.NumeroDocumento = jsonData["NumeroDocumento"].ToString();
                resultado.NumeroLicencia = Convert.ToString(jsonData["NumeroLicencia"]); ;
                resultado.Telefono = jsonData["Telefono"].ToString();
                // Every save, new or edited, sets the state to active.
                resultado.Estado = EstadoConstante.ACTIVO;
           

                resultado.UsuarioCreacionId = 1;
                resultado.FechaCreacion = DateTime.Now;

                if (collection.EditAction == "1")
                {
                    conductorService.Insert(resultado);
                }
                else
                {
                    conductorService.Update(resultado);
                }

                // Reached only when Insert or Update returned without throwing.
                result.message = "Conductor grabado correctamente.";
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                throw ex;
            }
            return Json(result);
        }

        // GET: Area/Conductor/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: Area/Conductor/Edit/5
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

        // GET: Area/Conductor/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: Area/Conductor/Delete/5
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
