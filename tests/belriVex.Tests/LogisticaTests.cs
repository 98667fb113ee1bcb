/*
 * Drives the logistics controllers directly through Programa.Controlador, and goes through the
 * running site with Sesion where a download, upload or page view needs the web pipeline. Helpers
 * build the JSON headers that the Create-style actions take, create a product under a unique code,
 * and read grid rows or spreadsheet text back out of results. Each test either makes its own data
 * under a random mark or reads the seeded milk product, so the tests don't depend on their order.
 * Reads after a controller call open a new ApplicationDbContext, so they see what the action
 * saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using belriVex.Helpers;
using belriVex.Infra.Data;
using belriVex.Web.Areas.LG.Controllers;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// LG screens: warehouse products (BienAlmacen), lot and expiry control (ControlProducto) and valued stock
    /// (Valorizado), through the controllers as the program joins them and, where the web pipeline matters, the running app.
    /// The seed's product L00001 (LECHE EVAPORADA 400 G) has 30 units at 3.00 in warehouse 1 and two lots: LT-2401
    /// expiring in 180 days and LT-2312 expired 3 days ago.
    /// </summary>
    public class LogisticaTests
    {
        /// <summary>
        /// Eight upper-case hex characters from a new GUID. Appending them to codes gives every run
        /// codes that no earlier run used, which lets lookups by code use Single.
        /// </summary>
        static string Marca() => Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();

        /// <summary>
        /// Holds every field the product screen posts, as strings with usable defaults, and Merge
        /// then replaces the ones named in campos, so a test states only what it cares about. For
        /// example, campos { Nombre = "X" } keeps MonedaId "1" and sets Nombre to "X". EditAction
        /// "1" creates and "2" edits, as the tests below use it.
        /// </summary>
        static JsonHeader Cabecera(string editAction, object campos)
        {
            var h = JObject.FromObject(new
            {
                BienServicioId = "0", Codigo = "", CodigoComercial = "", CodigoFabricante = "", Garantia = "", Descripcion = "", Nombre = "", NombreCorto = "",
                Sku = "", Tag = "", Busqueda = "", Procedencia = "", TipoExistenciaId = "", LineaId = "", MonedaId = "1", MonedaVentaId = "1", TipoImpuestoId = "1",
                TipoBienId = "", MarcaId = "1", CategoriaId = "1", GrupoId = "", UnidadMedidaId = "1", StockMinimo = "5", StockMaximo = "100", PesoNeto = "1",
                PesoBruto = "1", PrecioCompraSn = "10", PrecioCompraInc = "11.80", MargenLista = "50", PrecioVentaSn = "15", PrecioVentaInc = "17.70",
                PorcentajePasarela = "0", CostoAdicionalDolar = "0", CostoAdicionalSoles = "0", CostoDelivery = "0", CostoDolar = "0", CostoDolarIgv = "0",
                Url = "", Pagina = "", Observacion = ""
            });
            // JObject.Merge overwrites properties with the same name and adds new ones, so campos
            // may also carry fields that the defaults lack.
            h.Merge(JObject.FromObject(campos));
            return new JsonHeader { EditAction = editAction, Header = h.ToString() };
        }

        /// <summary>A new product through the screen; its warehouse and product ids.</summary>
        static (int bienAlmacenId, int bienServicioId) Crear(string codigoComercial)
        {
            // The action is awaited through .Result so the helper stays synchronous. A reply with
            // success false fails here and shows the controller's message.
            var r = Programa.Json(Programa.Controlador<BienAlmacenController>().Create(Cabecera("1", new { CodigoComercial = codigoComercial, Descripcion = "PRODUCTO " + codigoComercial, Nombre = "PRODUCTO " + codigoComercial })).Result);
            Assert.True((bool)r["success"], (string)r["message"]);
            using (var db = new ApplicationDbContext())
            {
                // Single relies on the marked code being new: a second product with the same
                // CodigoComercial would make it throw.
                var ba = db.BienAlmacen.Single(x => x.BienServicio.CodigoComercial == codigoComercial);
                return (ba.BienAlmacenId, ba.BienServicioId);
            }
        }

        /// <summary>
        /// The form-based actions read the product id from a separate Form JSON, not from the
        /// header, so both are sent.
        /// </summary>
        static JsonHeader Form(string editAction, object header, int bienServicioId)
        {
            return new JsonHeader { EditAction = editAction, Header = JObject.FromObject(header).ToString(), Form = new JObject { ["BienServicioId"] = bienServicioId.ToString() }.ToString() };
        }

        /// <summary>
        /// Grids come in two shapes: rows whose data sits under Row, and rows that are the data
        /// themselves. The ?? takes Row when it is present.
        /// </summary>
        static IEnumerable<JToken> Filas(ActionResult r) => Programa.Json(r)["rows"].Select(f => f["Row"] ?? f);

        /// <summary>
        /// Opens the first sheet and joins the text of every cell with '|'. GetRow returns null for
        /// rows that were never written, which is why they are filtered out. A Contains check on
        /// this text matches a value in any cell.
        /// </summary>
        static string TextoExcel(byte[] xlsx)
        {
            var hoja = new XSSFWorkbook(new MemoryStream(xlsx)).GetSheetAt(0);
            return string.Join("|", Enumerable.Range(0, hoja.LastRowNum + 1).Select(hoja.GetRow).Where(f => f != null).SelectMany(f => f.Cells).Select(c => c.ToString()));
        }

        [Fact]
        public async Task ProductosSeListanPorFiltrosDelProcedimiento()
        {
            var marca = Marca();
            Crear("LIS-" + marca);
            var c = Programa.Controlador<BienAlmacenController>();
            // The second filter is the commercial code, so the new product's code returns exactly
            // one row.
            var filas = Filas(await c.ListarBandeja(null, "LIS-" + marca, null, null, null, null, null)).ToList();
            Assert.Equal("PRODUCTO LIS-" + marca, (string)Assert.Single(filas)["Descripcion"]);
            // Adding 999999 as the sixth filter must leave no rows, so that filter narrows the
            // same search rather than replacing it.
            Assert.Empty(Filas(await c.ListarBandeja(null, "LIS-" + marca, null, null, null, "999999", null)));
        }

        [Fact]
        public async Task ProductoSeCreaYEditaYElCodigoComercialRepetidoSeRechaza()
        {
            var marca = Marca();
            var (_, bienServicioId) = Crear("ED-" + marca);
            string codigo;
            using (var db = new ApplicationDbContext())
            {
                codigo = db.BienServicio.Find(bienServicioId).Codigo;
            }
            var c = Programa.Controlador<BienAlmacenController>();
            // The edit resends the product id and its generated Codigo. The checks below show that
            // Codigo survives the edit and that StockMinimo is stored on the BienAlmacen row.
            var r = Programa.Json(await c.Create(Cabecera("2", new { BienServicioId = bienServicioId.ToString(), Codigo = codigo, CodigoComercial = "ED-" + marca, Descripcion = "EDITADO " + marca, Nombre = "EDITADO", StockMinimo = "8" })));
            Assert.True((bool)r["success"], (string)r["message"]);
            using (var db = new ApplicationDbContext())
            {
                var bien = db.BienServicio.Find(bienServicioId);
                Assert.Equal("EDITADO " + marca, bien.Descripcion);
                Assert.Equal(codigo, bien.Codigo);
                Assert.Equal(8m, db.BienAlmacen.Single(x => x.BienServicioId == bienServicioId).StockMinimo);
            }

            // A create that reuses the commercial code must fail, and the count shows that no
            // second product was half-saved.
            var repetido = Programa.Json(await c.Create(Cabecera("1", new { CodigoComercial = "ED-" + marca, Descripcion = "OTRO", Nombre = "OTRO" })));
            Assert.False((bool)repetido["success"]);
            using (var db = new ApplicationDbContext())
            {
                Assert.Equal(1, db.BienServicio.Count(x => x.CodigoComercial == "ED-" + marca));
            }
        }

        [Fact]
        public void ElNuevoProductoTieneUnPrecioPorTipoConLaVentaEnElDeListaYSePuedenCambiar()
        {
            var (bienAlmacenId, bienServicioId) = Crear("PR-" + Marca());
            var c = Programa.Controlador<BienAlmacenController>();
            var precios = Filas(c.ListarPrecio(bienAlmacenId.ToString(), bienServicioId.ToString())).ToList();
            // A new product gets exactly two price rows. The list price takes PrecioVentaInc 17.70
            // from Cabecera's defaults, and its dollar price is 17.70 / 3.75 rounded to two
            // places, which is 4.72. The wholesale price starts at 0.
            Assert.Equal(2, precios.Count);
            var lista = precios.Single(p => (string)p["Nombre"] == "PRECIO DE LISTA");
            Assert.Equal(17.70m, (decimal)lista["PrecioNacional"]);
            Assert.Equal(Math.Round(17.70m / 3.75m, 2), (decimal)lista["PrecioDolares"]);
            Assert.Equal(0m, (decimal)precios.Single(p => (string)p["Nombre"] == "PRECIO MAYORISTA")["PrecioNacional"]);

            // Every row is rewritten with the same values. Each keeps its BienPrecioId,
            // BienAlmacenId and TipoPrecioId so that ActualizarPrecio can match it.
            var filas = new JArray(precios.Select(p => new JObject
            {
                ["BienPrecioId"] = (string)p["BienPrecioId"], ["BienAlmacenId"] = (string)p["BienAlmacenId"], ["TipoPrecioId"] = (string)p["TipoPrecioId"],
                ["Margen"] = "10", ["PrecioSinIgv"] = "14", ["PrecioNacional"] = "16.52", ["PrecioDolares"] = "4.41"
            }));
            // A fresh controller, because each request gets its own.
            c = Programa.Controlador<BienAlmacenController>();
            var r = Programa.Json(c.ActualizarPrecio(filas.ToString()));
            Assert.True((bool)r["success"], (string)r["message"]);
            Assert.All(Filas(c.ListarPrecio(bienAlmacenId.ToString(), bienServicioId.ToString())), p => Assert.Equal(16.52m, (decimal)p["PrecioNacional"]));
            // A BienPrecioId that is not a number makes the action report failure instead of
            // throwing.
            Assert.False((bool)Programa.Json(c.ActualizarPrecio("[{\"BienPrecioId\":\"x\"}]"))["success"]);
        }

        [Fact]
        public void CaracteristicasFormanUnArbolDeAtributoYValores()
        {
            var (_, bienServicioId) = Crear("CA-" + Marca());
            var c = Programa.Controlador<BienAlmacenController>();
            // The root characteristic names an attribute. The child below names no attribute and
            // points at the root through CaracteristicaPadreId.
            c.Caracteristica(Form("1", new { CaracteristicaId = "0", CaracteristicaPadreId = "", AtributoId = "1101", Nombre = "COLOR", Descripcion = "", Observacion = "" }, bienServicioId));
            var raiz = (int)Programa.Json(c.ListarCaracteristica(bienServicioId.ToString()))["rows"].Single()["caracteristicaId"];
            c.Caracteristica(Form("1", new { CaracteristicaId = "0", CaracteristicaPadreId = raiz.ToString(), Nombre = "ROJO", Descripcion = "", Observacion = "" }, bienServicioId));

            // The list puts the parent first. The root stops being a leaf once it has a child, and
            // the child sits at level 1 with the root's id as a string in parent_id.
            var filas = Programa.Json(c.ListarCaracteristica(bienServicioId.ToString()))["rows"].ToList();
            Assert.Equal(new[] { "COLOR", "ROJO" }, filas.Select(f => (string)f["Nombre"]));
            Assert.False((bool)filas[0]["IsLeaf"]);
            Assert.Equal(1, (int)filas[1]["level"]);
            Assert.Equal(raiz.ToString(), (string)filas[1]["parent_id"]);
            var hijo = (int)filas[1]["caracteristicaId"];

            // Editing with "2" keeps the child under the root while renaming it, and PadreId is
            // sent along with CaracteristicaPadreId.
            c.Caracteristica(Form("2", new { CaracteristicaId = hijo.ToString(), CaracteristicaPadreId = raiz.ToString(), PadreId = raiz.ToString(), Nombre = "ROJO OSCURO", Descripcion = "", Observacion = "" }, bienServicioId));
            Assert.Equal("ROJO OSCURO", (string)Programa.Json(c.ListarCaracteristica(bienServicioId.ToString()))["rows"][1]["Nombre"]);

            // Removing the only child turns the root back into a leaf.
            c.Eliminar(hijo.ToString());
            Assert.True((bool)Programa.Json(c.ListarCaracteristica(bienServicioId.ToString()))["rows"].Single()["IsLeaf"]);
        }

        [Fact]
        public void LaEscalaDeCalificacionCreaUnNivelPorPuntoYUnaEscalaDesconocidaNinguno()
        {
            var (_, bienServicioId) = Crear("CL-" + Marca());
            var c = Programa.Controlador<BienAlmacenController>();
            // Rating scale 9 produces no levels at all.
            c.Resena(Form("1", new { CalificacionId = "9" }, bienServicioId));
            Assert.Empty(Filas(c.ListarNivelCalifica(bienServicioId)));

            // Scale 2 produces ten levels, listed from Orden 10 down to 1, where 1 is MUY BUENO.
            // With no reviews every share is 0 and no comments are listed.
            c.Resena(Form("1", new { CalificacionId = "2" }, bienServicioId));
            var niveles = Filas(c.ListarNivelCalifica(bienServicioId)).ToList();
            Assert.Equal(Enumerable.Range(1, 10).Reverse(), niveles.Select(n => (int)n["Orden"]));
            Assert.Equal("MUY BUENO", (string)niveles.Single(n => (int)n["Orden"] == 1)["TipoOrden"]);
            Assert.All(niveles, n => Assert.Equal(0m, (decimal)n["Porcentaje"]));
            Assert.Empty(Filas(c.ListarComentarios(bienServicioId)));
        }

        [Fact]
        public void DetallesSeAgreganYEliminan()
        {
            var (_, bienServicioId) = Crear("DE-" + Marca());
            var c = Programa.Controlador<BienAlmacenController>();
            c.DetalleBien(Form("1", new { Nombre = "CONTENIDO", Descripcion = "500 G" }, bienServicioId));
            c.DetalleBien(Form("1", new { Nombre = "CONSERVACIÓN", Descripcion = "REFRIGERADO" }, bienServicioId));
            // The list keeps details in the order they were added, so deleting the first one
            // leaves CONSERVACIÓN.
            var detalles = Filas(c.ListarDetalles(bienServicioId)).ToList();
            Assert.Equal(2, detalles.Count);
            c.EliminarDetalle((string)detalles[0]["DetalleBienServicioId"]);
            Assert.Equal("CONSERVACIÓN", (string)Filas(c.ListarDetalles(bienServicioId)).Single()["Nombre"]);
        }

        [Fact]
        public void RefrescarPoneLasExistenciasDelSaldoDelAlmacen()
        {
            var (_, bienServicioId) = Crear("RF-" + Marca());
            using (var db = new ApplicationDbContext())
            {
                // A balance of 12 in warehouse 1 for the new product. Refrescar must copy it into
                // the product's Existencias, which is read back from a new context.
                db.MovimientoAlmacenSaldo.Add(new belriVex.Domain.MovimientoAlmacenSaldo { AlmacenId = 1, BienServicioId = bienServicioId, PeriodoEmpresaId = 1, MesContableId = 1, CantidadSaldo = 12, FechaCreacion = DateTime.Now, UsuarioCreacionId = 1 });
                db.SaveChanges();
            }
            var r = Programa.Json(Programa.Controlador<BienAlmacenController>().Refrescar());
            Assert.True((bool)r["success"], (string)r["message"]);
            using (var db = new ApplicationDbContext())
            {
                Assert.Equal(12m, db.BienServicio.Find(bienServicioId).Existencias);
            }
        }

        [Fact]
        public async Task ExportaLosProductosDelAlmacenAExcel()
        {
            var marca = Marca();
            Crear("EX-" + marca);
            // The export must include a product created just now, found in any cell of the sheet.
            var archivo = Assert.IsType<FileContentResult>(await Programa.Controlador<BienAlmacenController>().ExportBienServicio());
            Assert.EndsWith(".xlsx", archivo.FileDownloadName);
            Assert.Contains("EX-" + marca, TextoExcel(archivo.FileContents));
        }

        [Fact]
        public void ElCodigoDeBarrasEsUnaImagen()
        {
            var r = Assert.IsType<FileStreamResult>(Programa.Controlador<BienAlmacenController>().BarCode("000123"));
            Assert.Equal("image/jpeg", r.ContentType);
            // 0xFF 0xD8 is the JPEG start-of-image marker, so the stream holds JPEG data and not
            // only the declared content type. The bytes are read from the stream's current
            // position without rewinding it.
            var inicio = new byte[2];
            r.FileStream.Read(inicio, 0, 2);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, inicio);
        }

        /// <summary>
        /// An in-memory upload for ReadExcelFile: the bytes sit in a MemoryStream, and
        /// ContentLength comes from that stream's length.
        /// </summary>
        class Archivo : HttpPostedFileBase
        {
            private readonly Stream contenido;
            private readonly string nombre;
            public Archivo(byte[] datos, string nombre) { contenido = new MemoryStream(datos); this.nombre = nombre; }
            public override Stream InputStream => contenido;
            public override string FileName => nombre;
            public override int ContentLength => (int)contenido.Length;
            public override string ContentType => "application/octet-stream";
        }

        [Fact]
        public async Task ElFormatoDescargadoSeLeeComoVistaPreviaYUnArchivoQueNoEsExcelDaError()
        {
            var sesion = await Sesion.Ingresar();
            // The template comes from the running site, because the download goes through the web
            // pipeline.
            var respuesta = await sesion.Post("LG/BienAlmacen/DownloadFormat");
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            var formato = await respuesta.Content.ReadAsByteArrayAsync();

            var c = Programa.Controlador<BienAlmacenController>();
            // Reading the downloaded template back must give its single sample row: GAL-001, 24
            // units, warehouse 1.
            var leido = Programa.Json(await c.ReadExcelFile(new Archivo(formato, "bienes_servicios.xlsx")));
            var fila = Assert.Single(leido["data"]);
            Assert.Equal("GAL-001", (string)fila["CodigoComercial"]);
            Assert.Equal(24m, (decimal)fila["Cantidad"]);
            Assert.Equal(1, (int)fila["AlmacenId"]);

            // Three bytes are not a workbook, so the action reports failure and sends data as JSON
            // null, not as an empty list.
            var malo = Programa.Json(await c.ReadExcelFile(new Archivo(new byte[] { 1, 2, 3 }, "x.xlsx")));
            Assert.False((bool)malo["success"]);
            Assert.Equal(JTokenType.Null, malo["data"].Type);
        }

        [Fact]
        public async Task LasImagenesSeSubenSeVenSeMarcanYSeRetiran()
        {
            var (_, bienServicioId) = Crear("IM-" + Marca());
            var sesion = await Sesion.Ingresar();
            // The upload body is plain ASCII that includes the product id, so each run's file
            // differs from the others and can be compared byte for byte after the download.
            var foto = System.Text.Encoding.ASCII.GetBytes("imagen " + bienServicioId);
            // The upload is multipart: a client of its own, signed in as Sesion does.
            var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Sesion.Base) };
            // Marks every call as AJAX, which is the header that ASP.NET MVC's IsAjaxRequest
            // reads.
            http.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
            // Login needs the antiforgery token from the login page, and the cookie container
            // keeps the signed-in session for the upload.
            var ingreso = new Dictionary<string, string> { { "__RequestVerificationToken", Sesion.Token(await http.GetStringAsync("Account/Login")) }, { "userName", "admin" }, { "password", "admin" } };
            await http.PostAsync("Account/Login", new FormUrlEncodedContent(ingreso));
            // After login, the upload posts a token read from the home page, the product id and
            // the file, under the field names the action reads.
            var datos = new MultipartFormDataContent
            {
                { new StringContent(Sesion.Token(await http.GetStringAsync(""))), "__RequestVerificationToken" }, { new StringContent(bienServicioId.ToString()), "bienServcioId" },
                { new ByteArrayContent(foto), "fileBase", "foto.png" }
            };
            var subida = JToken.Parse(await (await http.PostAsync("LG/BienAlmacen/FileUpload", datos)).Content.ReadAsStringAsync());
            Assert.True((bool)subida["success"], (string)subida["message"]);

            // ListImagen's Url is absolute, so only its path and query are kept. The leading '/'
            // is dropped so the request stays relative to the session's base address.
            var imagen = (await sesion.Json("LG/BienAlmacen/ListImagen", new Dictionary<string, string> { { "bienServioId", bienServicioId.ToString() } }))["data"].Single();
            Assert.Equal("foto.png", (string)imagen["NombreReal"]);
            Assert.Equal(foto, await (await sesion.Get(new Uri((string)imagen["Url"]).PathAndQuery.TrimStart('/'))).Content.ReadAsByteArrayAsync());

            // CambiarImagen and EliminarImagen both take the image id. Once the image is removed,
            // the product lists no images.
            var id = (string)imagen["BienImageId"];
            Assert.True((bool)(await sesion.Json("LG/BienAlmacen/CambiarImagen", new Dictionary<string, string> { { "bienImagenId", id } }))["success"]);
            Assert.True((bool)(await sesion.Json("LG/BienAlmacen/EliminarImagen", new Dictionary<string, string> { { "bienImagenId", id } }))["success"]);
            Assert.Empty((await sesion.Json("LG/BienAlmacen/ListImagen", new Dictionary<string, string> { { "bienServioId", bienServicioId.ToString() } }))["data"]);
        }

        [Fact]
        public async Task LasPantallasDeLogisticaSeAbrenEnLaAplicacion()
        {
            var sesion = await Sesion.Ingresar();
            // Each page must render. The checks look for action names that its scripts call, and
            // the edit form for seeded product 1101 must show that product's commercial code.
            Assert.Contains("ListarBandeja", await sesion.Texto("LG/BienAlmacen/Bandeja"));
            Assert.Contains("name=\"CodigoComercial\" value=\"7750002000011\"", await sesion.Texto("LG/BienAlmacen/Create?editAction=2&bienAlmacenId=1101"));
            Assert.Contains("ExportControl", await sesion.Texto("LG/ControlProducto/Bandeja"));
            Assert.Contains("ExportKardex", await sesion.Texto("LG/Valorizado/Bandeja"));
        }

        [Fact]
        public void ElControlDeLotesMarcaElVencidoYElVigente()
        {
            var c = Programa.Controlador<ControlProductoController>();
            // Lots come as data[].datos. LT-2312, 3 days past expiry, has state E and -3 days.
            // LT-2401 has state V, and 179 to 181 days are allowed for a day boundary between
            // seeding and the run.
            var lotes = Programa.Json(c.ListarBandeja(null, null, null, null, "LECHE EVAPORADA"))["data"].Select(d => d["datos"]).ToList();
            Assert.Equal("E", (string)lotes.Single(l => (string)l["NumeroLote"] == "LT-2312")["LetraEstado"]);
            Assert.Equal(-3, (int)lotes.Single(l => (string)l["NumeroLote"] == "LT-2312")["Dias"]);
            var vigente = lotes.Single(l => (string)l["NumeroLote"] == "LT-2401");
            Assert.Equal("V", (string)vigente["LetraEstado"]);
            Assert.InRange((int)vigente["Dias"], 179, 181);
            // With 2001-01-01 as the third filter, no lot is listed.
            Assert.Empty(Programa.Json(c.ListarBandeja(null, null, "2001-01-01", null, "LECHE EVAPORADA"))["data"]);
        }

        [Fact]
        public async Task ExportaElControlDeLotesAExcel()
        {
            // The exported sheet holds both lots of the milk product.
            var archivo = Assert.IsType<FileContentResult>(await Programa.Controlador<ControlProductoController>().ExportControl(null, null, null, null, "LECHE EVAPORADA"));
            var texto = TextoExcel(archivo.FileContents);
            Assert.Contains("LT-2401", texto);
            Assert.Contains("LT-2312", texto);
        }

        [Fact]
        public void ElStockValorizadoMuestraElSaldoDelAlmacenDelUsuario()
        {
            var c = Programa.Controlador<ValorizadoController>();
            // The milk product has one row: 30 units at 3.00 give a MontoSaldo of 90.
            var fila = Programa.Json(c.ListarBandeja(null, null, "LECHE EVAPORADA", null, "1", null, null))["rows"].Single()["cell"];
            Assert.Equal(30m, (decimal)fila["CantidadSaldo"]);
            Assert.Equal(90m, (decimal)fila["MontoSaldo"]);
            // Warehouse 1 in the fifth filter matched above and 999999 matches nothing. The fourth
            // filter finds the row with 1101 and nothing with 999999.
            Assert.Empty(Programa.Json(c.ListarBandeja(null, null, "LECHE EVAPORADA", null, "999999", null, null))["rows"]);
            Assert.Single(Programa.Json(c.ListarBandeja(null, null, "LECHE EVAPORADA", "1101", null, null, null))["rows"]);
            Assert.Empty(Programa.Json(c.ListarBandeja(null, null, "LECHE EVAPORADA", "999999", null, null, null))["rows"]);
        }

        [Fact]
        public async Task ExportaElKardexValorizadoAExcel()
        {
            // Without filters, the kardex export includes the milk product. Filtered by code
            // L00001, it keeps that product and leaves out ARROZ EXTRA 5 KG.
            var archivo = Assert.IsType<FileContentResult>(await Programa.Controlador<ValorizadoController>().ExportKardex(null, null, null, null, null));
            Assert.Contains("LECHE EVAPORADA 400 G", TextoExcel(archivo.FileContents));
            var filtrado = TextoExcel(Assert.IsType<FileContentResult>(await Programa.Controlador<ValorizadoController>().ExportKardex(null, null, "L00001", null, null)).FileContents);
            Assert.Contains("LECHE EVAPORADA 400 G", filtrado);
            Assert.DoesNotContain("ARROZ EXTRA 5 KG", filtrado);
        }
    }
}
