// Stand-in, on 127.0.0.1, for the outside HTTP services belriVex calls, for local runs and tests:
// the e-invoicing gateway (UrlApiRest), the RUC/DNI lookup (UrlApiRuc), the mail relay (UrlApiSupport),
// the exchange-rate service (UrlTipoCambio) and the product image host (UrlPathImg).
// Run: dotnet ExternalServices.dll --urls http://127.0.0.1:5080 --data <folder where it keeps documents, mails and files>
//      [--archivos <the application's FileUpload folder>]  (images the application keeps on local disk are served too)
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.WebUtilities;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null); // names as ServiceResult spells them
var app = builder.Build();
string datos = Path.GetFullPath(app.Configuration["data"] ?? throw new ArgumentException("Falta --data <carpeta>"));
string Carpeta(string sub) => Directory.CreateDirectory(Path.Combine(datos, sub)).FullName;
string Semilla(string archivo) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datos", archivo));
var inv = CultureInfo.InvariantCulture;
var opcNodo = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
async Task<JsonObject?> LeerJson(HttpRequest req)
{
    try { return JsonNode.Parse(await new StreamReader(req.Body).ReadToEndAsync(), opcNodo) as JsonObject; }
    catch (JsonException) { return null; }
}

// ---- E-invoicing gateway (UrlApiRest) ----
var nombres = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
{
    ["facturas"] = "La Factura", ["boletas"] = "La Boleta de Venta", ["notascreditos"] = "La Nota de Crédito",
    ["notasdebitos"] = "La Nota de Débito", ["guiasremision"] = "La Guía de Remisión", ["resumenDiarios"] = "El Resumen Diario",
    ["comunicacionBaja"] = "La Comunicación de Baja",
};
app.MapPost("{tipo}/v1/documento", async (string tipo, HttpRequest req) =>
{
    if (!nombres.TryGetValue(tipo, out var nombre)) return Results.NotFound();
    var doc = await LeerJson(req);
    if (doc == null) return Results.Json(Rechazo("El cuerpo no es un documento JSON"), statusCode: 400);
    var error = Validar(tipo.ToLowerInvariant(), doc);
    if (error != null) return Results.Json(Rechazo(error));
    var id = Guid.NewGuid().ToString("N");
    var emisor = doc["Emisor"] ?? doc["Remitente"];
    var descripcion = $"{nombre} {Txt(doc, "IdDocumento")} ha sido {(nombre.StartsWith("El ") ? "aceptado" : "aceptada")}";
    var guardado = new JsonObject
    {
        ["Tipo"] = nombre.Split(' ', 2)[1], ["Recibido"] = DateTime.Now.ToString("s"), ["Descripcion"] = descripcion,
        ["Archivo"] = $"{Txt(emisor, "NroDocumento")}-{Txt(doc, "TipoDocumento")}-{Txt(doc, "IdDocumento")}", ["Documento"] = doc,
    };
    await File.WriteAllTextAsync(Path.Combine(Carpeta("documentos"), id + ".json"), guardado.ToJsonString());
    string Enlace(string f) => $"{req.Scheme}://{req.Host}/filesDownload/{f}?requestId={id}";
    return Results.Json(new
    {
        success = true, ResponseId = id, error = (string?)null,
        Links = new { Xml = Enlace("xml"), Pdf = Enlace("pdf"), Cdr = Enlace("cdr") },
        Response = new { Code = 200, Description = descripcion },
    });
});

