/*
 * Exercises the OP area's quotation, sales order, purchase request, purchase order, purchase and
 * remission guide screens. Tests call controllers made by Programa.Controlador, read their JSON
 * through Programa.Json, and fetch PDF reports through a logged-in session to the running
 * application. Each test instance inserts its own customer and product, tagged with a random
 * eight-character marca. Because of that tag, Fila finds exactly the rows that instance created.
 * Cabecera, Lineas and Documento assemble the JsonHeader the forms post. Tests that take stock out
 * of warehouse 1 first call Compra so that the product is on hand.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Helpers;
using belriVex.Transport;
using belriVex.Web.Areas.OP.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// OP screens of purchasing, quotations, sales orders and remission guides, through their controllers.
    /// </summary>
    public class ComprasTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets its own tag,
        /// customer and product, and its listings don't see the rows of other tests.
        /// </summary>
        private readonly string marca = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        private readonly int clienteId;
        private readonly int bienId;

        /// <summary>
        /// Inserts the customer, the product and the product's link to warehouse 1, then saves them
        /// with one SaveChanges. The product's Codigo (the first six characters of marca) and
        /// CodigoComercial differ from test to test.
        /// </summary>
        public ComprasTests()
        {
            using (var contexto = new ApplicationDbContext())
            {
                var cliente = contexto.Cliente.Add(new Cliente { RazonSocial = "FERRETERÍA " + marca + " S.A.C.", NumeroDocumento = "20512345678", NombreVia = "AV. PERÚ 123", DocumentoIdentidadId = 2, EmpresaId = 1, TipoCliente = "P", FechaModificacion = DateTime.Now });
                var bien = contexto.BienServicio.Add(new BienServicio { Codigo = marca.Substring(0, 6), CodigoComercial = "775" + marca, Descripcion = "TORNILLO " + marca, MarcaId = 1, UnidadMedidaId = 1, TipoImpuestoId = 1, Estado = "A", FechaCreacion = DateTime.Now, FechaModificacion = DateTime.Now, UsuarioCreacionId = 1, UsuarioModificacionId = 1 });
                // Refers to the product entity rather than to its id, because the id doesn't exist
                // until SaveChanges assigns it.
                contexto.BienAlmacen.Add(new BienAlmacen { BienServicio = bien, AlmacenId = 1, MonedaId = 1, FechaCreacion = DateTime.Now, FechaModificacion = DateTime.Now, UsuarioCreacionId = 1, UsuarioModificacionId = 1 });
                contexto.SaveChanges();
                // The keys are read only after SaveChanges, when the database has filled them in.
                clienteId = cliente.ClienteId;
                bienId = bien.BienServicioId;
            }
        }

        private static JToken Json(ActionResult resultado) { return Programa.Json(resultado); }

        /// <summary>
        /// Blocks on the task's Result so that tests stay synchronous.
        /// </summary>
        private static JToken Json(System.Threading.Tasks.Task<ActionResult> resultado) { return Programa.Json(resultado.Result); }

        /// <summary>
        /// Fails with the controller's own message as the assertion text, so a refused save shows
        /// why it was refused.
        /// </summary>
        private static void Ok(JToken r) { Assert.True((bool)r["success"], (string)r["message"]); }

        private static string J(object o) { return JsonConvert.SerializeObject(o); }

        /// <summary>
        /// Sent unchanged as both Detail and Form for every document. SubTotal 20 is the default
        /// line of 10 units at 2. TotalImpuesto is 3.6, and MontoTotal is 20 + 3.6 = 23.6. Edits
        /// with other quantities still post these totals.
        /// </summary>
        private const string Totales = "{\"SubTotal\":\"20\",\"Descuento\":\"0\",\"TotalExonerado\":\"0\",\"TotalInafecto\":\"0\",\"TotalImpuesto\":\"3.6\",\"MontoTotal\":\"23.6\",\"TotalPedido\":\"23.6\"}";

        /// <summary>The header fields the document forms post (as the views send them).</summary>
        private object Cabecera(int id = 0, string observacion = "PRUEBA", string cliente = null)
        {
            // One header object carries every form's id field, with CotizacionRequerimientoId and
            // OrdenCompraId both set to id, so it serves all the document screens. A null cliente
            // falls back to this test's customer, while "" posts an empty customer.
            // NumeroDocReferencia carries marca.
            return new
            {
                CotizacionRequerimientoId = id, OrdenCompraId = id, Codigo = "", SerieId = 0, AlmacenId = 1, DocumentoComercialId = 0,
                FechaEmision = "2026-12-14", FechaEntrega = "2026-12-20", ClienteId = cliente ?? clienteId.ToString(), ContactoId = "", DireccionId = "",
                FormaPagoId = 101, MonedaId = 1, TipoPrecioId = 1, ImpuestoId = 101, TipoCambio = "3.75", Observacion = observacion,
                NumeroCotizacion = "", NumeroOrdenCompra = "", NumeroDocReferencia = "F001-" + marca, Direccion = "AV. PERÚ 123", LugarEntregaId = "1",
                ConceptoMovimientoId = 101, TipoDocumentoId = "1"
            };
        }

        /// <summary>
        /// Returns a JSON array with one line for this test's product at unit value 2, with
        /// ImporteTotal = cantidad × 2 (10 → 20). A lineaId of 0 adds a new line, and an existing
        /// line's id edits it. The lotes JSON rides along as a string in RowsLst.
        /// </summary>
        private string Lineas(decimal cantidad = 10, int lineaId = 0, string lotes = "", int documentoId = 0)
        {
            return J(new[] { new { CotizacionRequerimientoBienId = lineaId, CotizacionRequerimientoId = documentoId, OrdenCompraBienId = lineaId, OrdenCompraId = documentoId, GuiaRemisionBienId = lineaId, OrdenItemId = 0, OrdenId = 0,
                BienServicioId = bienId, UnidadMedidaId = 1, MarcaId = 1, TipoImpuestoId = 1, Descripcion = "TORNILLO " + marca, Cantidad = cantidad, ValorUnitario = 2,
                PorcentajeDescuento = 0, ValorDescuento = 0, ImporteDescuento = 0, ImporteTotal = cantidad * 2, RowsLst = lotes } });
        }

        private JsonHeader Documento(string editAction, object cabecera, string lineas = null)
        {
            // EditAction "1" creates a document and "2" edits one, as the tests use them. The
            // totals are the fixed Totales, and Row defaults to the ten-unit line.
            return new JsonHeader { EditAction = editAction, Header = J(cabecera), Detail = Totales, Form = Totales, Row = lineas ?? Lineas() };
        }

        /// <summary>The text of the PDF an action of the running application returns (its default logo is a file of the web application).</summary>
        private static string TextoPdf(string url)
        {
            // Logs in, downloads the report bytes into a temp file and runs pdftotext with "-" so
            // the text goes to standard output, which needs pdftotext on the PATH. Output is read
            // to the end before WaitForExit, because waiting first can block once the pipe buffer
            // fills.
            var archivo = Path.GetTempFileName();
            File.WriteAllBytes(archivo, Sesion.Ingresar().Result.Get(url).Result.Content.ReadAsByteArrayAsync().Result);
            var proceso = Process.Start(new ProcessStartInfo("pdftotext", "\"" + archivo + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
            var texto = proceso.StandardOutput.ReadToEnd();
            proceso.WaitForExit();
            File.Delete(archivo);
            return texto;
        }

        /// <summary>
        /// Reads the grid shape rows[].cell and takes the single row whose text contains marca.
        /// Single throws on zero or several matches, so each lookup also proves that the document
        /// is listed exactly once.
        /// </summary>
        private JToken Fila(JToken listado) { return listado["rows"].Select(r => r["cell"]).Single(c => c.ToString().Contains(marca)); }

        private int Id(JToken fila, string campo) { return (int)fila[campo]; }

        /// <summary>
        /// Resolves a series number such as "CT01" to its SerieId. First throws if no such series
        /// exists.
        /// </summary>
        private static int Serie(string numero) { using (var contexto = new ApplicationDbContext()) { return contexto.Serie.First(s => s.NumeroSerie == numero).SerieId; } }

        private int Cotizacion(CotizacionController c)
        {
            // A JObject is used because an anonymous object's SerieId can't be overwritten.
            var cab = JObject.FromObject(Cabecera()); cab["SerieId"] = Serie("CT01");
            Ok(Json(c.Create(Documento("1", cab))));
            // Create doesn't return the new id, so the id is taken from the listing filtered by
            // marca.
            return Id(Fila(Json(c.ListarBandeja(null, null, marca, null))), "CotizacionRequerimientoId");
        }

        [Fact]
        public void CotizacionSeRegistraNumeradaSeEditaYListaSusLineas()
        {
            var c = Programa.Controlador<CotizacionController>();
            int id = Cotizacion(c);
            var fila = Fila(Json(c.ListarBandeja(null, null, marca, null)));
            Assert.StartsWith("CT01-", (string)fila["Codigo"]);
            Assert.Equal(23.6m, (decimal)fila["Total"]);
            var linea = Json(c.ListarItem(id.ToString()))["rows"].Single()["cell"];
            // Edits the stored line by its CotizacionRequerimientoBienId, changing the quantity
            // from 10 to 5.
            var editada = Documento("2", Cabecera(id, "EDITADA"), Lineas(5, (int)linea["CotizacionRequerimientoBienId"], "", id));
            Ok(Json(c.Create(editada)));
            // A fresh controller reads the edit form, so the values come from what was saved.
            var vista = (CotizacionRequerimientoDTO)((PartialViewResult)Programa.Controlador<CotizacionController>().Create("2", id.ToString())).Model;
            Assert.Equal("EDITADA", vista.Observacion);
            // The edit posted SerieId 0, so this proves that editing keeps the stored CT01 series.
            Assert.Equal(Serie("CT01"), vista.SerieId);
            Assert.Equal(5m, vista.Cantidad);
            Assert.Equal(5m, (decimal)Json(c.ListarDetalle(id.ToString()))["rows"].Single()["cell"]["Cantidad"]);
        }

        [Fact]
        public void CotizacionSeConvierteEnFacturaYOrdenDePedidoPrellenadas()
        {
            var c = Programa.Controlador<CotizacionController>();
            int id = Cotizacion(c);
            var codigo = (string)Fila(Json(c.ListarBandeja(null, null, marca, null)))["Codigo"];
            // Facturar and OrdenPedido each build a pre-filled form. Both must carry the
            // quotation's code in NumeroCotizacion, and the invoice must keep its total of 23.6.
            var factura = (OrdenDTO)((PartialViewResult)c.Facturar("1", id.ToString())).Model;
            Assert.Equal(codigo, factura.NumeroCotizacion);
            Assert.Equal(23.6m, factura.TotalPedido);
            var pedido = (OrdenCompraDTO)((PartialViewResult)c.OrdenPedido("1", id.ToString())).Model;
            Assert.Equal(codigo, pedido.NumeroCotizacion);
            // The customer dropdown the order form leaves in ViewBag holds only the quotation's
            // customer.
            Assert.Equal(clienteId.ToString(), ((System.Collections.Generic.List<SelectListItem>)c.ViewBag.ListarCliente).Single().Value);
        }

        [Fact]
        public void CotizacionSeImprimeEnPdfConNumeroClienteYTotal()
        {
            var c = Programa.Controlador<CotizacionController>();
            int id = Cotizacion(c);
            var texto = TextoPdf("OP/Cotizacion/Reporte?cotizacionRequerimientoId=" + id);
            Assert.Contains((string)Fila(Json(c.ListarBandeja(null, null, marca, null)))["Codigo"], texto);
            Assert.Contains(marca, texto);
            // The total is printed with two decimals, as "23.60".
            Assert.Contains("23.60", texto);
        }

        [Fact]
        public void DocumentoSinClienteNoSeGraba()
        {
            var c = Programa.Controlador<CotizacionController>();
            // An empty ClienteId must be refused. The empty listing afterwards shows that nothing
            // was saved.
            var r = Json(c.Create(Documento("1", Cabecera(cliente: ""))));
            Assert.False((bool)r["success"]);
            Assert.Empty(Json(c.ListarBandeja(null, null, marca, null))["rows"]);
        }

        private int Pedido(OrdenPedidoController c, string numeroCotizacion = "")
        {
            // Orders post DocumentoComercialId 103. NumeroCotizacion links the order to a
            // quotation by its code, and it is empty when the order stands alone.
            var cab = JObject.FromObject(Cabecera()); cab["DocumentoComercialId"] = 103; cab["NumeroCotizacion"] = numeroCotizacion;
            Ok(Json(c.Create(Documento("1", cab))));
            // This controller's listing uses camelCase keys, such as ordenCompraId and codigo.
            return (int)Fila(Json(c.ListarBandeja(null, null, marca, null)))["ordenCompraId"];
        }

        [Fact]
        public void OrdenDePedidoSeRegistraConSuContadorYSeEdita()
        {
            var c = Programa.Controlador<OrdenPedidoController>();
            // The product search finds the product by its description and reports unit 1, the unit
            // it was created with.
            Assert.Equal(1, (int)Fila(Json(c.ListarProducto(null, null, "TORNILLO " + marca)))["unidadMedidaId"]);
            int id = Pedido(c);
            var fila = Fila(Json(c.ListarBandeja(null, null, marca, null)));
            Assert.StartsWith("OP01-", (string)fila["codigo"]);
            // Filtering by "A" must not list the newly registered order.
            Assert.Empty(Json(c.ListarBandeja(null, null, marca, "A"))["rows"]);
            var cab = JObject.FromObject(Cabecera(id, "EDITADA")); cab["DocumentoComercialId"] = 103;
            var linea = Json(c.ListarItem(id.ToString()))["rows"].Single()["cell"];
            Ok(Json(c.Create(Documento("2", cab, Lineas(4, (int)linea["ordenCompraBienId"], "", id)))));
            Assert.Equal(4m, (decimal)Json(c.ListarDetalle(id.ToString()))["rows"].Single()["cell"]["cantidad"]);
        }

        [Fact]
        public void OrdenDePedidoDesdeCotizacionSeImprimeYSeConvierteEnBoleta()
        {
            var cot = Programa.Controlador<CotizacionController>();
            int cotId = Cotizacion(cot);
            var codigo = (string)Fila(Json(cot.ListarBandeja(null, null, marca, null)))["Codigo"];
            var c = Programa.Controlador<OrdenPedidoController>();
            // GetCotizacion returns the quotation's header (cab) and lines (det) to pre-fill the
            // order.
            var origen = Json(c.GetCotizacion(cotId.ToString()))["data"];
            Assert.Equal(clienteId, (int)origen["cab"]["clienteId"]);
            Assert.Equal(bienId, (int)origen["det"].Single()["bienServicioId"]);
            int id = Pedido(c, codigo);
            Assert.Equal(23.6m, ((OrdenDTO)((PartialViewResult)c.Facturar("1", id.ToString())).Model).TotalPedido);
            var texto = TextoPdf("OP/OrdenPedido/Reporte?ordenCompraId=" + id);
            Assert.Contains((string)Fila(Json(c.ListarBandeja(null, null, marca, null)))["codigo"], texto);
            Assert.Contains(marca, texto);
            // The pre-filled Boleta posts to the sale's own Create (a sale takes stock: the product is bought first).
            Compra(Programa.Controlador<ComprasController>());
            var b = (OrdenDTO)((PartialViewResult)c.Boleta("1", id.ToString())).Model;
            // Picks the invoice series whose text starts with "B" from the series list Boleta left
            // in ViewBag.
            var serie = ((System.Collections.Generic.IEnumerable<SelectListItem>)c.ViewBag.SerieFacList).Single(x => x.Text.StartsWith("B")).Value;
            // Copies the pre-filled model's fields into the posted header. OrdenCompraId ties the
            // sale to the order.
            var boleta = new JsonHeader { EditAction = "1", Detail = Totales, Row = Lineas(), Header = J(new { OrdenId = 0, Codigo = "", b.OrdenCompraId, b.DocumentoComercialId,
                b.TipoMovimientoId, b.TipoOperacionId, b.TipoPrecioId, NumeroCotizacion = "", b.NumeroOrdenCompra, Formato = "A4", DireccionId = "", SerieId = serie,
                FechaEmision = "2026-12-14", FechaEntrega = "2026-12-14", ClienteId = clienteId, b.Direccion, b.FormaPagoId, b.MonedaId, b.ImpuestoId, TipoCambio = "3.75", Observacion = "" }) };
            Ok(Json(Programa.Controlador<BoletaVentaController>().Create(boleta)));
            // A fresh controller checks that the sale marked the order ATENDIDO.
            Assert.Equal("ATENDIDO", (string)Fila(Json(Programa.Controlador<OrdenPedidoController>().ListarBandeja(null, null, marca, null)))["estadoOperacion"]);
        }

        private int Solicitud(SolicitudCompraController c)
        {
            // Purchase requests post the plain header, with DocumentoComercialId 0.
            Ok(Json(c.Create(Documento("1", Cabecera()))));
            return (int)Fila(Json(c.ListarBandeja(null, null, marca, null)))["OrdenCompraId"];
        }

        [Fact]
        public void SolicitudDeCompraSeRegistraPendienteSeEditaYSeImprime()
        {
            var c = Programa.Controlador<SolicitudCompraController>();
            int id = Solicitud(c);
            var fila = Fila(Json(c.ListarBandeja(null, null, marca, null)));
            Assert.StartsWith("OC01-", (string)fila["Codigo"]);
            // A new request is listed with EstadoOperacion "P".
            Assert.Equal("P", (string)fila["EstadoOperacion"]);
            var linea = Json(c.ListarItem(id.ToString()))["rows"].Single()["cell"];
            Ok(Json(c.Create(Documento("2", Cabecera(id, "EDITADA"), Lineas(3, (int)linea["OrdenCompraBienId"], "", id)))));
            Assert.Equal(3m, (decimal)Json(c.ListarDetalle(id.ToString()))["rows"].Single()["cell"]["Cantidad"]);
            var texto = TextoPdf("OP/SolicitudCompra/Reporte?ordenCompraId=" + id);
            Assert.Contains((string)fila["Codigo"], texto);
            Assert.Contains(marca, texto);
        }

        [Fact]
        public void SolicitudDeCompraTomaLasLineasDeUnaCotizacion()
        {
            int cotId = Cotizacion(Programa.Controlador<CotizacionController>());
            var origen = Json(Programa.Controlador<SolicitudCompraController>().GetCotizacion(cotId.ToString()))["data"];
            // The JSONPath recursive search finds BienServicioId at any depth, so the check
            // doesn't depend on how data nests.
            Assert.Contains(origen.SelectTokens("$..BienServicioId"), t => (int)t == bienId);
        }

        [Fact]
        public void OrdenDeCompraSeApruebaYSeImprime()
        {
            int id = Solicitud(Programa.Controlador<SolicitudCompraController>());
            var c = Programa.Controlador<OrdenCompraController>();
            // The order screen opens the request by the request's own id, so approval acts on the
            // same record.
            Assert.Equal(id, ((OrdenCompraDTO)((PartialViewResult)c.Create("2", id.ToString())).Model).OrdenCompraId);
            // An approval posts only a header (EstadoAprobacion "A") and no lines.
            var aprobacion = new JsonHeader { EditAction = "2", Header = J(new { OrdenCompraId = id, Codigo = "", EstadoAprobacion = "A", LugarEntregaId = "1", Observacion = "APROBADA" }) };
            Ok(Json(c.Create(aprobacion)));
            // This listing returns "data" rather than grid rows, so it is read without Fila and
            // matched as text.
            var fila = Programa.Json(c.ListarBandeja(null, null, marca, null))["data"].Single(f => f.ToString().Contains(marca));
            Assert.Contains("APROBADO", fila.ToString());
            Assert.Single(Json(c.ListarDetalle(id.ToString()))["data"]);
            Assert.Contains(marca, TextoPdf("OP/OrdenCompra/Reporte?ordenCompraId=" + id));
        }

        private int Compra(ComprasController c, string lotes = "")
        {
            // Purchases post DocumentoComercialId 104, AfectoAlmacen "1" and series RC01, with ten
            // units and optional lots.
            var cab = JObject.FromObject(Cabecera()); cab["DocumentoComercialId"] = 104; cab["AfectoAlmacen"] = "1"; cab["SerieId"] = Serie("RC01");
            Ok(Json(c.Create(Documento("1", cab, Lineas(10, 0, lotes)))));
            return (int)Fila(Json(c.ListarBandeja(null, null, marca, null)))["OrdenCompraId"];
        }

        [Fact]
        public void CompraSeRegistraConLotesSeListaSeImprimeYSeExporta()
        {
            var c = Programa.Controlador<ComprasController>();
            // One lot whose Cantidad of 10 matches the line quantity.
            var lote = J(new[] { new { BienControlId = 0, BienServicioId = bienId, NumeroLote = "L-" + marca, NumeroSerie = "", Cantidad = 10, FechaIngreso = "2026-12-14", FechaExpira = "2027-12-14" } });
            int id = Compra(c, lote);
            var fila = Fila(Json(c.ListarBandeja(null, null, marca, null)));
            Assert.StartsWith("RC01-", (string)fila["Codigo"]);
            Assert.Single(Json(c.ListarDetalle(id.ToString()))["rows"]);
            Assert.Contains(Json(c.LoteProducto(bienId.ToString()))["rows"], r => (string)r["cell"]["NumeroLote"] == "L-" + marca);
            var texto = TextoPdf("OP/Compras/Reporte?ordenCompraId=" + id);
            Assert.Contains((string)fila["Codigo"], texto);
            Assert.Contains(marca, texto);
            var compra = (OrdenCompraDTO)((PartialViewResult)Programa.Controlador<ComprasController>().Create("2", id.ToString())).Model;
            // The edit form shows ConceptoMovimientoId 101, as posted by Cabecera, and the RC01
            // series.
            Assert.Equal(101, compra.ConceptoMovimientoId);
            Assert.Equal(Serie("RC01"), compra.SerieId);
            // The purchase register lists the lines of the purchases (document COMPRA GASTO).
            var hoja = new NPOI.XSSF.UserModel.XSSFWorkbook(new MemoryStream(((FileContentResult)c.ExportCompras().Result).FileContents)).GetSheetAt(0);
            // Range(3, LastRowNum) walks rows 3 to LastRowNum + 2, so GetRow returns null past the
            // end, and the null-conditional calls absorb that. Column index 3 holds the line
            // description.
            Assert.Contains(Enumerable.Range(3, hoja.LastRowNum).Select(hoja.GetRow), f => f?.GetCell(3)?.StringCellValue == "TORNILLO " + marca);
        }

        [Fact]
        public void CompraConIgvIncluidoIngresaAlAlmacenSinIgv()
        {
            // This is the one purchase test that posts ImpuestoId 102.
            var cab = JObject.FromObject(Cabecera()); cab["DocumentoComercialId"] = 104; cab["AfectoAlmacen"] = "1"; cab["SerieId"] = Serie("RC01"); cab["ImpuestoId"] = 102;
            Ok(Json(Programa.Controlador<ComprasController>().Create(Documento("1", cab))));
            using (var contexto = new ApplicationDbContext())
            {
                // 10 at 2.00 with IGV included: 16.95 before tax, 20.00 in all (SqlClient cuts the stored cents).
                var ingreso = contexto.MovimientoAlmacenBien.Where(b => b.BienServicioId == bienId).Select(b => b.MovimientoAlmacen).Single();
                // 20.00 / 1.18 = 16.949…, so the range accepts the value whether rounded or
                // truncated.
                Assert.InRange(ingreso.SubTotal, 16.94m, 16.95m);
                Assert.InRange(ingreso.PrecioTotal, 19.99m, 20.00m);
            }
        }

        [Fact]
        public void CompraTomaLaOrdenDeCompraOLaCotizacion()
        {
            int ordenId = Solicitud(Programa.Controlador<SolicitudCompraController>());
            int cotId = Cotizacion(Programa.Controlador<CotizacionController>());
            var c = Programa.Controlador<ComprasController>();
            // A purchase can be pre-filled from either a purchase order or a quotation, and both
            // must include the product.
            Assert.Contains(Json(c.GetOrdenCompra(ordenId.ToString()))["data"].SelectTokens("$..BienServicioId"), t => (int)t == bienId);
            Assert.Contains(Json(c.GetCotizacion(cotId.ToString()))["data"].SelectTokens("$..BienServicioId"), t => (int)t == bienId);
        }

        private object Guia(int id = 0, string ordenCompraId = "")
        {
            // Guides post DocumentoComercialId 5 and AfectaStock "1". OrdenCompraId is a string
            // and stays empty unless the guide comes from an order. Observacion carries marca for
            // the listing lookup. PesoBruto is posted as text and is read back as 12.5.
            return new
            {
                GuiaRemisionId = id, SerieId = 0, DocumentoComercialId = 5, Codigo = "", OrdenCompra = "", NroDocumento = "", FechaEmision = "2026-12-14",
                FechaPartida = "2026-12-14", FechaEntrega = "2026-12-15", ClienteId = clienteId, AlmacenId = 1, ConductorId = 101, VehiculoId = 101,
                ConceptoTrasladoId = 101, ModalidadTrasladoId = 102, Correo = "", EmpresaId = 1, DistritoId = 1, LugarPartida = "AV. LARCO 101",
                DistritoDestId = 2, LugarLlegada = "AV. PERÚ 123", NumeroPlaca = "ABC-123", PesoBruto = "12.5", NumeroContenedor = "", NumeroPuerto = "",
                AfectaStock = "1", OrdenCompraId = ordenCompraId, OrdenId = "", Observacion = "GUIA " + marca
            };
        }

        [Fact]
        public void GuiaDesdeOrdenDeCompraSeRegistraSeEditaYSeImprime()
        {
            int ordenId = Solicitud(Programa.Controlador<SolicitudCompraController>());
            // The guide takes stock, so ten units are bought first.
            Compra(Programa.Controlador<ComprasController>());
            var c = Programa.Controlador<GuiaRemisionController>();
            Assert.Contains(Json(c.GetOrdenCompra(ordenId.ToString()))["data"].SelectTokens("$..BienServicioId"), t => (int)t == bienId);
            Ok(Json(c.Create(new JsonHeader { EditAction = "1", Header = J(Guia(0, ordenId.ToString())), Row = Lineas() })));
            var fila = Fila(Json(c.ListarBandeja(null, null, marca, null)));
            int id = (int)fila["GuiaRemisionId"];
            Assert.StartsWith("T001-", (string)fila["Codigo"]);
            var vista = (GuiaRemisionDTO)((PartialViewResult)c.Create("2", id.ToString())).Model;
            Assert.Equal("2", vista.EditAction);
            Assert.Equal(12.5m, vista.PesoBruto);
            var linea = Json(c.ListarItem(id.ToString()))["rows"].Single()["cell"];
            // The edit posts the header without an order and replaces the stored line's quantity
            // with 7, addressed by its GuiaRemisionBienId.
            Ok(Json(c.Create(new JsonHeader { EditAction = "2", Header = J(Guia(id)), Row = Lineas(7, (int)linea["GuiaRemisionBienId"]) })));
            Assert.Equal(7m, (decimal)Json(c.ListarDetalle(id.ToString()))["rows"].Single()["cell"]["Cantidad"]);
            var texto = TextoPdf("OP/GuiaRemision/Reporte?guiaRemisionId=" + id);
            Assert.Contains((string)fila["Codigo"], texto);
            Assert.Contains(marca, texto);
        }

        [Fact]
        public void GuiaConDosLineasDelMismoProductoDescuentaCadaUna()
        {
            Compra(Programa.Controlador<ComprasController>());
            // Joins two one-line arrays into one array holding lines of 4 and 1 for the same
            // product.
            var lineas = "[" + Lineas(4).Trim('[', ']') + "," + Lineas(1).Trim('[', ']') + "]";
            Ok(Json(Programa.Controlador<GuiaRemisionController>().Create(new JsonHeader { EditAction = "1", Header = J(Guia()), Row = lineas })));
            using (var contexto = new ApplicationDbContext())
            {
                // After buying 10, the balance is 10 − 4 − 1 = 5. If only one of the lines were
                // deducted, the balance would be 6 or 9.
                Assert.Equal(5m, contexto.MovimientoAlmacenSaldo.Where(s => s.BienServicioId == bienId && s.AlmacenId == 1).Sum(s => s.CantidadSaldo));
            }
        }

        [Fact]
        public void GuiaSeEnviaASunat()
        {
            Compra(Programa.Controlador<ComprasController>());
            var c = Programa.Controlador<GuiaRemisionController>();
            Ok(Json(c.Create(new JsonHeader { EditAction = "1", Header = J(Guia()), Row = Lineas() })));
            var id = (string)Fila(Json(c.ListarBandeja(null, null, marca, null)))["GuiaRemisionId"];
            EnvioDocumento otro;
            using (var contexto = new ApplicationDbContext())
            {
                // Adds an unrelated pending document, tagged with marca, to show that sending the
                // guide leaves it alone.
                otro = contexto.EnvioDocumento.Add(new EnvioDocumento { Codigo = "B001-" + marca, EstadoEnvio = "P", FechaEmision = DateTime.Now, FechaCreacion = DateTime.Now, FechaModificacion = DateTime.Now });
                contexto.SaveChanges();
            }
            // The async send is awaited by blocking on Result.
            var r = Json(c.EnviarSunatAsync(id).Result);
            Assert.True((bool)r["success"], (string)r["message"]);
            using (var contexto = new ApplicationDbContext())
            {
                // Only the guide's own row is sent and stamped; other pending documents wait for their own sending.
                int guiaId = int.Parse(id);
                Assert.Equal("A", contexto.EnvioDocumento.Single(e => e.GuiaRemisionId == guiaId).EstadoEnvio);
                Assert.Equal("P", contexto.EnvioDocumento.Find(otro.EnvioDocumentoId).EstadoEnvio);
            }
        }
    }
}
