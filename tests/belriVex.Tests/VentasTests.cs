/*
 * Issues sales documents through the OP controllers taken from Programa. It then checks the
 * database, the controllers' list actions and, for the catalog and the printed reports, the
 * running site over HTTP. Every document a test creates carries its marca in Observacion, so
 * Emitidos reads back only that test's rows. Venta and Nota build the posted JsonHeader, while
 * Saldo and Numero turn stock balances and document codes into numbers to compare.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using belriVex.Domain;
using belriVex.Helpers;
using belriVex.Infra.Data;
using belriVex.Transport;
using belriVex.Web.Areas.OP.Controllers;
using belriVex.Web.Areas.PD.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// OP sales screens (boletas, facturas, notas de venta, punto de venta, notas de crédito y débito) through
    /// their controllers, over the seeded walk-in customer (1201) and products with stock (1201, 1202) and
    /// without a stock balance (1203).
    /// </summary>
    public class VentasTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own marker and never
        /// sees another test's documents.
        /// </summary>
        private readonly string marca = "PRUEBA " + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// 40 plus 7.20 makes 47.20, the same amount as the default line from Lineas, so headers
        /// and lines agree.
        /// </summary>
        private const string Totales = "{\"SubTotal\":\"40\",\"TotalExonerado\":\"0\",\"TotalInafecto\":\"0\",\"Descuento\":\"0\",\"TotalImpuesto\":\"7.20\",\"TotalPedido\":\"47.20\"}";

        private static JToken Json(ActionResult resultado) { return Programa.Json(resultado); }

        /// <summary>
        /// Blocks on the task's Result, so async actions are checked the same way as synchronous
        /// ones.
        /// </summary>
        private static JToken Json(System.Threading.Tasks.Task<ActionResult> resultado) { return Programa.Json(resultado.Result); }

        /// <summary>
        /// When success is false, the server's message becomes the failure text.
        /// </summary>
        private static void Ok(JToken r) { Assert.True((bool)r["success"], (string)r["message"]); }

        private static string J(object o) { return JsonConvert.SerializeObject(o); }

        /// <summary>
        /// Serializes a one-line array. ImporteTotal is quantity times 23.60, so the default
        /// quantity 2 gives 47.20 and 5 gives 118. An OrdenItemId of 0 adds a line, while an
        /// existing line's id edits it.
        /// </summary>
        private static string Lineas(int bien = 1201, decimal cantidad = 2, int ordenItemId = 0)
        {
            return J(new[] { new { OrdenItemId = ordenItemId, OrdenId = 0, BienServicioId = bien, Descripcion = "", TipoImpuestoId = 1, UnidadMedidaId = 1, MarcaId = 1,
                Cantidad = cantidad, ValorUnitario = 23.60m, PorcentajeDescuento = 0, ValorDescuento = 0, ImporteDescuento = 0, ImporteTotal = cantidad * 23.60m } });
        }

        private static int Serie(string numero)
        {
            // Single throws when no series, or more than one, has this number.
            using (var contexto = new ApplicationDbContext()) { return contexto.Serie.Single(x => x.NumeroSerie == numero).SerieId; }
        }

        /// <summary>The header the sales forms post (Boleta, Factura and Nota de venta read the same fields).</summary>
        private JsonHeader Venta(string serie, int documentoId, string lineas = null, string cuotas = null, int ordenId = 0)
        {
            var cabecera = new { OrdenId = ordenId, SerieId = Serie(serie), Codigo = "", NumeroOrdenCompra = "", NumeroCotizacion = "", ClienteId = 1201, FechaEmision = "2026-12-14",
                FechaEntrega = "2026-12-14", DocumentoComercialId = documentoId, TipoMovimientoId = 2, TipoOperacionId = 1, MonedaId = 1, TipoPrecioId = 1, FormaPagoId = 1201,
                ImpuestoId = 102, Observacion = marca, DireccionId = "", Formato = "A4", TipoCambio = "3.75" };
            // EditAction 2 edits the order that ordenId names, and 1 creates a new one. When no
            // lines are given, the default line is sent.
            return new JsonHeader { EditAction = ordenId > 0 ? "2" : "1", Header = J(cabecera), Detail = Totales, Row = lineas ?? Lineas(), Form = cuotas };
        }

        private JsonHeader Nota(string serie, int documentoId, int ordenPadreId, int tipoNotaId)
        {
            // OrdenPadreId links the note to the document it amends.
            var cabecera = new { OrdenId = 0, SerieId = Serie(serie), Codigo = "", NumeroDocumento = "F001", OrdenPadreId = ordenPadreId, ClienteId = 1201, FechaEmision = "2026-12-14",
                FechaEntrega = "2026-12-14", DocumentoComercialId = documentoId, TipoNotaId = tipoNotaId, MonedaId = 1, FormaPagoId = 1201, ImpuestoId = 102, Direccion = "-",
                Observacion = marca, Formato = "A4", TipoCambio = "3.75" };
            return new JsonHeader { EditAction = "1", Header = J(cabecera), Detail = Totales, Row = Lineas() };
        }

        /// <summary>The documents this test issued, oldest first.</summary>
        private List<Orden> Emitidos()
        {
            // Ordering by OrdenId puts the documents in creation order, which the tests index
            // into.
            using (var contexto = new ApplicationDbContext()) { return contexto.Orden.Where(x => x.Observacion == marca).OrderBy(x => x.OrdenId).ToList(); }
        }

        private static decimal Saldo(int bien)
        {
            using (var contexto = new ApplicationDbContext()) { return contexto.MovimientoAlmacenSaldo.Where(x => x.BienServicioId == bien && x.AlmacenId == 1).Sum(x => x.CantidadSaldo); }
        }

        /// <summary>
        /// Reads the number after the first hyphen, so a code such as B001-0042 gives 42 and
        /// leading zeros do not matter.
        /// </summary>
        private static int Numero(string codigo) { return int.Parse(codigo.Substring(codigo.IndexOf('-') + 1)); }

        [Fact]
        public void BoletasSeNumeranPorSerieSeListanYSeEditan()
        {
            var c = Programa.Controlador<BoletaVentaController>();
            Ok(Json(c.Create(Venta("B001", 2))));
            Ok(Json(c.Create(Venta("B001", 2))));
            var boletas = Emitidos();
            Assert.All(boletas, b => Assert.StartsWith("B001-", b.Codigo));
            // Two creates in a row take consecutive numbers of the series.
            Assert.Equal(Numero(boletas[0].Codigo) + 1, Numero(boletas[1].Codigo));

            // Filtering the list by the exact code leaves one row, which is read from its cell
            // object.
            var fila = Json(c.ListarBandeja(boletas[1].Codigo, null, null, null))["data"].Single()["cell"];
            Assert.Equal("CLIENTES VARIOS", (string)fila["Cliente"]);
            Assert.Equal("P", (string)fila["EstadoLetra"]);
            Assert.Equal(47.20m, (decimal)fila["TotalPedido"]);
            var linea = Json(c.ListarItem(boletas[1].OrdenId.ToString()))["data"].Single()["cell"];
            Assert.Equal("V00001", (string)linea["Codigo"]);

            // Create with 2 and an id answers with the editor as a partial view, whose model is
            // the stored order.
            var editor = Assert.IsType<PartialViewResult>(c.Create("2", boletas[1].OrdenId.ToString()).Result);
            Assert.Equal(boletas[1].Codigo, ((OrdenDTO)editor.Model).Codigo);
            var edicion = Venta("B001", 2, Lineas(1201, 5, (int)linea["OrdenItemId"]), null, boletas[1].OrdenId);
            // The header total follows the new line: 5 times 23.60 is 118.
            edicion.Detail = Totales.Replace("47.20", "118");
            Ok(Json(c.Create(edicion)));
            Assert.Equal(5m, (decimal)Json(c.ListarItem(boletas[1].OrdenId.ToString()))["data"].Single()["cell"]["Cantidad"]);
            Assert.Equal(118m, (decimal)Json(c.ListarBandeja(boletas[1].Codigo, null, null, null))["data"].Single()["cell"]["TotalPedido"]);

            // A due date left empty takes the emission date.
            var sinVencimiento = Venta("B001", 2);
            sinVencimiento.Header = sinVencimiento.Header.Replace("\"FechaEntrega\":\"2026-12-14\"", "\"FechaEntrega\":\"\"");
            Ok(Json(c.Create(sinVencimiento)));
            Assert.Equal(new DateTime(2026, 12, 14), Emitidos().Last().FechaEntrega.Date);
        }

        [Fact]
        public void LasCuotasSeRepartenYSeGuardanConLaBoleta()
        {
            var c = Programa.Controlador<BoletaVentaController>();
            // For these arguments, the installment plan comes back as two equal installments of
            // 50, each with FormaVentaId 1201.
            var cuotas = (List<FormaCancelacionDTO>)Assert.IsType<PartialViewResult>(c.FormaPagosDetalle("1201", "100", "1")).Model;
            Assert.Equal(new[] { 50m, 50m }, cuotas.Select(x => x.ValorTotal));
            Assert.All(cuotas, x => Assert.Equal(1201, x.FormaVentaId));

            // The Form fields are prefixed with the installment number, 1_ and 2_. The two values,
            // 20 and 27.20, add up to the 47.20 total.
            Ok(Json(c.Create(Venta("B001", 2, null, J(new Dictionary<string, string> {
                { "1_FormaPagoId", "1201" }, { "1_FormaVentaId", "1201" }, { "1_FechaVencimiento", "2026-12-14" }, { "1_ValorTotal", "20" }, { "1_Cantidad", "2" },
                { "2_FormaPagoId", "1201" }, { "2_FormaVentaId", "1" }, { "2_FechaVencimiento", "2027-01-14" }, { "2_ValorTotal", "27.20" }, { "2_Cantidad", "2" } })))));
            var guardadas = (IEnumerable<FormaCancelacionDTO>)Assert.IsType<PartialViewResult>(c.FormaCancelacion(Emitidos().Single().OrdenId.ToString())).Model;
            // The values are sorted before comparing, so the stored order is not relied on.
            Assert.Equal(new[] { 20m, 27.20m }, guardadas.Select(x => x.ValorTotal).OrderBy(x => x));
        }

        [Fact]
        public void SinSaldoDeStockOSinSerieNoSeVendeYNoSeGastaNumero()
        {
            var c = Programa.Controlador<NotaVentaController>();
            decimal antes = Saldo(1201);
            Ok(Json(c.Create(Venta("N001", 1201, Lineas(1201, 3)))));
            // A sale of 3 takes exactly 3 off the balance.
            Assert.Equal(antes - 3, Saldo(1201));

            var sinStock = Json(c.Create(Venta("N001", 1201, Lineas(1203))));
            Assert.False((bool)sinStock["success"]);
            Assert.Contains("no tiene stock suficiente", (string)sinStock["message"]);

            // Sends the same header with SerieId 0, which the server refuses because it finds no
            // series counter.
            var sinSerie = new JsonHeader { EditAction = "1", Header = Venta("N001", 1201).Header.Replace("\"SerieId\":" + Serie("N001"), "\"SerieId\":0"), Detail = Totales, Row = Lineas() };
            var respuesta = Json(c.Create(sinSerie));
            Assert.False((bool)respuesta["success"]);
            Assert.Contains("correlativo de la serie", (string)respuesta["message"]);

            Ok(Json(c.Create(Venta("N001", 1201))));
            var notas = Emitidos();
            // Only the first and last sales were stored, and their numbers are consecutive, so the
            // two refused sales consumed no number.
            Assert.Equal(2, notas.Count);
            Assert.Equal(Numero(notas[0].Codigo) + 1, Numero(notas[1].Codigo));
            Assert.Equal(2, Json(c.ListarBandeja(null, null, null, null))["rows"].Count(x => notas.Any(n => n.Codigo == (string)x["cell"]["Codigo"])));

            // Two lines of one product each take their own quantity off the stock.
            decimal previo = Saldo(1201);
            // Trimming the brackets off two one-line arrays and joining them gives a two-line
            // array for the same product. 2 plus 3 makes 5 off the stock.
            Ok(Json(c.Create(Venta("N001", 1201, "[" + Lineas(1201, 2).Trim('[', ']') + "," + Lineas(1201, 3).Trim('[', ']') + "]"))));
            Assert.Equal(previo - 5, Saldo(1201));
        }

        [Fact]
        public void FacturaSeEmiteSeListaYSeExportaAExcel()
        {
            var c = Programa.Controlador<FacturaVentaController>();
            Ok(Json(c.Create(Venta("F001", 1))));
            var factura = Emitidos().Single();
            Assert.StartsWith("F001-", factura.Codigo);
            Assert.Equal("CLIENTES VARIOS", (string)Json(c.ListarBandeja(factura.Codigo, null, null, null))["rows"].Single()["cell"]["Cliente"]);
            var libro = Assert.IsType<FileContentResult>(c.ExportFactura().Result);
            // An Excel workbook is a ZIP package, whose bytes begin with PK.
            Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(libro.FileContents, 0, 2));

            // The form's due date may be left empty: the invoice then falls due on its emission date.
            var sinVencimiento = Venta("F001", 1);
            sinVencimiento.Header = sinVencimiento.Header.Replace("\"FechaEntrega\":\"2026-12-14\"", "\"FechaEntrega\":\"\"");
            Ok(Json(c.Create(sinVencimiento)));
            Assert.Equal(new DateTime(2026, 12, 14), Emitidos().Last().FechaEntrega.Date);
        }

        /// <summary>Balance sales and OP invoices of a series draw from one counter: never the same number.</summary>
        [Fact]
        public void VentaDeSaldoYFacturaNoCompartenNumero()
        {
            var saldo = new { VentaSaldoId = 0, DocumentoComercialId = 1, SerieId = Serie("F001"), MonedaId = 1, FormaPagoId = 101, FechaEmision = "2026-12-14",
                FechaVecimiento = "2026-12-14", ClienteId = 1201, Direccion = "-", DireccionId = 0, Descripcion = marca, Observacion = "", SubTotal = "100", Descuento = "0", TotalPedido = "118" };
            // Reads the number of the latest balance sale this test made.
            Func<int> ultimoSaldo = () => { using (var contexto = new ApplicationDbContext()) { return Numero(contexto.VentaSaldo.Where(x => x.Descripcion == marca).OrderByDescending(x => x.VentaSaldoId).First().Codigo); } };
            Func<JToken> venderSaldo = () => Json(Programa.Controlador<VentaSaldoController>().Create(new JsonHeader { EditAction = "1", Header = J(saldo), Form = J(saldo) }));
            // The first balance sale gives a number issued before the invoice.
            Ok(venderSaldo());
            int antes = ultimoSaldo();
            Ok(Json(Programa.Controlador<FacturaVentaController>().Create(Venta("F001", 1))));
            Ok(venderSaldo());
            int factura = Numero(Emitidos().Single().Codigo);
            // The invoice number must fall strictly between the numbers of the two balance sales.
            // With one shared counter, balance sale 10, invoice 11 and balance sale 12 pass.
            Assert.InRange(factura, antes + 1, ultimoSaldo() - 1);
        }

        [Fact]
        public void NotasDeCreditoYDebitoSobreUnaFacturaNoMuevenStock()
        {
            Ok(Json(Programa.Controlador<FacturaVentaController>().Create(Venta("F001", 1))));
            var factura = Emitidos().Single();
            var nc = Programa.Controlador<NotaCreditoController>();
            // The invoice must appear among the documents a credit note can amend.
            Assert.Contains(Json(nc.ListarDocumento(factura.Codigo, null))["rows"], r => (int)r["fe"]["Id"] == factura.OrdenId);
            var origen = Json(nc.GetDocumentos(factura.OrdenId.ToString()))["data"];
            Assert.Equal(1201, (int)origen["Order"]["ClienteId"]);
            Assert.Equal(1201, (int)origen["Detail"].Single()["BienServicioId"]);

            decimal antes = Saldo(1201);
            Ok(Json(nc.Create(Nota("FC01", 3, factura.OrdenId, 1201))));
            Ok(Json(Programa.Controlador<NotaDebitoController>().Create(Nota("FD01", 4, factura.OrdenId, 1203))));
            // Neither note changed the stock of the invoiced product.
            Assert.Equal(antes, Saldo(1201));
            // Skip(1) leaves out the invoice, which is the first document.
            var notas = Emitidos().Skip(1).ToList();
            Assert.StartsWith("FC01-", notas[0].Codigo);
            Assert.StartsWith("FD01-", notas[1].Codigo);
            Assert.Equal("ANULACIÓN DE LA OPERACIÓN", (string)Json(nc.ListarBandeja(notas[0].Codigo, null, null, null))["rows"].Single()["fe"]["NotaCreditoTex"]);
            Assert.Equal("INTERESES POR MORA", (string)Json(Programa.Controlador<NotaDebitoController>().ListarBandeja(notas[1].Codigo, null, null, null))["rows"].Single()["cell"]["TipoNota"]);
        }

        [Fact]
        public void PuntoDeVentaLlevaElCarritoEnSesionYCobra()
        {
            // Products created in MG and imported stand in the warehouse beside the seeded ones.
            var creado = JObject.FromObject(MaestrosTests.Bien(0, "ACEITE DE OLIVA " + marca));
            creado["TipoAfectacion"] = "10";
            Ok(Json(Programa.Controlador<belriVex.Web.Areas.MG.Controllers.BienServicioController>().Create(new JsonHeader { EditAction = "1", Header = creado.ToString() })));
            // A second product enters through the service's import with price 12, so the catalog
            // shows products from both creation paths.
            Programa.Servicio<belriVex.Service.IBienServicioService>().InsertarBienServicio(new List<BienServicioDTO> { new BienServicioDTO { Descripcion = "ACEITE DE COCO " + marca,
                UnidadMedida = "UND", TipoAfectacion = "10", Moneda = "PEN", MarcaId = 1, PrecioVenta = 12, FechaCreacion = DateTime.Now, FechaModificacion = DateTime.Now } }, 1);
            // The catalog is read from the running site, with a signed-in session of its own.
            var catalogo = Sesion.Ingresar().Result.Json("OP/VentaRapida/ListarBienPrecio", new Dictionary<string, string> { { "query", "ACEITE" }, { "impuestoId", "102" } }).Result;
            Assert.Contains(catalogo["data"], p => (int)p["BienServicioId"] == 1202 && ((string)p["Imagen"]).Contains("RouteImagen"));
            Assert.Contains(catalogo["data"], p => (string)p["Descripcion"] == "ACEITE DE OLIVA " + marca);
            Assert.Contains(catalogo["data"], p => (string)p["Descripcion"] == "ACEITE DE COCO " + marca && (decimal)p["ValorUnitario"] == 12m);
            var c = Programa.Controlador<VentaRapidaController>();
            Assert.IsType<PartialViewResult>(c.Bandeja());
            Json(c.VenderProducto(1202, 0, "102"));
            Json(c.VenderProducto(1201, 0, "102"));
            // After these calls the line for 1202 holds quantity 3; removing 1201 leaves it as the
            // only item, as the next assertion shows.
            Json(c.VenderProducto(1202, 3, "102"));
            var item = Json(c.RemoveItem(1201))["data"].Single();
            Assert.Equal(3, (int)item["Cantidad"]);
            // Sets the price of 1202 to 10, so the cart totals 3 times 10, which is 30.
            Assert.Equal(10m, (decimal)Json(c.PrecioProducto(1202, "10"))["data"].Single()["ValorUnitario"]);
            var pago = Json(c.JsonPayment("102"))["data"];
            Assert.Equal(30m, (decimal)pago["ImporteTotal"]);
            // The taxable part is 25.42; the header below adds 4.58 of tax to reach 30.
            Assert.Equal(25.42m, (decimal)pago["TotalGravada"]);

            var cabecera = new { Codigo = "", Tabla = "0026", TipoCambio = "3.75", DocumentoComercial = "900", SerieId = Serie("N001"), ClienteId = 1201, Direccion = marca,
                FormaPagoId = 1201, MonedaId = 1, Formato = "TC", SubTotal = 25.42, Descuento = 0, TotalImpuesto = 4.58, TotalPedido = 30 };
            // Cart fields are keyed by row index and field name. The brand and unit come from the
            // cart line read above.
            var carrito = new Dictionary<string, object> { { "0.BienServicioId", 1202 }, { "0.MarcaId", item["MarcaId"] }, { "0.UnidadMedidaId", item["UnidadMedidaId"] },
                { "0.ValorUnitario", 10 }, { "0.Cantidad", 3 } };
            var venta = Json(c.Create(new JsonHeader { EditAction = "1", Header = J(cabecera), Detail = "{\"ImpuestoId\":\"102\"}", Form = J(carrito) }));
            Ok(venta);
            using (var contexto = new ApplicationDbContext())
            {
                int id = (int)venta["data"]["IdVenta"];
                var orden = contexto.Orden.Include("OrdenItem").Single(x => x.OrdenId == id);
                Assert.StartsWith("N001-", orden.Codigo);
                Assert.Equal(30m, orden.OrdenItem.Single().ImporteTotal);
            }
            // Delete clears the cart, so the session key listPos reads as null afterwards.
            Json(c.Delete());
            Assert.Null(c.Session["listPos"]);
        }

        /// <summary>
        /// The printed documents (the running application: the reports read its files) show their number,
        /// customer and total in every format; the notes come from the billing gateway or, when it has none, locally.
        /// </summary>
        [Fact]
        public void LosImpresosMuestranNumeroClienteYTotal()
        {
            // The prints are taken from the running site, so every document here is created there
            // too, with the same headers as the controller tests.
            var sesion = Sesion.Ingresar().Result;
            Func<string, JsonHeader, JToken> grabar = (url, d) => sesion.Json(url, new Dictionary<string, string> {
                { "EditAction", d.EditAction }, { "Header", d.Header }, { "Detail", d.Detail }, { "Row", d.Row } }).Result;
            Ok(grabar("OP/BoletaVenta/Create", Venta("B001", 2)));
            Ok(grabar("OP/FacturaVenta/Create", Venta("F001", 1)));
            Ok(grabar("OP/NotaVenta/Create", Venta("N001", 1201)));
            var emitidos = Emitidos();
            Ok(grabar("OP/NotaCredito/Create", Nota("FC01", 3, emitidos[1].OrdenId, 1201)));
            Ok(grabar("OP/NotaDebito/Create", Nota("FD01", 4, emitidos[1].OrdenId, 1203)));
            emitidos = Emitidos();
            // Each entry gives the controller, an index into emitidos, the print format and, for
            // notes, a text the print must contain. Index 0 is the boleta, 1 the invoice, 2 the
            // sales note, and 3 and 4 the notes on the invoice. VentaRapida prints the sales note.
            var impresos = new[] { "BoletaVenta:0:TC", "BoletaVenta:0:A4", "BoletaVenta:0:A5", "FacturaVenta:1:A4", "FacturaVenta:1:A5", "NotaVenta:2:A4", "NotaVenta:2:TC",
                "NotaCredito:3:A4:NOTA DE CREDITO", "NotaDebito:4:A4:NOTA DE DEBITO", "NotaCredito:3:TC:NOTA DE CREDITO", "NotaDebito:4:TC:NOTA DE DEBITO", "VentaRapida:2:TC" };
            foreach (var impreso in impresos)
            {
                var p = impreso.Split(':');
                var orden = emitidos[int.Parse(p[1])];
                var respuesta = sesion.Get("OP/" + p[0] + "/Reporte?ordenId=" + orden.OrdenId + "&requestId=&format=" + p[2] + "&formato=" + p[2]).Result;
                var texto = TextoPdf(respuesta.Content.ReadAsByteArrayAsync().Result);
                // Every document was posted with the 47.20 totals. The extracted text goes into
                // the failure message to show what was printed.
                Assert.True(texto.Contains(orden.Codigo) && texto.Contains("CLIENTES VARIOS") && texto.Contains("47.20") && (p.Length < 4 || texto.Contains(p[3])), impreso + ": " + texto);
            }
        }

        private static string TextoPdf(byte[] pdf)
        {
            // The PDF is written to a temporary file for the external text extractor to read.
            var archivo = Path.GetTempFileName();
            File.WriteAllBytes(archivo, pdf);
            var proceso = Process.Start(new ProcessStartInfo("pdftotext", "\"" + archivo + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
            // Standard output is read to the end before waiting for exit, so a full output pipe
            // cannot block the child process.
            var texto = proceso.StandardOutput.ReadToEnd();
            proceso.WaitForExit();
            // The temporary file is removed once the text has been read.
            File.Delete(archivo);
            return texto;
        }
    }
}