// PDF, XML and CDR of a kept document; the code sends "filesDownload/pdf?" + "requestId=<ResponseId>".
app.MapGet("filesDownload/{formato}", (string formato, HttpRequest req) =>
{
    var q = QueryHelpers.ParseQuery(req.QueryString.Value?.TrimStart('?'));
    var id = Path.GetFileName(q.TryGetValue("requestId", out var v) ? v.ToString() : "");
    var archivo = Path.Combine(Carpeta("documentos"), id + ".json");
    if (id == "" || !File.Exists(archivo)) return Results.NotFound();
    var k = JsonNode.Parse(File.ReadAllText(archivo), opcNodo)!;
    return formato.ToLowerInvariant() switch
    {
        "pdf" => Results.File(Pdf(Lineas(k)), "application/pdf", Txt(k, "Archivo") + ".pdf"),
        "xml" => Results.Text(Xml("Documento", k["Documento"]).ToString(), "application/xml", Encoding.UTF8),
        "cdr" => Results.File(Cdr(k), "application/zip", "R-" + Txt(k, "Archivo") + ".zip"),
        _ => Results.NotFound(),
    };
});

// Copy of a file the app stored in Azure: headers NroDocumento and Ruta say where it belongs.
app.MapPost("filesDownload/UploadFile", async (HttpRequest req) =>
{
    if (!req.HasFormContentType) return Results.Json(Rechazo("Se esperaba multipart/form-data"), statusCode: 400);
    var form = await req.ReadFormAsync();
    var carpeta = Carpeta(Path.Combine("archivos", Segura(req.Headers["NroDocumento"]), Segura(req.Headers["Ruta"])));
    foreach (var f in form.Files)
    {
        await using var s = File.Create(Path.Combine(carpeta, Path.GetFileName(f.FileName)));
        await f.CopyToAsync(s);
    }
    return Results.Json(Exito(null, $"{form.Files.Count} archivo(s) guardado(s)"));
});

// Company registration (RestSharp AddObject: form-urlencoded).
app.MapPost("empresas", async (HttpRequest req) =>
{
    JsonObject? empresa = new(opcNodo);
    if (req.HasFormContentType) foreach (var (clave, valor) in await req.ReadFormAsync()) empresa[clave] = valor.ToString();
    else empresa = await LeerJson(req);
    var ruc = Txt(empresa, "NumeroRuc");
    if (empresa == null || !RucValido(ruc) || Txt(empresa, "RazonSocial") == "")
        return Results.Json(Rechazo("La empresa necesita un RUC válido (NumeroRuc) y su razón social (RazonSocial)"));
    await File.WriteAllTextAsync(Path.Combine(Carpeta("empresas"), ruc + ".json"), empresa.ToJsonString());
    return Results.Json(Exito(ruc, $"Empresa {ruc} registrada"));
});

// ---- RUC/DNI lookup (UrlApiRuc) ----
var padron = JsonNode.Parse(Semilla("contribuyentes.json"))!.AsArray();
(int, object) Consulta(string? numero, string tipo)
{
    numero = numero?.Trim() ?? "";
    if (tipo == "") tipo = numero.Length == 8 ? "dni" : "ruc";
    if (tipo == "dni" ? !(numero.Length == 8 && numero.All(char.IsAsciiDigit)) : !RucValido(numero))
        return (400, $"El número '{numero}' no es un {tipo.ToUpperInvariant()} válido");
    var p = padron.FirstOrDefault(x => Txt(x, "numeroDocumento") == numero);
    return p == null ? (404, $"No se encontró el {tipo.ToUpperInvariant()} {numero}") : (200, p);
}
IResult Plana((int codigo, object r) c) => Results.Json(c.codigo == 200 ? c.r : new { error = c.r }, statusCode: c.codigo);
app.MapGet("dni", (string? numero) => Plana(Consulta(numero, "dni")));
app.MapGet("ruc", (string? numero) => Plana(Consulta(numero, "ruc")));
app.MapGet("/", (string? numero) => numero == null ? Results.NotFound() : Plana(Consulta(numero, "")));
app.MapGet("Contribuyentes/{ruc}", (string ruc) =>
{
    var (codigo, r) = Consulta(ruc, "ruc");
    return Results.Json(codigo == 200 ? new { success = true, data = (object?)r, error = (object?)null } : new { success = false, data = (object?)null, error = (object?)r }, statusCode: codigo);
});

