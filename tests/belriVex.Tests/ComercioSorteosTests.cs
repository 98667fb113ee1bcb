/*
 * Integration tests that drive the EC and PD controllers in-process through Programa.Controlador
 * and read their JSON results. Forms that post images instead go over HTTP through a signed-in
 * HttpClient against the running app. Each test instance inserts its own client and tags every
 * name it creates with a random marca, then finds its rows again by that tag in the listing JSON.
 * Most tests follow the same order: create, list to get the new id, edit or deactivate, and list
 * again to check the change.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using belriVex.Domain;
using belriVex.Helpers;
using belriVex.Infra.Data;
using belriVex.Web.Areas.EC.Controllers;
using belriVex.Web.Areas.PD.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// EC (campaigns, delivery, groups, featured products) and PD (raffles, balance sales, work orders)
    /// screens through their controllers.
    /// </summary>
    public class ComercioSorteosTests
    {
        /// <summary>
        /// The first 8 hex characters of a new GUID, upper-cased. Several controllers store names
        /// upper-cased ("verano " is read back as "VERANO "), so an upper-case tag still matches
        /// after the round trip.
        /// </summary>
        private readonly string marca = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        private readonly int clienteId;

        public ComercioSorteosTests()
        {
            using (var contexto = new ApplicationDbContext())
            {
                // The starting balance of 30 points is the base for later checks: 30 - 25 = 5
                // after one raffle entry, and 30 + 100 = 130 after a balance sale.
                var cliente = contexto.Cliente.Add(new Cliente { RazonSocial = "SORTEOS " + marca + " S.A.C.", NumeroDocumento = "20" + new Random().Next(100000000, 999999999), NombreVia = "AV. LIMA 1",
                    DocumentoIdentidadId = 2, EmpresaId = 1, TipoCliente = "C", SaldoPuntos = 30, FechaModificacion = DateTime.Now });
                contexto.SaveChanges();
                // The key is read only after SaveChanges, because that call fills in the generated
                // ClienteId.
                clienteId = cliente.ClienteId;
            }
        }

        private static JToken Json(ActionResult r) { return Programa.Json(r); }

        /// <summary>
        /// Blocks on Result, so an async action runs to completion before its JSON is inspected.
        /// </summary>
        private static JToken Json(Task<ActionResult> r) { return Programa.Json(r.Result); }

        /// <summary>
        /// Uses the response's own message as the assertion text, so a failing call reports why it
        /// failed.
        /// </summary>
        private static void Ok(JToken r) { Assert.True((bool)r["success"], (string)r["message"]); }

        /// <summary>
        /// The same serialized object goes into both Header and Form. Detail and Row stay null, and
        /// tests that need them set them afterwards.
        /// </summary>
        private static JsonHeader Cabecera(string editAction, object header) { var j = JsonConvert.SerializeObject(header); return new JsonHeader { EditAction = editAction, Header = j, Form = j }; }

        private static JToken Fila(JToken lista, string campo, string valor)
        {
            // Grids answer in different shapes: a "rows" array, a "data" field or an "aaData"
            // field, checked in that order. The match compares exact, case-sensitive strings, and
            // the result is null when no row matches.
            return ((lista["rows"] as JArray) ?? lista["data"] ?? lista["aaData"]).Select(f => f["cell"]).FirstOrDefault(c => (string)c[campo] == valor);
        }

        /// <summary>
        /// Uses a new context on each call so it reads the balance the controllers committed, not a
        /// cached entity.
        /// </summary>
        private decimal Puntos() { using (var contexto = new ApplicationDbContext()) { return contexto.Cliente.Find(clienteId).SaldoPuntos; } }

        /// <summary>
        /// A signed-in client of the running app, for the forms that post images (multipart, as the views do).
        /// </summary>
        private static async Task<System.Net.Http.HttpClient> Navegador()
        {
            // The cookie container keeps the authentication cookie from the login post for every
            // later request made with this client.
            var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = new System.Net.CookieContainer() }) { BaseAddress = new Uri(Sesion.Base) };
            http.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
            // The login form is fetched first so its anti-forgery token can be sent back with the
            // credentials. The outcome of the login post is not checked here; a failed login only
            // shows up in later calls.
            var token = Sesion.Token(await http.GetStringAsync("Account/Login"));
            await http.PostAsync("Account/Login", new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { { "__RequestVerificationToken", token }, { "userName", "admin" }, { "password", "admin" } }));
            return http;
        }

        private static async Task<JToken> Subir(System.Net.Http.HttpClient http, string url, string editAction, object campos, params string[] archivos)
        {
            // Builds the same EditAction, Header and Form fields that Cabecera builds, but as
            // multipart.
            var datos = new System.Net.Http.MultipartFormDataContent { { new System.Net.Http.StringContent(editAction), "EditAction" } };
            datos.Add(new System.Net.Http.StringContent(JsonConvert.SerializeObject(campos)), "Header");
            datos.Add(new System.Net.Http.StringContent(JsonConvert.SerializeObject(campos)), "Form");
            // Each name in archivos becomes a file part under that form field name, and every part
            // carries the same Imagen bytes.
            foreach (var archivo in archivos)
            {
                var contenido = new System.Net.Http.ByteArrayContent(Imagen);
                contenido.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");
                datos.Add(contenido, archivo, "foto.png");
            }
            return JToken.Parse(await (await http.PostAsync(url, datos)).Content.ReadAsStringAsync());
        }

        /// <summary>
        /// A short fixed byte array sent as every uploaded file. The serving test compares the
        /// downloaded bytes with it exactly.
        /// </summary>
        private static readonly byte[] Imagen = { 137, 80, 78, 71, 1, 2, 3 };

        [Fact]
        public void CampaniaSeCreaEditaYDaDeBaja()
        {
            var c = Programa.Controlador<CampaniaController>();
            // EditAction "1" creates a record with id 0, and "2" edits the record whose id is in
            // the header.
            Ok(Json(c.Create(Cabecera("1", new { CampanaId = 0, Nombre = "verano " + marca, Descripcion = "ofertas", FechaInicio = "2026-01-01", FechaFinal = "2026-03-31" }))));
            var id = (string)Fila(Json(c.ListarBandeja()), "Nombre", "VERANO " + marca)["CampanaId"];
            Ok(Json(c.Create(Cabecera("2", new { CampanaId = id, Nombre = "invierno " + marca, Descripcion = "frio", FechaInicio = "2026-06-01", FechaFinal = "2026-08-31" }))));
            Ok(Json(c.GenerarBaja(id)));
            var fila = Fila(Json(c.ListarBandeja()), "CampanaId", id);
            Assert.Equal("INVIERNO " + marca, (string)fila["Nombre"]);
            Assert.Equal("I", (string)fila["EstadoBaja"]);
            // An empty FechaInicio must be rejected.
            Assert.False((bool)Json(c.Create(Cabecera("1", new { CampanaId = 0, Nombre = "x", Descripcion = "x", FechaInicio = "", FechaFinal = "2026-01-01" })))["success"]);
        }

        [Fact]
        public async Task SlidesYBannersGuardanSusImagenesEnDiscoYSeSirven()
        {
            var c = Programa.Controlador<CampaniaController>();
            Ok(Json(c.Create(Cabecera("1", new { CampanaId = 0, Nombre = "imagenes " + marca, Descripcion = "x", FechaInicio = "2026-01-01", FechaFinal = "2026-01-31" }))));
            var campanaId = (string)Fila(Json(c.ListarBandeja()), "Nombre", "IMAGENES " + marca)["CampanaId"];
            var http = await Navegador();
            // A slide posts two images (fileBaseMin and fileBaseMax); the banner below posts one.
            Ok(await Subir(http, "EC/Campania/CreateSlide", "1", new { CampanaSlideId = 0, CampanaId = campanaId, Titulo = "slide " + marca, SubTitulo = "", TextoAdicional = "", Descripcion = "" }, "fileBaseMin", "fileBaseMax"));
            Ok(await Subir(http, "EC/Campania/CreateBanner", "1", new { CampanaBannerId = 0, CampanaId = campanaId, Titulo = "banner " + marca, SubTitulo = "", TextoAdicional = "", Descripcion = "" }, "fileBaseMin"));
            Assert.NotNull(Fila(Json(c.ListarBanner(campanaId)), "Titulo", "banner " + marca));

            var slideId = (string)Fila(Json(c.ListarSlide(campanaId)), "Titulo", "slide " + marca)["CampanaSlideId"];
            // The preview takes the slide id prefixed with "s". The regex takes the RouteImagen
            // URL with its hex .png name from the returned markup, and that file is then fetched
            // to check its content type and exact bytes.
            var vista = await http.GetStringAsync("EC/Campania/PreviewImage?requestId=s" + slideId);
            var imagen = System.Text.RegularExpressions.Regex.Match(vista, "src=\"[^\"]*(/EC/Campania/RouteImagen\\?requestId=[0-9a-f]+\\.png)\"").Groups[1].Value;
            var servida = await http.GetAsync(imagen.TrimStart('/'));
            Assert.Equal("image/png", servida.Content.Headers.ContentType.MediaType);
            Assert.Equal(Imagen, await servida.Content.ReadAsByteArrayAsync());
        }

        [Fact]
        public void DeliveryGuardaPlanesYCostosPorDistrito()
        {
            var c = Programa.Controlador<DeliveryController>();
            // CostoEnvio is posted as the text "15.50" and must come back as the decimal 15.50.
            Ok(Json(c.Create(Cabecera("1", new { DeliveryId = 0, EmpresaId = 1, Nombre = "EXPRESS " + marca, DiaInicio = 1, DiaFinal = 2, CostoEnvio = "15.50", Principal = "0" }))));
            // This grid's cells are read by position: 0 is the id, 1 the name and 4 the shipping
            // cost.
            var fila = Json(c.ListarBandeja())["rows"].Select(r => r["cell"]).First(r => (string)r[1] == "EXPRESS " + marca);
            Assert.Equal(15.50m, (decimal)fila[4]);
            var deliveryId = (int)fila[0];
            // Opening the edit form returns a partial view whose model still has Principal "0".
            Assert.Equal("0", ((belriVex.Transport.DeliveryDTO)((PartialViewResult)c.Create("2", deliveryId.ToString())).Model).Principal);

            // Adds a cost of 12 for district 2. The detail grid's cells are read by position: 0
            // detail id, 1 delivery id, 5 district name, 6 cost.
            Ok(Json(c.CreateDetails(Cabecera("1", new { DeliveryId = deliveryId, DistritoId = 2, CostoEnvio = "12" }))));
            var detalle = Json(c.ListarDelivery())["rows"].Select(r => r["cell"]).First(r => (int)r[1] == deliveryId);
            Assert.Equal("MIRAFLORES", (string)detalle[5]);
            Assert.Equal(12m, (decimal)detalle[6]);
            Assert.Equal(12m, ((belriVex.Transport.DeliveryDetalleDto)((PartialViewResult)c.Details("2", (string)detalle[0])).Model).CostoEnvio);
            // The edit runs on a fresh controller instance. Single in the next check proves the
            // edit replaced the cost of 12 with 14 and did not add a second detail row.
            Ok(Json(Programa.Controlador<DeliveryController>().CreateDetails(Cabecera("2", new { DeliveryDetalleId = (int)detalle[0], DeliveryId = deliveryId, DistritoId = 2, CostoEnvio = "14" }))));
            Assert.Equal(14m, (decimal)Json(Programa.Controlador<DeliveryController>().ListarDelivery())["rows"].Select(r => r["cell"]).Single(r => (int)r[1] == deliveryId)[6]);
            // A blank DistritoId must make CreateDetails fail.
            Assert.False((bool)Json(c.CreateDetails(Cabecera("1", new { DeliveryId = deliveryId, DistritoId = "", CostoEnvio = "12" })))["success"]);
        }

        [Fact]
        public async Task GrupoConImagenLaConservaAlEditarSinOtra()
        {
            var c = Programa.Controlador<GrupoController>();
            // The group is created over HTTP because it carries an image.
            Ok(await Subir(await Navegador(), "EC/Grupo/Create", "1", new { GrupoId = 0, Nombre = "BEBIDAS " + marca }, "fileBase"));
            var fila = Fila(Json(c.ListarBandeja()), "Nombre", "BEBIDAS " + marca);
            Assert.EndsWith(".png", (string)fila["Imagen"]);
            // The edit goes straight to the controller with null in place of a file. The next
            // check proves the stored image name is kept when no new image is sent.
            Ok(Json(c.Create(Cabecera("2", new { GrupoId = (string)fila["GrupoId"], Nombre = "GASEOSAS " + marca }), null)));
            Assert.Equal((string)fila["Imagen"], (string)Fila(Json(c.ListarBandeja()), "Nombre", "GASEOSAS " + marca)["Imagen"]);
        }

        [Fact]
        public void ProductoTopSeAgregaYSeQuita()
        {
            var c = Programa.Controlador<TopsController>();
            Ok(Json(c.Create(Cabecera("1", new { AlmacenId = 1, BienServicioId = 1203 }))));
            // Product 1203 may already have active rows from earlier runs, so the highest
            // TopProductoId among the active rows is taken as the row just added.
            var id = Json(c.ListarBandeja())["rows"].Select(r => r["cell"]).Where(r => (int)r["BienServicioId"] == 1203 && (string)r["Estado"] == "ACTIVO").Max(r => (int)r["TopProductoId"]);
            Ok(Json(c.GenerarBaja(id.ToString())));
            Assert.Equal("INACTIVO", (string)Fila(Json(c.ListarBandeja()), "TopProductoId", id.ToString())["Estado"]);
        }

        [Fact]
        public void OfertasYTicketsSoloAbren()
        {
            // These screens are only checked to open and return a partial view.
            Assert.IsType<PartialViewResult>(Programa.Controlador<OfertaController>().Bandeja());
            Assert.IsType<PartialViewResult>(Programa.Controlador<TicketController>().Create());
        }

        private string NuevoSorteo(string costo = "10")
        {
            var c = Programa.Controlador<ProgramSorteoController>();
            // Every new raffle uses the same description, "SORTEO " + marca, and the listing is
            // then filtered by that description to find its id.
            Ok(Json(c.Create(Cabecera("1", new { SorteoId = 0, Descripcion = "SORTEO " + marca, FechaInicio = "2026-12-01", FechaFinal = "2026-12-24", Costo = costo, Alternativa = 20, Opciones = 3 }))));
            return (string)Fila(Json(c.ListarBandeja("SORTEO " + marca, null, null)), "Descripcion", "SORTEO " + marca)["SorteoId"];
        }

        [Fact]
        public void SorteoSeProgramaEditaYCierraConSuGanador()
        {
            var c = Programa.Controlador<ProgramSorteoController>();
            var id = NuevoSorteo();
            // Edits the end date and raises the cost to 12.
            Ok(Json(c.Create(Cabecera("2", new { SorteoId = id, Descripcion = "SORTEO " + marca, FechaInicio = "2026-12-01", FechaFinal = "2026-12-31", Costo = "12", Alternativa = 20, Opciones = 3 }))));
            // Records the winning numbers. After this the edit form reports ViewBag.Status as
            // false.
            Ok(Json(c.ResultadoSorteo(Cabecera("2", new { Ganador = "3,12,15" }), id)));
            var fila = Fila(Json(c.ListarBandeja("SORTEO " + marca, null, null)), "SorteoId", id);
            Assert.Equal(12m, (decimal)fila["Costo"]);
            Assert.Equal("3,12,15", (string)fila["Ganador"]);
            var vista = (PartialViewResult)c.Create("2", id);
            Assert.False((bool)vista.ViewBag.Status);
        }

        [Fact]
        public void ParticipacionDescuentaPuntosYSinSaldoSeRechaza()
        {
            var sorteoId = NuevoSorteo("25");
            var c = Programa.Controlador<GeneraSorteoController>();
            // Entering costs 25 of the client's 30 points, leaving 5.
            Ok(Json(c.Create(Cabecera("1", new { SorteoId = sorteoId, Costo = "25", Alternativa = 20, ClienteId = clienteId, Opciones = "3,7,12" }))));
            Assert.Equal(5m, Puntos());
            // A second entry needs 25 points but only 5 remain, so it must be rejected with a
            // message about balance ("saldo"), and the balance must stay at 5.
            var segunda = Json(c.Create(Cabecera("1", new { SorteoId = sorteoId, Costo = "25", Alternativa = 20, ClienteId = clienteId, Opciones = "1,2,3" })));
            Assert.False((bool)segunda["success"]);
            Assert.Contains("saldo", (string)segunda["message"]);
            Assert.Equal(5m, Puntos());
            // This listing returns aaData without cell wrappers, and each entry nests the client
            // data under SorteoPayment.
            var lista = Json(c.ListarBandeja(sorteoId, null, null, null));
            Assert.Single(lista["aaData"]);
            Assert.Equal("SORTEOS " + marca + " S.A.C.", (string)lista["aaData"][0]["SorteoPayment"]["RazonSocial"]);
        }

        [Fact]
        public void HistorialCuentaLosAciertosDeCadaParticipacion()
        {
            var sorteoId = NuevoSorteo();
            foreach (var opciones in new[] { "3,7,12", "1,2,3" })
                Ok(Json(Programa.Controlador<GeneraSorteoController>().Create(Cabecera("1", new { SorteoId = sorteoId, Costo = "10", Alternativa = 20, ClienteId = clienteId, Opciones = opciones }))));
            // Against the winning numbers "12,3,15", the entry "3,7,12" matches 3 and 12 (2 hits)
            // and "1,2,3" matches only 3 (1 hit).
            var filas = Json(Programa.Controlador<HistoriaSorteoController>().ListarBandeja(sorteoId, null, null, null, "12,3,15"))["rows"].Select(f => f["cell"]).ToList();
            // The expected hit counts are 1 then 2, so this check also depends on the listing's
            // row order; Asierto is the field name as returned. The second row must still show
            // PENDIENTE.
            Assert.Equal(new[] { 1, 2 }, filas.Select(f => (int)f["Asierto"]));
            Assert.Equal("PENDIENTE", (string)filas[1]["EstadoDescripcion"]);
        }

        private object VentaSaldo(int documentoId, int id = 0, string subTotal = "100")
        {
            // Only SubTotal and the id change between create and edit. TotalPedido stays "118"
            // whatever SubTotal is.
            return new { VentaSaldoId = id, DocumentoComercialId = documentoId, SerieId = 1, MonedaId = 1, FormaPagoId = 101, FechaEmision = "2026-05-10", FechaVecimiento = "2026-06-10",
                ClienteId = clienteId, Direccion = "AV. LIMA 1", DireccionId = 0, Descripcion = "SALDO " + marca, Observacion = "", SubTotal = subTotal, Descuento = "0", TotalPedido = "118" };
        }

        [Fact]
        public void VentaDeSaldoSeNumeraSumaPuntosYSeEdita()
        {
            var c = Programa.Controlador<VentaSaldoController>();
            var venta = Cabecera("1", VentaSaldo(1));
            // Two packages at 50 each. Both their line totals and SubTotal add up to 100, which is
            // the amount the balance grows by below.
            venta.Row = JsonConvert.SerializeObject(new[] { "P100", "P050" }.Select(codigo => new { VentaSaldoItemId = 0, VentaSaldoId = 0, Codigo = codigo, Descripcion = "PAQUETE " + codigo,
                UnidadMedidaId = 1, Cantidad = 1, ValorUnitario = 50, PorcentDescuento = 0, ValorDescuento = 0, ImporteDescuento = 0, ImporteTotal = 50 }));
            Ok(Json(c.Create(venta)));
            Assert.Equal(130m, Puntos());
            // Row 0 is taken without a search because the client created for this test has no
            // other sale.
            var fila = Json(c.ListarBandeja(null, null, null, null, "SORTEOS " + marca))["rows"][0]["cell"];
            Assert.StartsWith("F001-", (string)fila["Codigo"]);
            // Items are sorted before comparing, so the order the items are stored in doesn't
            // matter.
            Assert.Equal(new[] { "P050", "P100" }, Json(c.ListarItem((string)fila["VentaSaldoId"]))["rows"].Select(r => (string)r["cell"]["Codigo"]).OrderBy(x => x));
            // Editing with EditAction "2" and the same VentaSaldoId must update the sale in place
            // to a SubTotal of 200.
            Ok(Json(c.Create(Cabecera("2", VentaSaldo(1, (int)fila["VentaSaldoId"], "200")))));
            Assert.Equal(200m, (decimal)Json(c.ListarBandeja(null, null, null, null, "SORTEOS " + marca))["rows"][0]["cell"]["SubTotal"]);

            // Document type 4 has no correlative configured, so creating a sale with it must fail
            // with this exact message.
            var sinCorrelativo = Json(c.Create(Cabecera("1", VentaSaldo(4))));
            Assert.False((bool)sinCorrelativo["success"]);
            Assert.Equal("No tiene configurado el correlativo del documento", (string)sinCorrelativo["message"]);
        }

        [Fact]
        public void OrdenDeTrabajoSeNumeraConSusLineasYVehiculo()
        {
            int serieId;
            // The series is looked up by its number OT01 so the test does not depend on its id;
            // the order code must then start with "OT01-".
            using (var contexto = new ApplicationDbContext()) { serieId = contexto.Serie.First(s => s.NumeroSerie == "OT01").SerieId; }
            var c = Programa.Controlador<OrdenTrabajoController>();
            var cabecera = new { OrdenCompraId = 0, DocumentoComercialId = 1501, Codigo = "", SerieId = serieId, NumeroCotizacion = "", AlmacenId = 1, FechaEmision = "2026-05-10",
                FechaEntrega = "2026-05-20", FormaPagoId = 101, MonedaId = 1, ImpuestoId = 102, ClienteId = clienteId, Direccion = "AV. LIMA 1", VehiculoId = 101,
                PlacaVehiculo = "ABC-123", MarcaVehiculo = "VOLVO", TrabajoRealizado = "CAMBIO DE ACEITE " + marca, Observacion = "" };
            // The header totals agree with the single line: 2 × 23.6 = 47.2, which is 40 plus 7.2
            // of tax.
            var orden = new JsonHeader { EditAction = "1", Header = JsonConvert.SerializeObject(cabecera),
                Detail = "{\"SubTotal\":\"40\",\"Descuento\":\"0\",\"TotalExonerado\":\"0\",\"TotalInafecto\":\"0\",\"TotalImpuesto\":\"7.2\",\"MontoTotal\":\"47.2\"}",
                Row = JsonConvert.SerializeObject(new[] { new { OrdenCompraBienId = 0, OrdenCompraId = 0, BienServicioId = 1201, Descripcion = "ARROZ", UnidadMedidaId = 1, MarcaId = 1,
                    Cantidad = 2, ValorUnitario = 23.6, PorcentajeDescuento = 0, ValorDescuento = 0, ImporteDescuento = 0, ImporteTotal = 47.2 } }) };
            Ok(Json(c.Create(orden)));
            var fila = Json(c.ListarBandeja(null, null, null, "SORTEOS " + marca, null))["rows"][0]["cell"];
            Assert.StartsWith("OT01-", (string)fila["Codigo"]);
            // Passing "A" as the last filter must return no rows for this new order.
            Assert.Empty(Json(c.ListarBandeja(null, null, null, "SORTEOS " + marca, "A"))["rows"]);
            Assert.Equal(2m, (decimal)fila["Cantidad"]);
            var linea = Json(c.ListarItem((string)fila["OrdenCompraId"]))["rows"][0]["cell"];
            Assert.Equal(47.2m, (decimal)linea["ImporteTotal"]);
            // Reopening the order returns its DTO with the work description that was saved.
            var vista = (belriVex.Transport.OrdenCompraDTO)((PartialViewResult)c.Create("2", (string)fila["OrdenCompraId"])).Model;
            Assert.Equal("CAMBIO DE ACEITE " + marca, vista.TrabajoRealizado);

            orden.Row = "[]";
            // The string replace works because JsonConvert writes "ClienteId":<number> with no
            // spaces by default. With no lines and a blank client, the save must fail.
            orden.Header = orden.Header.Replace("\"ClienteId\":" + clienteId, "\"ClienteId\":\"\"");
            Assert.False((bool)Json(c.Create(orden))["success"]);
        }
    }
}
