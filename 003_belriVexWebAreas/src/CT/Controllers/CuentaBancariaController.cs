/*
 * Backs the CT cuenta-banco screen. Bandeja fills the drop-down lists and a default TipoCambio,
 * ListarCuentas and ListarMoviento return account and movement rows as single-page grid JSON, and
 * GetCuenta returns one account's fields. Create and CreateMov turn a JSON header into a DTO
 * through CargaBancoDTO or CargaMovDTO, then create or update depending on EditAction "1" or "2".
 * They report the outcome as a JsonResultMessage instead of throwing. EliminarMovimiento deletes a
 * movement by id, and the read actions rethrow any error they hit.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Infra.Factory;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Service;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CT.Controllers
{
    public class CuentaBancariaController : AppController
    {
        private readonly IEmpresaService empresaService;
        private readonly IBancoService bancoService;
        private readonly ICuentaBancoService cuentaBancoService;
        private readonly IMonedaService monedaService;
        private readonly ITipoMovimientoService tipoMovimientoService;
        private readonly IBancoMovimientoService bancoMovimientoService;
        private readonly IParametroSistemaService _parametroSistemaService;

        /// <summary>
        /// All services arrive through constructor injection; usuarioService is only passed on to
        /// the AppController base.
        /// </summary>
        public CuentaBancariaController(IEmpresaService empresaService, ICuentaBancoService cuentaBancoService, IMonedaService monedaService, IBancoService bancoService,IUsuarioService usuarioService, ITipoMovimientoService tipoMovimientoService, IBancoMovimientoService bancoMovimientoService, IParametroSistemaService parametroSistemaService) : base(usuarioService)
        {
            this.empresaService = empresaService;
            this.bancoService = bancoService;
            this.cuentaBancoService = cuentaBancoService;
            this.monedaService = monedaService;
            this.tipoMovimientoService = tipoMovimientoService;
            this.bancoMovimientoService = bancoMovimientoService;
            _parametroSistemaService = parametroSistemaService;
        }

        public ActionResult Bandeja()
        {
            // The model carries only EmpresaId and TipoCambio; the other fields keep their DTO
            // defaults.
            CuentaBancoDTO _cuentaItem = new CuentaBancoDTO();

            _cuentaItem.EmpresaId = GetEmpresaId();

            // One empty dictionary is shared by all five list calls, so every service is asked
            // without filter criteria.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            ViewBag.ListarEmpresa = empresaService.ListarEmpresa(dic).ToSelectListItem(x => x.EmpresaId.ToString(), x => x.Nombre, SelectListFirstElementType.SeleccioneValueEmpty, string.Empty);
            ViewBag.ListarBanco = bancoService.ListarBanco(dic).ToSelectListItem(x => x.BancoId.ToString(), x => x.Nombre, SelectListFirstElementType.SeleccioneValueEmpty, string.Empty);
            var lmonedas = monedaService.SearchFor(dic).ToList();
            ViewBag.ListarMoneda = lmonedas.ToSelectListItem(x => x.MonedaId.ToString(), x => x.Nombre, SelectListFirstElementType.SeleccioneValueEmpty, string.Empty);
            var ltipomovi = tipoMovimientoService.SearchFor(dic).ToList();
            ViewBag.ListOperacion = ltipomovi.ToSelectListItem(x => x.TipoMovimientoId.ToString(), x => x.Nombre, SelectListFirstElementType.SeleccioneValueEmpty, string.Empty);
            // Account options join the bank name and account number with " - ", e.g. bank "B1"
            // with number "123" gives "B1 - 123". Each returned row therefore needs its BancoDTO
            // loaded.
            ViewBag.ListaCuenta = cuentaBancoService.ListarCuentas(dic).ToSelectListItem(x => x.CuentaBancoId.ToString(), x => x.BancoDTO.Nombre + " - " + x.NumeroCuenta, SelectListFirstElementType.SeleccioneValueEmpty, string.Empty);

            // A fresh dictionary holds only the "codigo" key for the parameter lookup.
            dic = new Dictionary<string, object>();
            dic.Add("codigo", "0002");

            // The ValorNumerico of system parameter "0002" becomes the model's default TipoCambio.
            _cuentaItem.TipoCambio = _parametroSistemaService.GetParametroSistema(dic).ValorNumerico;

            return PartialView(_cuentaItem);
        }

        public ActionResult ListarCuentas()
        {
            // No keys are added, so every account the service returns is listed.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            try
            {
                var result = cuentaBancoService.ListarCuentas(dic);

                int index = 1;

                // Grid JSON with page and total fixed at 1, so the client receives every row in
                // one page; records is the row count.
                var res = new
                {
                    page = 1,
                    total = 1,
                    records = result.Count(),

                    rows = (

                        from f in result.AsEnumerable()
                        select new
                        {
                            // index++ runs while ToArray enumerates the query, numbering rows 1,
                            // 2, 3 in result order. This id is a row position; CuentaBancoId
                            // travels inside cell.
                            id = index++,
                            cell = new
                            {
                                f.CuentaBancoId,
                                f.EmpresaDTO.RazonSocial,
                                Banco = f.BancoDTO.Nombre,
                                f.MonedaDTO.Simbolo,
                                f.NumeroCuenta,
                                f.NumeroCuentaCi,
                                f.SaldoInicial,
                                f.SaldoActual,
                                TotalCheque = f.TotalCheque,
                                f.SaldoDisponible,
                                f.Asesor,
                                f.Telefono
                            }
                        }).ToArray()
                };

                return Json(res);
            }
            catch (Exception ex)
            {
                // Errors propagate to the MVC pipeline rather than becoming a JSON message.
                throw ex;
            }
        }

        [HttpPost]
        public ActionResult ListarMoviento(string cuentaBancoId, string fechaInicio, string fechaFinal)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            try
            {
                // Each filter is added only when its argument is non-empty, so an omitted account
                // or date leaves that criterion out. The dates go to the service as the raw
                // strings sent by the client.
                if (!string.IsNullOrEmpty(cuentaBancoId))
                {
                    dic.Add("cuentaBancoId", cuentaBancoId);
                }

                if (!string.IsNullOrEmpty(fechaInicio))
                {
                    dic.Add("fechaInicio", fechaInicio);
                }

                if (!string.IsNullOrEmpty(fechaFinal))
                {
                    dic.Add("fechaFinal", fechaFinal);
                }

                // estado "A" is sent on every call, whatever the other filters are.
                dic.Add("estado", "A");

                var result = bancoMovimientoService.ListarBancoMovimiento(dic);

                int index = 1;

                var res = new
                {
                    page = 1,
                    total = 1,
                    records = result.Count(),

                    rows = (

                        from f in result.AsEnumerable()
                        select new
                        {
                            // In cell, Monto goes to AbonoMN when the TipoMovimiento code is "IG"
                            // and to CargoMN when it is "SL". For example, Monto 150.00 with code
                            // "SL" gives AbonoMN 0.00 and CargoMN 150.00, and any other code gives
                            // 0.00 in both. FechaMovimiento is formatted as dd/MM/yyyy.
                            id = index++,
                            cell = new
                            {
                                f.BancoMovimientoId,
                                f.CuentaBancoId,
                                Banco = f.CuentaBancoDTO.BancoDTO.Nombre,
                                TipoMovi = f.TipoMovimientoDTO.Nombre,
                                Moneda = f.MonedaDTO.Simbolo,
                                NumeroCuenta = f.CuentaBancoDTO.NumeroCuenta,
                                NumeroCuentaCi = f.CuentaBancoDTO.NumeroCuentaCi,
                                FechaMovimiento = f.FechaMovimiento.ToString("dd/MM/yyyy"),
                                TipoCambio = f.TipoCambio,
                                AbonoMN = (f.TipoMovimientoDTO.Codigo == "IG") ? f.Monto : 0.00M,
                                CargoMN = (f.TipoMovimientoDTO.Codigo == "SL") ? f.Monto : 0.00M,
                                f.Descripcion,
                                f.Observacion
                            }
                        }).ToArray()
                };

                return Json(res);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ActionResult Create()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(JsonHeader collection)
        {
            // Only the catch below sets success; otherwise it keeps JsonResultMessage's initial
            // value.
            var result = new JsonResultMessage();

            var cuentaBanco = new CuentaBancoDTO();

            try
            {
                // Parsing runs inside the try, so a missing key or unconvertible value in the
                // header comes back as a failed result carrying the exception text.
                cuentaBanco = CargaBancoDTO(collection);

                // "1" creates and "2" updates; any other value calls no service and returns the
                // result with message unset.
                switch (collection.EditAction)
                {
                    case "1":
                        cuentaBancoService.CrearCuentaBanco(cuentaBanco);
                        result.message = "Grabado satisfactoriamente.";
                        break;
                    case "2":
                        // The message is set before the update call; if the update throws, the
                        // catch overwrites it with the exception text.
                        result.message = "Actualizado satisfactoriamente.";
                        cuentaBancoService.ActualizarCuentaBanco(cuentaBanco);
                        break;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }

            return Json(result);

        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult CreateMov(JsonHeader collection)
        {
            var result = new JsonResultMessage();

            var bancoMovimiento = new BancoMovimientoDTO();

            try
            {
                // Same pattern as Create: header parsing errors are caught below and returned as a
                // failed result.
                bancoMovimiento = CargaMovDTO(collection);

                // "1" creates and "2" updates the movement; any other EditAction value calls no
                // service.
                switch (collection.EditAction)
                {
                    case "1":
                        bancoMovimientoService.CrearMovimientoBanco(bancoMovimiento);
                        result.message = "Grabado exitosamente.";
                        break;
                    case "2":
                        result.message = "Actualizado exitosamente.";
                        bancoMovimientoService.ActualizarMovientoBanco(bancoMovimiento);
                        break;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }

            return Json(result);

        }

        private BancoMovimientoDTO CargaMovDTO(JsonHeader collection)
        {
            var bancoMovimiento = new BancoMovimientoDTO();

            // The header JSON becomes string pairs. Every key read below except BancoMovimientoId
            // must be present, or the dictionary indexer throws KeyNotFoundException.
            Dictionary<string, string> dic = WebHelper.JsonToDictionary(collection.Header);

            // The id is set only in update mode and when the header carries it; otherwise it keeps
            // the DTO's default value.
            if (collection.EditAction == "2" && dic.ContainsKey("BancoMovimientoId"))
            {
                bancoMovimiento.BancoMovimientoId = Convert.ToInt32(dic["BancoMovimientoId"]);
            }

            bancoMovimiento.CuentaBancoId = Convert.ToInt32(dic["CuentaBancoId"]);
            bancoMovimiento.TipoMovimientoId = Convert.ToInt32(dic["TipoMovimientoId"]);
            bancoMovimiento.MonedaId = Convert.ToInt32(dic["MonedaId"]);
            // Date and decimal conversions follow the server's current culture, so the client must
            // send values in a matching format.
            bancoMovimiento.FechaMovimiento = Convert.ToDateTime(dic["FechaMovimiento"]);
            bancoMovimiento.Descripcion = Convert.ToString(dic["Descripcion"]);
            bancoMovimiento.TipoCambio = Convert.ToDecimal(dic["TipoCambio"]);
            bancoMovimiento.Monto = Convert.ToDecimal(dic["Monto"]);
            // Observacion is always stored as an empty string; the header is not read for it.
            bancoMovimiento.Observacion = "";

            return bancoMovimiento;
        }

        private CuentaBancoDTO CargaBancoDTO(JsonHeader collection)
        {
            var cuenta = new CuentaBancoDTO();

            Dictionary<string, string> dic = WebHelper.JsonToDictionary(collection.Header);

            // In update mode CuentaBancoId is required. Unlike CargaMovDTO there is no ContainsKey
            // check, so a missing id throws.
            if(collection.EditAction == "2")
            {
                cuenta.CuentaBancoId = Convert.ToInt32(dic["CuentaBancoId"]);
            }

            // ToString throws on a null value, whereas the Convert.ToString calls below return
            // null for one.
            cuenta.NumeroCuenta = dic["NumeroCuenta"].ToString();
            cuenta.NumeroCuentaCi = dic["NumeroCuentaCi"].ToString();
            cuenta.EmpresaId = Convert.ToInt32(dic["EmpresaId"]);
            cuenta.BancoId = Convert.ToInt32(dic["BancoId"]);
            cuenta.MonedaId = Convert.ToInt32(dic["MonedaId"]);
            // All four balance fields are taken from the client as sent; none is computed here.
            cuenta.SaldoInicial = Convert.ToDecimal(dic["SaldoInicial"]);
            cuenta.SaldoActual = Convert.ToDecimal(dic["SaldoActual"]);
            cuenta.TotalCheque = Convert.ToDecimal(dic["TotalCheque"]);
            cuenta.SaldoDisponible = Convert.ToDecimal(dic["SaldoDisponible"]);
            cuenta.Telefono = Convert.ToString(dic["Telefono"]);
            cuenta.Asesor = Convert.ToString(dic["Asesor"]);

            return cuenta;
        }
        [HttpPost]
        public ActionResult GetCuenta(string cuentaId)
        {
            var result = new JsonResultMessage();

            try
            {
                // Convert.ToInt32 returns 0 for a null cuentaId and throws FormatException for
                // text that is not an integer.
                var cuentaItem = cuentaBancoService.GetById(Convert.ToInt32(cuentaId));

                // Parametro1 and Parametro3 carry the bank and currency names, so BancoDTO and
                // MonedaDTO must be loaded on the returned account.
                result.data = new
                {
                    CuentaBancoId = cuentaItem.CuentaBancoId,
                    BancoId = cuentaItem.BancoId,
                    MonedaId = cuentaItem.MonedaId,
                    Parametro1 = cuentaItem.BancoDTO.Nombre,
                    EmpresaId = cuentaItem.EmpresaId,
                    Parametro3 = cuentaItem.MonedaDTO.Nombre,
                    NumeroCuenta = cuentaItem.NumeroCuenta,
                    NumeroCuentaCi = cuentaItem.NumeroCuentaCi,
                    Asesor = cuentaItem.Asesor,
                    Telefono = cuentaItem.Telefono,
                    SaldoInicial = cuentaItem.SaldoInicial,
                    SaldoActual = cuentaItem.SaldoActual,
                    SaldoDisponible = cuentaItem.SaldoDisponible
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                // Unlike Create, failures here are rethrown instead of being wrapped in result.
                throw ex;
            }
        }
        // POST: /CT/CuentaBancaria/Edit/5

        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                // Builds a redirect to Bandeja without reading id or collection.
                return RedirectToAction("Bandeja");
            }
            catch
            {
                return View();
            }
        }

        // GET: /CT/CuentaBancaria/Delete/5

        public ActionResult Delete(int id)
        {
            // Renders the Delete view; id is not read.
            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EliminarMovimiento(string movimientoId)
        {
            var result = new JsonResultMessage();

            try
            {
                // Only BancoMovimientoId is set on the DTO handed to the service.
                var movimiento = new BancoMovimientoDTO();
                movimiento.BancoMovimientoId = Convert.ToInt32(movimientoId);
                bancoMovimientoService.DeleteMovimientoBanco(movimiento);
                result.message = "Movimiento eliminado correctamente";

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