// ---- Mail relay (UrlApiSupport): each mail becomes one .eml file ----
app.MapPost("smtp/invoices", async (HttpRequest req) =>
{
    var m = await LeerJson(req);
    if (m == null) return Results.Json(Rechazo("El cuerpo no es un correo JSON"), statusCode: 400);
    var para = Txt(m, "ToEmailAddressLst").Split(',', ';').Prepend(Txt(m, "ToEmailAddress"))
        .Select(s => s.Trim()).Where(s => s.Contains('@')).Distinct().ToList();
    if (para.Count == 0) return Results.Json(Rechazo("El correo no tiene destinatario"), statusCode: 400);
    var html = Txt(m, "BodyHtml");
    var cuerpo = html != "" ? html : Txt(m, "BodyText") != "" ? Txt(m, "BodyText") :
        $"Estimado(a) {Txt(m, "NombreCliente")}:\r\n\r\n{Txt(m, "NombreEmpresaEmisor")} (RUC {Txt(m, "NumeroDocumentoEmisor")}) le envía su " +
        $"{Txt(m, "TipoDocumento")} {Txt(m, "NumeroSerie")} emitido el {Txt(m, "FechaEmision")}.\r\n\r\nPDF: {Txt(m, "UrlPdf")}\r\nXML: {Txt(m, "UrlXml")}\r\n";
    var eml = $"From: {Mime(Txt(m, "FromAdressTitle"))} <{Txt(m, "FromAddress")}>\r\nTo: {string.Join(", ", para)}\r\n" +
        $"Subject: {Mime(Txt(m, "Subject"))}\r\nDate: {DateTimeOffset.UtcNow:r}\r\nMessage-ID: <{Guid.NewGuid():N}@belrivex.local>\r\n" +
        $"MIME-Version: 1.0\r\nContent-Type: text/{(html != "" ? "html" : "plain")}; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n{cuerpo}";
    await File.WriteAllTextAsync(Path.Combine(Carpeta("correos"), $"{DateTime.Now:yyyyMMdd-HHmmssfff}-{Guid.NewGuid():N}.eml"), eml);
    return Results.Json(Exito(Txt(m, "RequestId"), "Correo enviado a " + string.Join(", ", para)));
});

// ---- Exchange rate (UrlTipoCambio): nearest earlier date in the data file ----
var tasas = JsonSerializer.Deserialize<List<Tasa>>(Semilla("tipocambio.json"), JsonSerializerOptions.Web)!;
Tasa? TasaDe(IQueryCollection q, out string? error)
{
    error = null;
    var fecha = DateOnly.FromDateTime(DateTime.Today);
    string? f = q["fecha"].FirstOrDefault() ?? q["date"].FirstOrDefault();
    if (f != null && !DateOnly.TryParseExact(f, ["yyyy-MM-dd", "dd/MM/yyyy"], inv, DateTimeStyles.None, out fecha)) error = $"Fecha no válida: {f}";
    else if (f == null && int.TryParse(q["anio"].FirstOrDefault() ?? q["year"].FirstOrDefault(), out var anio))
    {
        var mes = int.TryParse(q["mes"].FirstOrDefault() ?? q["month"].FirstOrDefault(), out var m) ? m : 12;
        var dia = int.TryParse(q["dia"].FirstOrDefault() ?? q["day"].FirstOrDefault(), out var d) ? d : 0;
        try { fecha = new DateOnly(anio, mes, dia > 0 ? dia : DateTime.DaysInMonth(anio, mes)); }
        catch (ArgumentException) { error = "Año, mes o día no válidos"; }
    }
    var t = error == null ? tasas.Where(x => x.Fecha <= fecha).MaxBy(x => x.Fecha) : null;
    if (error == null && t == null) error = $"No hay tipo de cambio al {fecha:yyyy-MM-dd}";
    return t;
}
app.MapGet("tipo-cambio-sunat", (HttpRequest req) =>
    TasaDe(req.Query, out var error) is { } t ? Results.Json(t) : Results.Json(new { error }, statusCode: error!.StartsWith("No hay") ? 404 : 400));
