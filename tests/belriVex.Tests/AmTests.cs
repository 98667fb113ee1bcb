/*
 * Drives the AM and OP controllers directly, or drives the running site over HTTP where files or
 * anti-forgery tokens are needed, and reads the JSON they answer. Helpers build the posted
 * JsonHeader from dictionaries or anonymous objects, and Filas flattens the differently shaped
 * list answers into rows. Most tests make unique document numbers from the clock and a per-test
 * prefix, so reruns don't collide. Then each test searches the lists by that number to find what
 * it just saved. Other checks read the folders of running programs found from Raiz.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services;
using belriVex.Web.Areas.AM.Controllers;
using belriVex.Web.Areas.OP.Controllers;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// The AM screens' jobs (customers, suppliers, companies) through their controllers, and the jobs
    /// that cross the outside services (RUC/DNI lookup, billing gateway, file store and image host).
    /// </summary>
    public class AmTests
    {
        /// <summary>
        /// Every test gets its controller through these helpers rather than constructing one.
        /// </summary>
        private static ClienteController Clientes() { return Programa.Controlador<ClienteController>(); }
        private static ProveedorController Proveedores() { return Programa.Controlador<ProveedorController>(); }
        private static EmpresaController Empresas() { return Programa.Controlador<EmpresaController>(); }

        private static JsonHeader Json(string editAction, object header, object detalle = null)
        {
            // JObject.FromObject on a Dictionary<string, string> gives an object with the same
            // keys, every value a string. The controllers therefore receive text, as from the
            // screens. With no detail, Detail stays null.
            return new JsonHeader { EditAction = editAction, Header = JObject.FromObject(header).ToString(), Detail = detalle == null ? null : JObject.FromObject(detalle).ToString() };
        }

        /// <summary>
        /// For present-day dates Ticks has 18 digits, so this keeps the 10 fastest-changing ones.
        /// "205" + Numero() is then 13 characters. Two calls in the same tick return the same text,
        /// so each test uses its own prefix.
        /// </summary>
        private static string Numero() { return DateTime.Now.Ticks.ToString().Substring(8); }

        /// <summary>The header the customer and supplier forms post.</summary>
        private static Dictionary<string, string> Ficha(string numero, string razonSocial)
        {
            // ClienteId "0" marks a new record. Tests copy this and override single keys, such as
            // an empty PersonalId or MonedaId to provoke a refusal, or ClienteId with a real id
            // for an edit.
            return new Dictionary<string, string>
            {
                { "ClienteId", "0" }, { "TipoPersonaId", "2" }, { "DocumentoIdentidadId", "2" }, { "NumeroDocumento", numero },
                { "RazonSocial", razonSocial }, { "NombreComercial", "" }, { "Nombres", "" }, { "ApellidoPaterno", "" }, { "ApellidoMaterno", "" },
                { "FechaNacimiento", "1990-05-01" }, { "NombreVia", "Av. Arequipa" }, { "NumeroVia", "100" }, { "Interior", "" }, { "DistritoId", "2" },
                { "Telefono", "014440000" }, { "Celular", "999888777" }, { "CorreoUno", "compras@cliente.pe" }, { "CorreoDos", "" }, { "PaginaWeb", "" },
                { "PersonalId", "1" }, { "FormaVentaId", "" }, { "MonedaId", "1" }, { "TipoPrecioId", "1" }, { "UserName", "" }, { "Password", "" },
            };
        }

        /// <summary>The object of the Tuple/Campos rows (Cliente and Empresa lists) or the cells of rows[].cell.</summary>
        private static IEnumerable<JToken> Filas(ActionResult lista)
        {
            // The list actions answer in several shapes, so the row array is looked for under
            // "data", then "aaData", then "rows".
            var json = Programa.Json(lista);
            // Object rows (Item2 or Campos) are read by field name. Rows under "cell" are arrays,
            // so callers index them by position, e.g. [0] for the id.
            return (json["data"] ?? json["aaData"] ?? json["rows"]).Select(f => f["Item2"] ?? f["Campos"] ?? f["cell"]);
        }

        private static int CrearCliente(string numero, string razonSocial)
        {
            // EditAction "1" creates the record. The list is then filtered by the unique number,
            // and Single fails the test unless exactly one row matches.
            Assert.True((bool)Programa.Json(Clientes().Create(Json("1", Ficha(numero, razonSocial))))["success"]);
            return (int)Filas(Clientes().ListarBandeja(numero, null, null).Result).Single()["Id"];
        }

        [Fact]
        public void CustomersAreCreatedListedAndEdited()
        {
            // The number gets a "205" prefix so that no other test's records share it.
            var numero = "205" + Numero();
            var id = CrearCliente(numero, "Ferretería Los Andes");
            var ficha = Ficha(numero, "Ferretería Los Andes del Sur");
            ficha["ClienteId"] = id.ToString();
            ficha["FechaNacimiento"] = "1985-03-02";
            // The same form with ClienteId set and EditAction "2" edits the record instead of
            // adding a second one.
            Assert.True((bool)Programa.Json(Clientes().Create(Json("2", ficha)))["success"]);

            var fila = Filas(Clientes().ListarBandeja(null, "LOS ANDES DEL SUR", null).Result).Single(f => (int)f["Id"] == id);
            // The saved name comes back upper-cased, accents kept, and is found by searching part
            // of the new name.
            Assert.Equal("FERRETERÍA LOS ANDES DEL SUR", (string)fila["RazonSocial"]);
            // DistritoId "2" from the form shows as this district name in the list.
            Assert.Equal("MIRAFLORES", (string)fila["Distrito"]);
            var edicion = (PartialViewResult)Clientes().Create("2", id.ToString());
            // Opening the record for editing returns a partial view whose ClienteDTO carries the
            // province of the saved district and the changed birth date.
            Assert.Equal(1, ((belriVex.Transport.ClienteDTO)edicion.Model).ProvinciaId);
            Assert.Equal(new DateTime(1985, 3, 2), ((belriVex.Transport.ClienteDTO)edicion.Model).FechaNacimiento);
        }

        [Fact]
        public void ACustomerWithoutSalespersonIsRefusedAndNotSaved()
        {
            var numero = "206" + Numero();
            var ficha = Ficha(numero, "Sin vendedor");
            // An empty salesperson must make Create answer success false.
            ficha["PersonalId"] = "";
            var respuesta = Programa.Json(Clientes().Create(Json("1", ficha)));
            Assert.False((bool)respuesta["success"]);
            // The refusal must also leave no row behind for that number.
            Assert.Empty(Filas(Clientes().ListarBandeja(numero, null, null).Result));
        }

        [Fact]
        public void QuickCreateRegistersCustomersAndSuppliers()
        {
            var ruc = "207" + Numero();
            // Both quick-create actions live on the customer controller and return the new
            // ClienteId inside data.
            var cliente = Programa.Json(Clientes().CrearCliente(Json("1", Ficha(ruc, "Rápido cliente"))));
            Assert.True((int)cliente["data"]["ClienteId"] > 0);
            // The supplier gets a different number (ruc + "9"), so the two lists can be told apart
            // below.
            var proveedor = Programa.Json(Clientes().CrearProveedor(Json("1", Ficha(ruc + "9", "Rápido proveedor"))));
            Assert.True((int)proveedor["data"]["ClienteId"] > 0);
            // A supplier created this way shows in the supplier list but not in the customer list.
            Assert.Single(Filas(Programa.Controlador<ProveedorController>("vendedor").ListarBandeja(ruc + "9", null, null).Result));
            Assert.Empty(Filas(Clientes().ListarBandeja(ruc + "9", null, null).Result));
        }

        [Fact]
        public void CustomerAddressesContactsPaymentMethodsAndTicketsAreKept()
        {
            // The customer is created first because every detail record below is posted against
            // its id.
            var id = CrearCliente("208" + Numero(), "Cliente con ficha").ToString();
            var c = Clientes();
            // Each sub-record goes in the Detail JSON with its own id "0" for new, while the
            // header carries only the owning ClienteId.
            c.DireccionGuardar(Json("1", new { ClienteId = id }, new { DireccionId = "0", NombreDireccion = "Jr. Cusco 12", Referencia = "altura cdra 3", DistritoContactoId = "1", Fiscal = "1" }));
            c.ContactoGuardar(Json("1", new { ClienteId = id }, new { ContactoId = "0", AreaId = "101", NombreContacto = "Rosa Pérez", NumeroDocumentoContacto = "41236987", TelefonoContacto = "", CelularContacto = "987654321", EmailContacto = "rosa@cliente.pe", DireccionContacto = "" }));
            c.MetodoPagoGuardar(Json("1", new { ClienteId = id }, new { MetodoPagoId = "0", TipoMetodoId = "103", Nombre = "Yape de Rosa" }));
            c.TicketGuardar(Json("1", new { ClienteId = id }, new { TicketId = "0", TipoTicketId = "102", PrioridadId = "103", EstadoTicketId = "101" }));

            // Addresses are upper-cased like the header fields.
            Assert.Equal("JR. CUSCO 12", (string)Filas(Clientes().ListarDireccion(id)).Single()["NombreDireccion"]);
            var contacto = Filas(Clientes().ListarContacto(id).Result).Single();
            // The list shows the area's name rather than the AreaId "101" that was posted.
            Assert.Equal("VENTAS", (string)contacto["NombreArea"]);
            // The e-mail is read back unchanged, not upper-cased, through the single-contact
            // lookup.
            Assert.Equal("rosa@cliente.pe", (string)Programa.Json(Clientes().GetContactoById((int)contacto["Id"]).Result)["data"]["emailContacto"]);
            // The method, ticket type and priority codes come back as names in the list columns.
            Assert.Equal("BILLETERA YAPE", (string)Filas(Clientes().ListarMetodoPago(int.Parse(id))).Single()["TipoMetodoId"]);
            var ticket = Filas(Clientes().ListarTicket(int.Parse(id))).Single();
            Assert.Equal("RECLAMO", (string)ticket["TipoTicketId"]);
            Assert.Equal("ALTA", (string)ticket["PrioridadId"]);
            // The ticket's issue date is stamped when it is saved. It is converted to local time
            // before comparing with today, so a UTC value still matches.
            Assert.Equal(DateTime.Today, ((DateTime)ticket["FechaEmision"]).ToLocalTime().Date);
        }

        [Fact]
        public void LookupsNarrowSalespeopleAndPlaces()
        {
            // The "ADMIN" filter must still include personal id 1, on both the customer and the
            // supplier controller.
            Assert.Contains(Programa.Json(Clientes().GetPersonal("ADMIN").Result)["data"], p => (int)p["id"] == 1);
            Assert.Contains(Programa.Json(Proveedores().GetPersonal("ADMIN").Result)["data"], p => (int)p["id"] == 1);
            // Department, province and district lookups for id 1 each must offer the name the test
            // expects.
            Assert.Contains(Programa.Json(Clientes().GetDepartamento(1))["data"], d => (string)d["Text"] == "LIMA");
            Assert.Contains(Programa.Json(Proveedores().GetProvincia(1))["data"], d => (string)d["Text"] == "LIMA");
            Assert.Contains(Programa.Json(Empresas().GetDistrito(1))["data"], d => (string)d["Text"] == "MIRAFLORES");
        }

        [Fact]
        public void CustomerDataIsLookedUpByRucAndDniAndUnknownNumbersAreRefused()
        {
            // The second argument differs between the RUC lookup ("27") and the DNI lookups
            // ("24"). Both return the holder's name under RazonSocial.
            var ruc = Programa.Json(Clientes().GetClienteSunat("20512987347", "27"));
            Assert.Equal("COMERCIAL RIMAC DEL SUR E.I.R.L.", (string)ruc["data"]["RazonSocial"]);
            Assert.Equal("JR. UCAYALI NRO. 456", (string)ruc["data"]["Direccion"]);
            Assert.Equal("QUISPE HUAMAN JORGE LUIS", (string)Programa.Json(Clientes().GetClienteSunat("45781236", "24"))["data"]["RazonSocial"]);
            // An unknown number answers success false, with the number in the message.
            var desconocido = Programa.Json(Clientes().GetClienteSunat("45781239", "24"));
            Assert.False((bool)desconocido["success"]);
            Assert.Contains("45781239", (string)desconocido["message"]);
            // The company screen's lookup takes only the RUC.
            Assert.Equal("ANDES TECNOLOGIA Y SERVICIOS S.A.C.", (string)Programa.Json(Empresas().GetClienteSunat("20601458722"))["data"]["RazonSocial"]);
        }

        [Fact]
        public async Task CustomersAreExportedAndTheImportTemplatesDownloaded()
        {
            var nombre = "Exportado " + Numero();
            CrearCliente("209" + Numero(), nombre);
            // The export answers an in-memory .xlsx file that NPOI reads back from its bytes.
            var excel = (FileContentResult)await Clientes().ExportCliente();
            var hoja = new XSSFWorkbook(new MemoryStream(excel.FileContents)).GetSheetAt(0);
            // The column headers are on row index 2 (the third row).
            Assert.Equal("RUC/DNI", hoja.GetRow(2).GetCell(0).StringCellValue);
            // Customer rows start at index 3. Range(3, LastRowNum - 2) covers 3 through
            // LastRowNum, e.g. LastRowNum 10 gives rows 3 to 10. The name is compared upper-cased,
            // as saved.
            Assert.Contains(Enumerable.Range(3, hoja.LastRowNum - 2), i => hoja.GetRow(i).GetCell(1).StringCellValue == nombre.ToUpper());

            var sesion = await Sesion.Ingresar();
            // The templates are fetched over HTTP with a signed-in session. Each template has its
            // header text in the first cell of the first row.
            foreach (var (url, cabecera) in new[] { ("AM/Cliente/DownloadFormat", "RUC/DNI"), ("AM/Proveedor/DownloadFormat", "NUMERO DOCUMENTO") })
            {
                var plantilla = await (await sesion.Post(url)).Content.ReadAsStreamAsync();
                Assert.Equal(cabecera, new XSSFWorkbook(plantilla).GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
            }
        }

        [Fact]
        public void SuppliersAreCreatedEditedAndKeepAddressesAndContacts()
        {
            var numero = "201" + Numero();
            Assert.True((bool)Programa.Json(Proveedores().Create(Json("1", Ficha(numero, "Distribuidora Misti"))))["success"]);
            // Supplier list rows are "cell" arrays: [0] is the id, [3] the name and [4] the trade
            // name.
            var id = (int)Filas(Proveedores().ListarBandeja(numero, null, null).Result).Single()[0];
            var ficha = Ficha(numero, "Distribuidora Misti");
            ficha["ClienteId"] = id.ToString();
            ficha["NombreComercial"] = "Misti";
            Assert.True((bool)Programa.Json(Proveedores().Create(Json("2", ficha)))["success"]);
            // The edit changed only NombreComercial, which comes back upper-cased.
            Assert.Equal("MISTI", (string)Filas(Proveedores().ListarBandeja(numero, null, null).Result).Single()[4]);

            var p = Proveedores();
            p.DireccionGuardar(Json("1", new { ClienteId = id }, new { DireccionId = "0", NombreDireccion = "Cal. Mercaderes 210", Referencia = "", DistritoContactoId = "1" }));
            p.ContactoGuardar(Json("1", new { ClienteId = id }, new { ContactoId = "0", AreaId = "102", NombreContacto = "Luis Díaz", NumeroDocumentoContacto = "", TelefonoContacto = "", CelularContacto = "", EmailContacto = "", DireccionContacto = "" }));
            // The address and contact lists of the supplier are arrays too. The address name is
            // column 1 and the contact name column 4.
            Assert.Equal("CAL. MERCADERES 210", (string)Filas(Proveedores().ListarDireccion(id.ToString())).Single()[1]);
            Assert.Equal("LUIS DÍAZ", (string)Filas(Proveedores().ListarContacto(id.ToString()).Result).Single()[4]);
        }

        [Fact]
        public void ASupplierWithoutCurrencyIsRefused()
        {
            var numero = "202" + Numero();
            var ficha = Ficha(numero, "Sin moneda");
            // A supplier with no currency must be refused and not listed.
            ficha["MonedaId"] = "";
            Assert.False((bool)Programa.Json(Proveedores().Create(Json("1", ficha)))["success"]);
            Assert.Empty(Filas(Proveedores().ListarBandeja(numero, null, null).Result));
        }

        [Fact]
        public async Task SuppliersAreImportedFromTheExcelTemplate()
        {
            var numero = "203" + Numero();
            // A workbook is built in memory with the template's "NUMERO DOCUMENTO" header in row 0
            // and one supplier in row 1.
            var libro = new XSSFWorkbook();
            var hoja = libro.CreateSheet("PROVEEDORES");
            hoja.CreateRow(0).CreateCell(0).SetCellValue("NUMERO DOCUMENTO");
            var fila = hoja.CreateRow(1);
            fila.CreateCell(0).SetCellValue(numero);
            fila.CreateCell(1).SetCellValue("IMPORTADORA DEL PACIFICO");
            var datos = new MemoryStream();
            libro.Write(datos);

            // Archivo hands the workbook bytes to the action as a posted .xlsx file.
            var respuesta = Programa.Json(await Proveedores().ReadExcelFile(new Archivo("proveedores.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", datos.ToArray())));
            // On failure the server's message becomes the assertion text.
            Assert.True((bool)respuesta["success"], (string)respuesta["message"]);
            Assert.Equal("IMPORTADORA DEL PACIFICO", (string)Filas(Proveedores().ListarBandeja(numero, null, null).Result).Single()[3]);
        }

        [Fact]
        public async Task CompaniesAreSavedWithLogoAndCertificateAndPushedToTheGateway()
        {
            var header = new Dictionary<string, string>
            {
                { "EmpresaId", "" }, { "DocumentoIdentidadId", "2" }, { "NumeroRuc", "20455703817" }, { "RazonSocial", "DISTRIBUIDORA MISTI S.R.L." },
                { "Nombre", "MISTI" }, { "Direccion", "CAL. MERCADERES 210" }, { "Urbanizacion", "" }, { "DistritoId", "1" }, { "Telefono", "054200300" },
                { "Correo", "ventas@misti.pe" }, { "PaginaWeb", "" }, { "ServerSmtp", "" }, { "PuertoSmtp", "" }, { "Usuario", "" }, { "Contrasena", "" },
                { "CorreoRemitente", "" }, { "AliasCorreo", "" }, { "UsuarioSol", "MODDATOS" }, { "ClaveSol", "moddatos" }, { "ContrasenaFirma", "" },
            };
            // Files go through the running application, which keeps them in its FileUpload folder.
            var web = await Navegador();
            // A multipart form like the screen's: anti-forgery token, EditAction "1", the header
            // JSON, and two files under the field names fileImage and fileFirma.
            var formulario = new MultipartFormDataContent
            {
                { new StringContent(web.Item2), "__RequestVerificationToken" }, { new StringContent("1"), "EditAction" },
                { new StringContent(JObject.FromObject(header).ToString()), "Header" },
                { new ByteArrayContent(Encoding.ASCII.GetBytes("PNG logo")), "fileImage", "logo.png" },
                { new ByteArrayContent(new byte[] { 1, 2, 3 }), "fileFirma", "firma.pfx" },
            };
            var respuesta = JObject.Parse(await (await web.Item1.PostAsync("AM/Empresa/Create", formulario)).Content.ReadAsStringAsync());
            Assert.True((bool)respuesta["success"], (string)respuesta["message"]);

            // The saved files land under the web project's App_Data/archivos/<RUC>, with the logo
            // in LOGO and the certificate in CERTIFICADO.
            var carpeta = Path.Combine(Raiz(), "007_belriVexWeb", "App_Data", "archivos", "20455703817");
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(carpeta, "LOGO"), "*.png"));
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(carpeta, "CERTIFICADO"), "*.pfx"));
            var empresa = Filas(Empresas().ListarBandeja(null, null, "20455703817", null)).Single();
            // The id read from the list turns the next post into an edit.
            header["EmpresaId"] = (string)empresa["empresaId"];
            header["Telefono"] = "054200301";
            // This edit is posted through the controller with no files (null, null).
            Assert.True((bool)Programa.Json(await Empresas().Create(Json("2", header), null, null))["success"]);
            Assert.Equal("054200301", (string)Filas(Empresas().ListarBandeja(null, null, "20455703817", null)).Single()["telefono"]);

            // The gateway keeps what it was sent (run.sh gives it .run/servicios as its data folder).
            var enviada = JObject.Parse(File.ReadAllText(Path.Combine(Raiz(), ".run", "servicios", "empresas", "20455703817.json")));
            Assert.Equal("054200301", (string)enviada["Telefono"]);
            // The gateway's copy also holds an Ubigeo, which was not in the posted header, so it
            // is derived from DistritoId.
            Assert.Equal("150101", (string)enviada["Ubigeo"]);

            // A company the gateway refuses is not saved, and the answer says why.
            header["EmpresaId"] = "";
            // A second company under a different RUC, which the gateway is expected to refuse.
            header["NumeroRuc"] = "20455703818";
            var rechazo = Programa.Json(await Empresas().Create(Json("1", header), null, null));
            Assert.False((bool)rechazo["success"]);
            Assert.Contains("RUC", (string)rechazo["message"]);
            // Nothing may be saved for the refused RUC.
            Assert.Empty(Filas(Empresas().ListarBandeja(null, null, "20455703818", null)));
        }

        [Fact]
        public async Task ACustomerPhotoIsStoredAndServedByTheImageHost()
        {
            var id = CrearCliente("210" + Numero(), "Cliente con foto");
            // The Guid makes each run's bytes unique, so the served image can only match this
            // upload.
            var imagen = Encoding.ASCII.GetBytes("\u0089PNG foto " + Guid.NewGuid());
            var web = await Navegador();
            var formulario = new MultipartFormDataContent
            {
                { new StringContent(web.Item2), "__RequestVerificationToken" },
                { new StringContent(id.ToString()), "clienteId" },
                { new ByteArrayContent(imagen) { Headers = { { "Content-Type", "image/png" } } }, "fileBase", "foto.png" },
            };
            // The upload goes through the running site, signed in and with the token taken from
            // Navegador.
            var subida = await web.Item1.PostAsync("AM/Cliente/FileUpload", formulario);
            Assert.Equal(HttpStatusCode.OK, subida.StatusCode);

            // The customer's Avatar holds the stored file name, which keeps the upload's .png
            // extension.
            var nombre = ((IClienteService)DependencyResolver.Current.GetService(typeof(IClienteService))).GetById(id).Avatar;
            Assert.EndsWith(".png", nombre);
            // The file is fetched from the image host at UrlPathImg plus that name, with a plain
            // client and no session. It must come back with the same type and bytes.
            var servida = await new HttpClient().GetAsync(ConfigurationManager.AppSettings["UrlPathImg"] + nombre);
            Assert.Equal("image/png", servida.Content.Headers.ContentType.MediaType);
            Assert.Equal(imagen, await servida.Content.ReadAsByteArrayAsync());
        }

        [Fact]
        public async Task ACreditNotePdfIsFetchedFromTheGateway()
        {
            var nota = new
            {
                IdDocumento = "FC01-" + Numero().Substring(0, 6), TipoDocumento = "07", FechaEmision = DateTime.Today.ToString("yyyy-MM-dd"), Moneda = "PEN",
                Emisor = new { NroDocumento = "20601458722", NombreLegal = "BELRIVEX DEMO S.A.C." },
                Receptor = new { NroDocumento = "20512987347", NombreLegal = "COMERCIAL RIMAC DEL SUR E.I.R.L." },
                Discrepancias = new[] { new { NroReferencia = "F001-00000010", Tipo = "01", Descripcion = "ANULACION DE LA OPERACION" } },
                Items = new[] { new { Cantidad = 2m, UnidadMedida = "NIU", Descripcion = "LECHE EVAPORADA 400 G", Impuesto = 1.28m, TotalVenta = 7.08m } },
                Gravadas = 5.80m, TotalIgv = 1.28m, TotalVenta = 7.08m,
            };
            // Only this call's side effects matter, since its result is discarded. It runs before
            // DependencyResolver.Current is read.
            Clientes();
            var cliente = (IServiceClient)DependencyResolver.Current.GetService(typeof(IServiceClient));
            // The note is sent to the gateway, whose answer carries the ResponseId that the report
            // action fetches the PDF by.
            var enviado = JObject.Parse(await (await cliente.PostAsync("notascreditos/v1/documento", nota)).Content.ReadAsStringAsync());
            Assert.True((bool)enviado["success"], (string)enviado["error"]);

            var pdf = await Programa.Controlador<NotaCreditoController>().Reporte((string)enviado["ResponseId"], "0", "A4");
            var bytes = new MemoryStream();
            pdf.FileStream.CopyTo(bytes);
            Assert.Equal("application/pdf", pdf.ContentType);
            // A PDF file begins with the bytes "%PDF".
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(bytes.ToArray(), 0, 4));
            // ISO-8859-1 maps each byte to one character, so the document id is found only if its
            // bytes appear as they are in the file.
            Assert.Contains(nota.IdDocumento, Encoding.GetEncoding("ISO-8859-1").GetString(bytes.ToArray()));
        }

        /// <summary>The repository's root (where run.sh is), whose folders the running programs use.</summary>
        private static string Raiz()
        {
            // Starts from the test binaries and climbs parent folders. If no run.sh is found,
            // Parent ends as null and the loop throws.
            var carpeta = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(carpeta.FullName, "run.sh"))) { carpeta = carpeta.Parent; }
            return carpeta.FullName;
        }

        /// <summary>A signed-in client of the running application and the page's anti-forgery token.</summary>
        private static async Task<Tuple<HttpClient, string>> Navegador()
        {
            // The cookie container keeps the sign-in cookie between requests.
            var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Sesion.Base) };
            // This header makes IsAjaxRequest true on the server, so an unauthorized request gets
            // 401 instead of a redirect to the sign-in page.
            http.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
            // The sign-in form needs its own anti-forgery token, taken from the login page.
            var token = Sesion.Token(await http.GetStringAsync("Account/Login"));
            await http.PostAsync("Account/Login", new FormUrlEncodedContent(new Dictionary<string, string> { { "__RequestVerificationToken", token }, { "userName", "admin" }, { "password", "admin" } }));
            // After signing in, a fresh token is read from the home page, because MVC anti-forgery
            // tokens are tied to the signed-in user name.
            return Tuple.Create(http, Sesion.Token(await http.GetStringAsync("")));
        }

        /// <summary>A posted file, as MVC hands it to an action.</summary>
        private class Archivo : HttpPostedFileBase
        {
            /// <summary>
            /// Only these four members are overridden. HttpPostedFileBase's other members throw
            /// NotImplementedException, so the action under test may use only these.
            /// </summary>
            private readonly string nombre, tipo;
            private readonly MemoryStream datos;
            public Archivo(string nombre, string tipo, byte[] contenido) { this.nombre = nombre; this.tipo = tipo; datos = new MemoryStream(contenido); }
            public override string FileName { get { return nombre; } }
            public override string ContentType { get { return tipo; } }
            /// <summary>
            /// The stream's length is cast to int, which is enough for the small files built here.
            /// </summary>
            public override int ContentLength { get { return (int)datos.Length; } }
            public override Stream InputStream { get { return datos; } }
        }
    }
}
