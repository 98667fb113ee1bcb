/*
 * Tests the petty cash (CJA) and accounting (CT) controllers by calling their actions directly
 * through Programa.Controlador and reading the JSON they return through Programa.Json. The helpers
 * turn anonymous objects into the JsonHeader the save actions take, and flatten list results into
 * rows of cells. Tests then find the records they created by exact cell text, which starts with
 * "T14". Each test instance switches the thread culture to es-PE and puts it back in Dispose. The
 * petty cash tests open a box with AbrirCaja before posting movements or closing, and the last
 * test goes through the running site with a logged-in Sesion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using belriVex.Controllers;
using belriVex.Helpers;
using belriVex.Transport;
using belriVex.Web.Areas.CJA.Controllers;
using belriVex.Web.Areas.CT.Controllers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// The CJA (petty cash) and CT (accounting) screens' jobs through their controllers. Petty cash
    /// runs as the seeded cashier "cajero", so other tests' boxes (admin, vendedor) are not touched.
    /// </summary>
    public class CajaContabilidadTests : IDisposable
    {
        /// <summary>
        /// Every petty cash call runs as this user, whose staff id the opening form returns as
        /// 1401; that same id goes into every opening and movement header.
        /// </summary>
        private const string Cajero = "cajero";
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the culture from
        /// before the es-PE switch, which Dispose restores.
        /// </summary>
        private readonly CultureInfo cultura = CultureInfo.CurrentCulture;

        // The application runs in es-PE (Web.config's globalization): CierreCaja parses its own dd/MM/yyyy date.
        public CajaContabilidadTests() { CultureInfo.CurrentCulture = new CultureInfo("es-PE"); }

        /// <summary>
        /// xUnit disposes each test's class instance after the test, so the culture swap never
        /// outlives a single test.
        /// </summary>
        public void Dispose() { CultureInfo.CurrentCulture = cultura; }
        /// <summary>
        /// Computed once, when the class is first used, so every test in the run shares the same
        /// yyyy-MM-dd string for today's date filters and movement dates.
        /// </summary>
        private static readonly string Hoy = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// Serializes the header object to Header and the optional lines to Row, leaving Row null
        /// when there are none. In these tests EditAction "1" creates a record and "2" saves over
        /// an existing one, whose id is then in the header.
        /// </summary>
        private static JsonHeader Cabecera(string editAction, object header, object row = null)
        {
            return new JsonHeader { EditAction = editAction, Header = JObject.FromObject(header).ToString(), Row = row == null ? null : JArray.FromObject(row).ToString() };
        }

        /// <summary>
        /// Tests read "success", "message" and "data" from this token.
        /// </summary>
        private static JToken Mensaje(ActionResult resultado) { return Programa.Json(resultado); }

        /// <summary>The cells of every row of a rows[].cell or data[].row grid.</summary>
        private static List<JArray> Filas(ActionResult lista)
        {
            // Grids come as either rows[] or data[]. Each row's cells are its "row" array, else
            // its "cell" array, else the values of a "cell" object in property order, so
            // {"cell":{"a":1,"b":2}} becomes [1,2].
            var json = Programa.Json(lista);
            return (json["rows"] ?? json["data"]).Select(r => r["row"] as JArray ?? r["cell"] as JArray ?? new JArray(((JObject)r["cell"]).PropertyValues())).ToList();
        }

        private static JArray Fila(ActionResult lista, string texto)
        {
            // Returns the first row with a cell whose text equals texto exactly, or null. So
            // "SALDO T14" does not match "SALDO T14 EDITADO", and tests use null to prove a record
            // is gone.
            return Filas(lista).FirstOrDefault(c => c.Any(v => (string)v == texto));
        }

        private static string Aperturado(string usuario)
        {
            // Reads the home page model's open-box flag for the user: "1" after an opening and "0"
            // after a close.
            return ((HomeViewModel)((ViewResult)Programa.Controlador<HomeController>(usuario).Index()).Model).Aperturado;
        }

        private static async Task AbrirCaja(string soles)
        {
            // Dollars and exchange rate are fixed at 10 and 3.75, so only the soles amount changes
            // between tests. The assertion shows the server's message if the save fails.
            var r = await Programa.Controlador<AperturaCajaController>(Cajero).Create(Cabecera("1", new { BancoId = "0", SucursalId = "1", PersonalId = "1401", MontoSoles = soles, MontoDolares = "10", TipoCambio = "3.75" }));
            Assert.True((bool)Mensaje(r)["success"], (string)Mensaje(r)["message"]);
        }

        private static Task<ActionResult> Movimiento(string tipo, string moneda, string monto, string concepto)
        {
            // Type "1" lists as income and "2" as expense, as the listing assertions below show.
            // The task is returned unchecked so callers can also assert failures.
            return Programa.Controlador<MovimientoCajaController>(Cajero).Create(Cabecera("1", new { PersonalId = "1401", TipoMovimientoId = tipo, MonedaId = moneda, Monto = monto, Concepto = concepto }));
        }

        [Fact]
        public async Task OpeningPettyCashOpensABoxPerCurrencyThatHomeAndTheListSee()
        {
            // The empty form comes back prefilled with the cashier's staff id.
            var forma = Assert.IsType<PartialViewResult>(await Programa.Controlador<AperturaCajaController>(Cajero).Create());
            Assert.Equal(1401, Assert.IsType<CajaChicaDTO>(forma.Model).PersonalId);

            // An empty SucursalId makes the save fail.
            var mal = await Programa.Controlador<AperturaCajaController>(Cajero).Create(Cabecera("1", new { BancoId = "0", SucursalId = "", PersonalId = "1401", MontoSoles = "1", MontoDolares = "1", TipoCambio = "3.75" }));
            Assert.False((bool)Mensaje(mal)["success"]);

            await AbrirCaja("123.45");
            // One opening yields one row per currency. Column 6 holds the symbol, 7 the amount and
            // 2 the branch name: S/ with the soles given, $ with the fixed 10.
            var cajas = Filas(Programa.Controlador<AperturaCajaController>(Cajero).ListarBandeja(Hoy, Hoy));
            Assert.Contains(cajas, c => (string)c[6] == "S/" && (decimal)c[7] == 123.45m && (string)c[2] == "PRINCIPAL");
            Assert.Contains(cajas, c => (string)c[6] == "$" && (decimal)c[7] == 10m);
            // A start of yesterday with no end date lists none of today's boxes.
            Assert.Empty(Filas(Programa.Controlador<AperturaCajaController>(Cajero).ListarBandeja(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), null)));
            Assert.Equal("1", Aperturado(Cajero));
        }

        [Fact]
        public async Task PettyCashMovementsAreListedAsIncomeOrExpenseAndExported()
        {
            await AbrirCaja("50");
            Assert.True((bool)Mensaje(await Movimiento("1", "1", "80.50", "T14 INGRESO"))["success"]);
            Assert.True((bool)Mensaje(await Movimiento("2", "1", "20", "T14 SALIDA"))["success"]);
            // A movement with no type is rejected and, as checked below, never listed.
            Assert.False((bool)Mensaje(await Movimiento("", "1", "5", "T14 SIN TIPO"))["success"]);

            // Each aaInformation entry keeps the movement object at index 1, with concepto,
            // ingresos and salidas fields.
            var lista = Programa.Json(Programa.Controlador<MovimientoCajaController>(Cajero).ListarBandeja(Hoy, Hoy))["aaInformation"].Select(f => f[1]).ToList();
            var ingreso = lista.Single(m => (string)m["concepto"] == "T14 INGRESO");
            // An income fills ingresos and leaves salidas at 0; an expense does the reverse.
            Assert.Equal(80.50m, (decimal)ingreso["ingresos"]);
            Assert.Equal(0m, (decimal)ingreso["salidas"]);
            Assert.Equal(20m, (decimal)lista.Single(m => (string)m["concepto"] == "T14 SALIDA")["salidas"]);
            Assert.DoesNotContain(lista, m => (string)m["concepto"] == "T14 SIN TIPO");

            var archivo = Assert.IsType<FileContentResult>(await Programa.Controlador<MovimientoCajaController>(Cajero).ExportMovcaja(null, null));
            // An .xlsx file is a ZIP container, so its bytes begin with "PK".
            Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(archivo.FileContents, 0, 2));
            // A range with no movements still exports, under the user's company.
            var vacio = Assert.IsType<FileContentResult>(await Programa.Controlador<MovimientoCajaController>(Cajero).ExportMovcaja("2001-01-01", "2001-01-01"));
            // The first cell of the first sheet's first row holds the company name.
            Assert.Equal("BELRIVEX DEMO S.A.C.", new NPOI.XSSF.UserModel.XSSFWorkbook(new System.IO.MemoryStream(vacio.FileContents)).GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
        }

        [Fact]
        public async Task ClosingPettyCashClosesTodaysBoxesAndHomeSeesItClosed()
        {
            await AbrirCaja("30");
            await Movimiento("1", "1", "15", "T14 ANTES DEL CIERRE");
            // Column 5 of each row's cell holds the concept, and userdata carries per-group
            // montoIngreso totals.
            var movimientos = Programa.Json(Programa.Controlador<CierreCajaController>(Cajero).ListarMovimiento());
            Assert.Contains(movimientos["rows"], r => (string)r["cell"][5] == "T14 ANTES DEL CIERRE");
            // Uses >= rather than equality, so other income in the same listing, such as that
            // posted by other tests for this cashier, does not break it.
            Assert.True(movimientos["userdata"].Sum(g => (decimal)g["montoIngreso"]) >= 15m);

            // An empty header is enough for the close, which acts on the user's open boxes.
            Assert.True((bool)Mensaje(Programa.Controlador<CierreCajaController>(Cajero).CerrarCaja(new JsonHeader()))["success"]);
            var cajas = Programa.Json(Programa.Controlador<CierreCajaController>(Cajero).Listar());
            Assert.NotEmpty(cajas);
            // Every box the close list returns must be in state "C".
            Assert.All(cajas, c => Assert.Equal("C", (string)c["estadoCaja"]));
            Assert.Equal("0", Aperturado(Cajero));
        }

        [Fact]
        public void BanksAreCreatedEditedAndSearchedByName()
        {
            var bancos = Programa.Controlador<BancosController>();
            Assert.True((bool)Mensaje(bancos.Create(Cabecera("1", new { BancoId = "0", Nombre = "BANCO T14", Descripcion = "PRUEBA" })))["success"]);
            // The list's second argument filters by name, and column 0 of the found row is the
            // bank's id used for the edit.
            var banco = Fila(Programa.Controlador<BancosController>().ListarBandeja(null, "T14"), "BANCO T14");
            Programa.Controlador<BancosController>().Create(Cabecera("2", new { BancoId = (string)banco[0], Nombre = "BANCO T14", Descripcion = "EDITADO" }));
            // Opening the form with "2" and an id loads the saved bank, which shows whether the
            // edit took effect.
            var edicion = Assert.IsType<PartialViewResult>(Programa.Controlador<BancosController>().Create("2", (string)banco[0]));
            Assert.Equal("EDITADO", Assert.IsType<BancoDTO>(edicion.Model).Descripcion);
            // A header without Nombre is rejected with success false.
            Assert.False((bool)Mensaje(Programa.Controlador<BancosController>().Create(Cabecera("1", new { BancoId = "0", Descripcion = "SIN NOMBRE" })))["success"]);
        }

        [Fact]
        public void ChartOfAccountsIsCreatedEditedAndFilteredByCodeAndName()
        {
            Programa.Controlador<PlanContableController>().Create(Cabecera("1", new { PlanContableId = "0", Codigo = "9914", Nombre = "CUENTA T14" }));
            // The list filters by code (first argument) and name (second).
            var cuenta = Fila(Programa.Controlador<PlanContableController>().ListarBandeja("9914", null), "CUENTA T14");
            Programa.Controlador<PlanContableController>().Create(Cabecera("2", new { PlanContableId = (string)cuenta[0], Codigo = "9914", Nombre = "CUENTA T14 EDITADA" }));
            Assert.NotNull(Fila(Programa.Controlador<PlanContableController>().ListarBandeja(null, "T14 EDITADA"), "9914"));
            // Code 9914 with name "OTRA" finds nothing, so the two filters apply together.
            Assert.Null(Fila(Programa.Controlador<PlanContableController>().ListarBandeja("9914", "OTRA"), "9914"));
            // A header lacking PlanContableId and Nombre makes Create throw KeyNotFoundException
            // instead of returning a failure message.
            Assert.Throws<KeyNotFoundException>(() => Programa.Controlador<PlanContableController>().Create(Cabecera("1", new { Codigo = "9915" })));
        }

        private static object CuentaBanco(int id, string numero, string asesor)
        {
            // Bank 1402 lists and reads back as "BBVA". All balances start at "0" unless a test
            // overrides one, and the CCI is derived from the number.
            return new
            {
                CuentaBancoId = id.ToString(), EmpresaId = "1", BancoId = "1402", MonedaId = "1", NumeroCuenta = numero, NumeroCuentaCi = "CCI " + numero,
                SaldoInicial = "0", SaldoActual = "0", TotalCheque = "0", SaldoDisponible = "0", Asesor = asesor, Telefono = "999"
            };
        }

        [Fact]
        public void BankAccountsAreCreatedAndEdited()
        {
            Assert.True((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().Create(Cabecera("1", CuentaBanco(0, "T14-0001", "ASESOR A"))))["success"]);
            var cuenta = Fila(Programa.Controlador<CuentaBancariaController>().ListarCuentas(), "T14-0001");
            // Column 2 of the account list holds the bank name.
            Assert.Equal("BBVA", (string)cuenta[2]);
            Programa.Controlador<CuentaBancariaController>().Create(Cabecera("2", CuentaBanco((int)cuenta[0], "T14-0001", "ASESOR B")));
            var leida = Mensaje(Programa.Controlador<CuentaBancariaController>().GetCuenta((string)cuenta[0]))["data"];
            Assert.Equal("ASESOR B", (string)leida["Asesor"]);
            // GetCuenta returns the bank name in Parametro1 along with the account fields.
            Assert.Equal("BBVA", (string)leida["Parametro1"]);
            var sinBanco = JObject.FromObject(CuentaBanco(0, "T14-0002", "X"));
            sinBanco["BancoId"] = "";
            // Blanking BancoId on an otherwise valid header makes the save fail.
            Assert.False((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().Create(new JsonHeader { EditAction = "1", Header = sinBanco.ToString() }))["success"]);
        }

        [Fact]
        public void BankMovementsMoveTheBalancesAndADeletedOneLeavesTheList()
        {
            Programa.Controlador<CuentaBancariaController>().Create(Cabecera("1", CuentaBanco(0, "T14-MOV", "ASESOR")));
            var cuentaId = (string)Fila(Programa.Controlador<CuentaBancariaController>().ListarCuentas(), "T14-MOV")[0];
            // The lambda captures the cuentaId variable, not its value, so after cuentaId is
            // reassigned below, every later mov targets the second account.
            Func<string, string, object> mov = (tipo, monto) => new { CuentaBancoId = cuentaId, TipoMovimientoId = tipo, MonedaId = "1", FechaMovimiento = Hoy, TipoCambio = "3.75", Monto = monto, Descripcion = "T14 " + tipo };
            Assert.True((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().CreateMov(Cabecera("1", mov("1", "100"))))["success"]);
            Assert.True((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().CreateMov(Cabecera("1", mov("2", "30"))))["success"]);
            var sinFecha = JObject.FromObject(mov("2", "1"));
            sinFecha["FechaMovimiento"] = "";
            // A movement with an empty FechaMovimiento is rejected.
            Assert.False((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().CreateMov(new JsonHeader { EditAction = "1", Header = sinFecha.ToString() }))["success"]);

            // An income raises the current and available balances and an expense lowers both; the opening balance stays.
            var saldos = Mensaje(Programa.Controlador<CuentaBancariaController>().GetCuenta(cuentaId))["data"];
            // Traced: 0 + 100 income − 30 expense = 70 for both the current and the available
            // balance.
            Assert.Equal(new[] { 0m, 70m, 70m }, new[] { (decimal)saldos["SaldoInicial"], (decimal)saldos["SaldoActual"], (decimal)saldos["SaldoDisponible"] });

            // Column 10 holds the amount and column 11 the description, which mov sets to "T14 "
            // plus the type.
            var movimientos = Filas(Programa.Controlador<CuentaBancariaController>().ListarMoviento(cuentaId, Hoy, Hoy));
            Assert.Equal(2, movimientos.Count);
            var cargo = movimientos.Single(m => (string)m[11] == "T14 2");
            Assert.Equal(30m, (decimal)cargo[10]);
            Assert.True((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().EliminarMovimiento((string)cargo[0]))["success"]);
            // With no dates the list shows all of the account's movements, so only the income
            // remains.
            Assert.Equal("T14 1", (string)Filas(Programa.Controlador<CuentaBancariaController>().ListarMoviento(cuentaId, null, null)).Single()[11]);
            // The deleted outflow gives its amount back to the balances.
            saldos = Mensaje(Programa.Controlador<CuentaBancariaController>().GetCuenta(cuentaId))["data"];
            // Traced: 70 + the 30 returned = 100.
            Assert.Equal(new[] { 100m, 100m }, new[] { (decimal)saldos["SaldoActual"], (decimal)saldos["SaldoDisponible"] });

            // An opening balance is taken in once, with the account's first movement, whatever its type.
            var inicial = JObject.FromObject(CuentaBanco(0, "T14-INI", "ASESOR"));
            inicial["SaldoInicial"] = "100";
            Programa.Controlador<CuentaBancariaController>().Create(Cabecera("1", inicial));
            cuentaId = (string)Fila(Programa.Controlador<CuentaBancariaController>().ListarCuentas(), "T14-INI")[0];
            Assert.True((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().CreateMov(Cabecera("1", mov("2", "30"))))["success"]);
            Assert.True((bool)Mensaje(Programa.Controlador<CuentaBancariaController>().CreateMov(Cabecera("1", mov("1", "50"))))["success"]);
            saldos = Mensaje(Programa.Controlador<CuentaBancariaController>().GetCuenta(cuentaId))["data"];
            // Traced: opening 100 − 30 expense = 70, + 50 income = 120, while SaldoInicial stays
            // 100.
            Assert.Equal(new[] { 100m, 120m, 120m }, new[] { (decimal)saldos["SaldoInicial"], (decimal)saldos["SaldoActual"], (decimal)saldos["SaldoDisponible"] });
        }

        [Fact]
        public void ReceivablesLedgerAndCreditLinesAreListed()
        {
            // Relies on seeded data: a receivable for invoice F001-00000001, a credit line for
            // CLIENTES VARIOS with 3500 in column 8, and a ledger row for account 1011 with 1500
            // in column 5.
            Assert.NotNull(Fila(Programa.Controlador<CuentaCobrarController>().ListarBandeja(), "FACTURA F001-00000001 POR COBRAR"));
            var credito = Fila(Programa.Controlador<LineaCreditoController>().ListarBandeja(), "CLIENTES VARIOS");
            Assert.Equal(3500m, (decimal)credito[8]);
            Assert.Contains(Filas(Programa.Controlador<LibroAuxiliarController>().ListarBandeja()), l => (string)l[3] == "1011" && (decimal)l[5] == 1500m);
        }

        private static object Linea(string clave, int cuenta, decimal debe, string haber)
        {
            // Key names take clave as prefix, so "Saldo" gives SaldoItemId and SaldoId and
            // "Asiento" gives AsientoItemId and AsientoId. The debit goes through decimal.ToString
            // in the current culture, while the credit is passed as raw text so a malformed value
            // can be sent.
            return new JObject { { clave + "ItemId", "0" }, { clave + "Id", "0" }, { "PlanContableId", cuenta.ToString() }, { "ValorDebito", debe.ToString() }, { "ValorCredito", haber } };
        }

        [Fact]
        public async Task OpeningBalancesAreSavedWithTheirLinesAndABadLineSavesNothing()
        {
            // A client search by name returns options whose value is the client id.
            Assert.Contains(Mensaje(await Programa.Controlador<SaldoInicialController>().GetCliente("VARIOS"))["data"], c => (int)c["value"] == 1201);
            var cabecera = new { ClienteId = "1201", FechaEmision = "2026-01-02", Descripcion = "SALDO T14" };
            // A balanced pair of lines: 700 debit on account id 1402 and 700 credit on 1408.
            Assert.True((bool)Mensaje(Programa.Controlador<SaldoInicialController>().Create(Cabecera("1", cabecera, new[] { Linea("Saldo", 1402, 700, "0"), Linea("Saldo", 1408, 0, "700") })))["success"]);
            // An empty credit value throws FormatException, and the listing check below shows that
            // neither the header nor its line was saved.
            Assert.Throws<FormatException>(() => Programa.Controlador<SaldoInicialController>().Create(Cabecera("1", new { ClienteId = "1201", FechaEmision = "2026-01-02", Descripcion = "SALDO T14 MAL" }, new[] { Linea("Saldo", 1402, 1, "") })));

            var saldo = Fila(Programa.Controlador<SaldoInicialController>().ListarBandeja(), "SALDO T14");
            // FechaEmision 2026-01-02 is listed as dd/MM/yyyy.
            Assert.Equal("02/01/2026", (string)saldo[4]);
            Assert.Null(Fila(Programa.Controlador<SaldoInicialController>().ListarBandeja(), "SALDO T14 MAL"));
            var lineas = Filas(Programa.Controlador<SaldoInicialController>().ListarItem((string)saldo[0]));
            // Column 2 holds the account code: id 1402 lists as "50" with its debit in column 4,
            // and id 1408 lists as "1011" with its credit in column 5.
            Assert.Equal(700m, (decimal)lineas.Single(l => (string)l[2] == "50")[4]);
            Assert.Equal(700m, (decimal)lineas.Single(l => (string)l[2] == "1011")[5]);

            // Saving the opened balance changes it in place, with the lines posted.
            Assert.True((bool)Mensaje(Programa.Controlador<SaldoInicialController>().Create(Cabecera("2", new { SaldoId = (string)saldo[0], ClienteId = "1201", FechaEmision = "2026-01-03", Descripcion = "SALDO T14 EDITADO" },
                new[] { Linea("Saldo", 1402, 800, "0"), Linea("Saldo", 1408, 0, "800") })))["success"]);
            // The old description no longer appears, and the id stays the same, so the edit did
            // not add a second record.
            Assert.Null(Fila(Programa.Controlador<SaldoInicialController>().ListarBandeja(), "SALDO T14"));
            Assert.Equal((string)saldo[0], (string)Fila(Programa.Controlador<SaldoInicialController>().ListarBandeja(), "SALDO T14 EDITADO")[0]);
            lineas = Filas(Programa.Controlador<SaldoInicialController>().ListarItem((string)saldo[0]));
            Assert.Equal(new[] { 800m, 800m }, new[] { (decimal)lineas.Single(l => (string)l[2] == "1011")[5], (decimal)lineas.Single(l => (string)l[2] == "50")[4] });
        }

        [Fact]
        public async Task JournalEntriesAreSavedWithTheirLinesAndEditedInPlace()
        {
            // A search by document number returns the client with altKey 1501.
            Assert.Contains(Mensaje(await Programa.Controlador<AsientoDiarioController>().GetCliente("20512345678"))["data"], c => (int)c["altKey"] == 1501);
            // The entry balances: 118 debit against 100 + 18 credit.
            Programa.Controlador<AsientoDiarioController>().Create(Cabecera("1", new { ClienteId = "1501", FechaEmision = Hoy, Descripcion = "ASIENTO T14" },
                new[] { Linea("Asiento", 1402, 118, "0"), Linea("Asiento", 1409, 0, "100"), Linea("Asiento", 1406, 0, "18") }));
            var asiento = Fila(Programa.Controlador<AsientoDiarioController>().ListarBandeja(), "ASIENTO T14");
            var lineas = Filas(Programa.Controlador<AsientoDiarioController>().ListarItem((string)asiento[0]));
            // Each of the two amount columns totals 118 across the lines.
            Assert.Equal(118m, lineas.Sum(l => (decimal)l[6]));
            Assert.Equal(118m, lineas.Sum(l => (decimal)l[5]));
            var vista = Assert.IsType<PartialViewResult>(Programa.Controlador<AsientoDiarioController>().Create("2", (string)asiento[0]));
            // Opening the saved entry with "2" loads its client, including the document number.
            Assert.Equal("20512345678", Assert.IsType<AsientoDTO>(vista.Model).ClienteDTO.NumeroDocumento);

            // Saving the opened entry changes it in place, with the lines posted.
            Assert.True((bool)Mensaje(Programa.Controlador<AsientoDiarioController>().Create(Cabecera("2", new { AsientoId = (string)asiento[0], ClienteId = "1501", FechaEmision = Hoy, Descripcion = "ASIENTO T14 EDITADO" },
                new[] { Linea("Asiento", 1402, 50, "0"), Linea("Asiento", 1409, 0, "50") })))["success"]);
            Assert.Null(Fila(Programa.Controlador<AsientoDiarioController>().ListarBandeja(), "ASIENTO T14"));
            Assert.Equal((string)asiento[0], (string)Fila(Programa.Controlador<AsientoDiarioController>().ListarBandeja(), "ASIENTO T14 EDITADO")[0]);
            // After the edit the lines total 50, so the earlier 118 lines are no longer listed for
            // this entry.
            Assert.Equal(50m, Filas(Programa.Controlador<AsientoDiarioController>().ListarItem((string)asiento[0])).Sum(l => (decimal)l[6]));
        }

        [Fact]
        public async Task EveryCjaAndCtScreenOpensInTheRunningApplication()
        {
            // Unlike the tests above, this logs in to the running site and goes through real HTTP
            // requests.
            var sesion = await Sesion.Ingresar();
            foreach (var pantalla in new[] { "CJA/AperturaCaja", "CJA/MovimientoCaja", "CJA/CierreCaja", "CT/AsientoDiario", "CT/Bancos", "CT/CuentaBancaria",
                "CT/CuentaCobrar", "CT/CuentaPagar", "CT/EstadoResultado", "CT/LibroAuxiliar", "CT/LibroMayor", "CT/LineaCredito", "CT/PlanContable",
                "CT/SaldoInicial", "CT/SituacionFinanciera" })
            {
                var respuesta = await sesion.Get(pantalla + "/Bandeja");
                Assert.True(respuesta.IsSuccessStatusCode, pantalla);
                // Each tray page must both succeed and render a heading.
                Assert.Contains("<h2>", await respuesta.Content.ReadAsStringAsync());
            }
            // The form pages are only checked for a success status; the SaldoInicial form is
            // requested in create mode.
            foreach (var forma in new[] { "CJA/AperturaCaja/Create", "CJA/MovimientoCaja/Create", "CT/SaldoInicial/Create?editAction=1", "CT/AsientoDiario/PlanContaEdit" })
            {
                Assert.True((await sesion.Get(forma)).IsSuccessStatusCode, forma);
            }
        }
    }
}