app.MapGet("api/exchange", (HttpRequest req) =>
    TasaDe(req.Query, out var error) is { } t ? Results.Text(t.Venta.ToString(inv)) : Results.Text(error, statusCode: 404));

// ---- Product images (UrlPathImg = http://host/img/): from <data>/imagenes, files kept by UploadFile,
// or the application's local file store (--archivos) of companies that are not online ----
var tiposMime = new FileExtensionContentTypeProvider();
var almacenLocal = app.Configuration["archivos"] is { Length: > 0 } a ? Path.GetFullPath(a) : null;
app.MapGet("img/{*nombre}", (string nombre) =>
{
    var archivo = Path.GetFileName(nombre);
    if (!tiposMime.TryGetContentType(archivo, out var tipo) || !tipo.StartsWith("image/")) return Results.NotFound();
    var ruta = new[] { Carpeta("imagenes"), Carpeta("archivos"), almacenLocal }.Where(Directory.Exists)
        .SelectMany(c => Directory.EnumerateFiles(c, "*", SearchOption.AllDirectories)).FirstOrDefault(r => Path.GetFileName(r) == archivo);
    return ruta == null ? Results.NotFound() : Results.File(ruta, tipo);
});

app.Run();

// What the tax authority needs before it accepts a document; null when it can be accepted.
static string? Validar(string tipo, JsonObject d)
{
    var emisor = d[tipo == "guiasremision" ? "Remitente" : "Emisor"];
    if (Txt(d, "IdDocumento") == "") return "Falta el número del documento (IdDocumento)";
    if (!RucValido(Txt(emisor, "NroDocumento"))) return $"El RUC del emisor '{Txt(emisor, "NroDocumento")}' no es válido";
    if (Txt(emisor, "NombreLegal") == "") return "Falta la razón social del emisor";
    const decimal tolerancia = 0.05m;
    if (tipo == "resumendiarios")
    {
        var resumenes = Lista(d, "Resumenes");
        if (resumenes.Count == 0) return "El resumen diario no incluye documentos";
        var malo = resumenes.FirstOrDefault(r => Math.Abs(Num(r, "Gravadas") + Num(r, "Exoneradas") + Num(r, "Inafectas") + Num(r, "Exportacion")
            + Num(r, "TotalIgv") + Num(r, "TotalIsc") + Num(r, "TotalOtrosImpuestos") - Num(r, "TotalDescuentos") - Num(r, "TotalVenta")) > tolerancia);
        return malo == null ? null : $"Los importes del documento {Txt(malo, "IdDocumento")} no suman su total";
    }
    if (tipo == "comunicacionbaja")
    {
        var bajas = Lista(d, "Bajas");
        if (bajas.Count == 0) return "La comunicación de baja no incluye documentos";
        return bajas.Any(b => Txt(b, "Serie") == "" || Txt(b, "Correlativo") == "" || Txt(b, "MotivoBaja") == "")
            ? "Cada documento dado de baja necesita serie, correlativo y motivo" : null;
    }
    var receptor = d[tipo == "guiasremision" ? "Destinatario" : "Receptor"];
    if (Txt(receptor, "NroDocumento") == "" || Txt(receptor, "NombreLegal") == "") return "Faltan el documento o el nombre del receptor";
    if (tipo == "facturas" && !RucValido(Txt(receptor, "NroDocumento"))) return "Una factura requiere un receptor con RUC válido";
    if (tipo == "guiasremision")
    {
        var bienes = Lista(d, "BienesATransportar");
        if (bienes.Count == 0 || bienes.Any(b => Num(b, "Cantidad") <= 0 || Txt(b, "Descripcion") == "")) return "La guía necesita bienes a transportar con descripción y cantidad";
        return Txt(d["DireccionPartida"], "DireccionCompleta") == "" || Txt(d["DireccionLlegada"], "DireccionCompleta") == ""
            ? "Faltan las direcciones de partida o de llegada" : null;
    }
    if (tipo.StartsWith("notas") && !Lista(d, "Discrepancias").Select(x => Txt(x, "NroReferencia")).Concat(Lista(d, "Relacionados").Select(x => Txt(x, "NroDocumento"))).Any(s => s != ""))
        return "La nota no indica el documento que modifica";
    var items = Lista(d, "Items");
    if (items.Count == 0) return "El documento no tiene ítems";
    if (items.Any(i => Num(i, "Cantidad") <= 0 || Txt(i, "Descripcion") == "")) return "Cada ítem necesita descripción y cantidad mayor que cero";
    decimal margen = tolerancia + 0.01m * items.Count, valor = Num(d, "Gravadas") + Num(d, "Inafectas") + Num(d, "Exoneradas"), total = Num(d, "TotalVenta");
    if (Math.Abs(valor + Num(d, "TotalIgv") + Num(d, "TotalIsc") + Num(d, "TotalOtrosTributos") - Num(d, "DescuentoGlobal") - total) > margen)
        return $"Los totales no cuadran: gravadas + inafectas + exoneradas + IGV = {valor + Num(d, "TotalIgv")}, total = {total}";
    if (Math.Abs(items.Sum(i => Num(i, "Impuesto")) - Num(d, "TotalIgv")) > margen) return "El IGV de los ítems no suma el IGV total";
    var suma = items.Sum(i => Num(i, "TotalVenta"));
    return Math.Abs(suma - total) > margen && Math.Abs(suma - valor) > margen ? $"Los ítems suman {suma}, que no es el total ({total}) ni el valor de venta ({valor})" : null;
}

static bool RucValido(string r)
{
    if (r.Length != 11 || !r.All(char.IsAsciiDigit) || !new[] { "10", "15", "17", "20" }.Contains(r[..2])) return false;
    int[] pesos = [5, 4, 3, 2, 7, 6, 5, 4, 3, 2];
    int dv = 11 - pesos.Select((p, i) => p * (r[i] - '0')).Sum() % 11;
    return r[10] - '0' == dv % 10;  // 10 → 0, 11 → 1
}

static string Txt(JsonNode? n, string clave) =>
    (n as JsonObject)?[clave] is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : "";
static decimal Num(JsonNode? n, string clave) => (n as JsonObject)?[clave] is JsonValue v && v.TryGetValue<decimal>(out var d) ? d : 0m;
static List<JsonNode?> Lista(JsonNode? n, string clave) => ((n as JsonObject)?[clave] as JsonArray)?.ToList() ?? [];
static object Exito(string? id, string descripcion) => new { success = true, ResponseId = id, error = (string?)null, Response = new { Code = 200, Description = descripcion } };
static object Rechazo(string error) => new { success = false, ResponseId = (string?)null, error, Response = new { Code = 400, Description = error } };
static string Segura(string? ruta)
{
    var partes = (ruta ?? "").Split('/', '\\').Where(p => p is not ("" or "." or "..")).ToArray();
    return partes.Length == 0 ? "general" : Path.Combine(partes);
}
static string Mime(string s) => $"=?utf-8?B?{Convert.ToBase64String(Encoding.UTF8.GetBytes(s))}?=";

// The lines the PDF shows: issuer, number, receiver, items and total.
static List<string> Lineas(JsonNode k)
{
    var d = k["Documento"];
    var emisor = d?["Emisor"] ?? d?["Remitente"];
    var receptor = d?["Receptor"] ?? d?["Destinatario"];
    var l = new List<string> { $"{Txt(emisor, "NombreLegal")}   RUC {Txt(emisor, "NroDocumento")}", "", $"{Txt(k, "Tipo").ToUpperInvariant()} {Txt(d, "IdDocumento")}", $"Fecha de emisión: {Txt(d, "FechaEmision")}" };
    if (receptor != null) l.Add($"Receptor: {Txt(receptor, "NombreLegal")}   Doc. {Txt(receptor, "NroDocumento")}");
    l.Add("");
    l.AddRange(Lista(d, "Items").Select(i => $"{Num(i, "Cantidad"),8:0.##} {Txt(i, "UnidadMedida"),-4} {Txt(i, "Descripcion")}   {Num(i, "TotalVenta"):0.00}"));
    l.AddRange(Lista(d, "BienesATransportar").Select(i => $"{Num(i, "Cantidad"),8:0.##} {Txt(i, "UnidadMedida"),-4} {Txt(i, "Descripcion")}"));
    l.AddRange(Lista(d, "Resumenes").Select(r => $"{Txt(r, "IdDocumento")}   {Txt(r, "Moneda")} {Num(r, "TotalVenta"):0.00}"));
    l.AddRange(Lista(d, "Bajas").Select(b => $"{Txt(b, "Serie")}-{Txt(b, "Correlativo")}   {Txt(b, "MotivoBaja")}"));
    l.Add("");
    var (bienes, bajas, resumenes) = (Lista(d, "BienesATransportar"), Lista(d, "Bajas"), Lista(d, "Resumenes"));
    l.Add(bienes.Count > 0 ? $"Peso bruto total: {Num(d, "PesoBrutoTotal"):0.##}" : bajas.Count > 0 ? $"Documentos dados de baja: {bajas.Count}"
        : resumenes.Count > 0 ? $"TOTAL {resumenes.Sum(r => Num(r, "TotalVenta")):0.00}" : $"TOTAL {Txt(d, "Moneda")} {Num(d, "TotalVenta"):0.00}");
    l.Add(Txt(k, "Descripcion"));
    return l.Count > 55 ? [.. l.Take(54), "..."] : l;
}

// One A4 page, Helvetica, WinAnsi text (one byte per character, so string offsets are byte offsets).
static byte[] Pdf(List<string> lineas)
{
    var texto = new StringBuilder("BT /F1 10 Tf 14 TL 50 800 Td\n");
    foreach (var l in lineas) texto.Append('(').Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
    texto.Append("ET");
    string[] objetos =
    [
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        $"<< /Length {texto.Length} >>\nstream\n{texto}\nendstream",
    ];
    var pdf = new StringBuilder("%PDF-1.4\n");
    var posiciones = new List<int>();
    for (int i = 0; i < objetos.Length; i++) { posiciones.Add(pdf.Length); pdf.Append($"{i + 1} 0 obj\n{objetos[i]}\nendobj\n"); }
    int xref = pdf.Length;
    pdf.Append($"xref\n0 {objetos.Length + 1}\n0000000000 65535 f \n");
    foreach (var p in posiciones) pdf.Append($"{p:D10} 00000 n \n");
    pdf.Append($"trailer\n<< /Size {objetos.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
    return Encoding.Latin1.GetBytes(pdf.ToString());
}

// The kept document as XML (element names are the JSON property names).
static XElement Xml(string nombre, JsonNode? n) => n switch
{
    JsonObject o => new XElement(nombre, o.Select(p => Xml(p.Key, p.Value))),
    JsonArray a => new XElement(nombre, a.Select(x => Xml("Item", x))),
    _ => new XElement(nombre, n is JsonValue v && v.TryGetValue<string>(out var s) ? s : n?.ToJsonString()),
};

// CDR: a zip holding the authority's answer (R-<file>.xml) with response code 0 (accepted).
static byte[] Cdr(JsonNode k)
{
    var ms = new MemoryStream();
    using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
    using (var w = new StreamWriter(zip.CreateEntry($"R-{Txt(k, "Archivo")}.xml").Open()))
        w.Write(new XElement("ApplicationResponse", new XElement("ResponseDate", Txt(k, "Recibido")),
            new XElement("ReferenceID", Txt(k["Documento"], "IdDocumento")), new XElement("ResponseCode", 0),
            new XElement("Description", Txt(k, "Descripcion"))).ToString());
    return ms.ToArray();
}

record Tasa(DateOnly Fecha, decimal Compra, decimal Venta);
