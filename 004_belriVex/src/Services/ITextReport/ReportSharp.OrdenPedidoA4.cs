/*
 * Builds an A4 order document as a PDF in memory and returns its bytes, taking every printed value
 * from one EntidadViewModel. The single method stacks four iText tables in a fixed order: a
 * company header beside the logo, a customer and terms block, the line items, and a totals block,
 * followed by a footer with a QR code whose text is assembled from fields of the same model. All
 * content goes through one Document bound to a MemoryStream. The bytes are read only after that
 * Document is closed, because the PDF is not complete until then.
 */
using belriVex.Common;
using belriVex.Transport;
using belriVex.Transport.Reportes;
using belriVex.Transport.ViewModel;
using iText.Kernel.Pdf;
using iText.Kernel.Geom;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;
using System.IO;
using System.Linq;
using iText.Kernel.Font;
using iText.Kernel.Colors;
using iText.Layout.Borders;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Returns the finished PDF as a byte array; every stream and iText object is created and
        /// closed inside, so the caller owns nothing but the array. The model must carry
        /// empresaView, clienteView and listItem, because each is dereferenced without a check; a
        /// null listItem makes the foreach below throw NullReferenceException. Output length grows
        /// with the number of items, and iText carries a table onto further pages when it does not
        /// fit on one.
        /// </summary>
        public byte[] ReportOrdenPedidoA4(EntidadViewModel documento)
        {
            // The QR payload joins six fields with a pipe in this order: the company's document
            // number, code, id, tax amount, total and issue date. Numbers use the default ToString
            // of their type and the current culture, not the "0.00" used in the printed totals, so
            // a tax of 18.5 can appear here as "18.5" while the page shows "18.50". A null field
            // becomes an empty segment, as in "A||B", because string concatenation treats null as
            // empty.
            var textoQr = documento.empresaView.NumeroDocumento + "|" +
                       documento.Codigo + "|" +
                       documento.IdDocumento + "|" +
                       documento.MontoImpuesto + "|" +
                       documento.MontoTotal + "|" +
                       documento.FechaEmision;
            // Used only in the footer, where GenerateQRCodeImageBinary turns textoQr into the
            // image bytes placed in the last table.
            QRCodeTagHelper qrCoder = new QRCodeTagHelper();

            // Standard Times fonts are built into PDF viewers, so no font data is embedded. These
            // objects are created on every call because an iText PdfFont cannot be reused across
            // PdfDocument instances. The regular face is used for values and company details.
            PdfFont font = PdfFontFactory.CreateFont(iText.IO.Font.Constants.StandardFonts.TIMES_ROMAN);
            // The bold face marks labels, the company name and the document box. Cells that never
            // call SetFont, such as the item rows and the totals, fall back to the document
            // default font instead of either of these.
            PdfFont fontBold = PdfFontFactory.CreateFont(iText.IO.Font.Constants.StandardFonts.TIMES_BOLD);
            // Declared outside the using block so the copied bytes outlive the stream. If any step
            // throws before the copy, the exception propagates and no value is returned.
            byte[] bytesStream = null;

            // The MemoryStream is the only destination of the PDF; the using block disposes it
            // after its bytes have been copied out.
            using (var stream = new MemoryStream())
            {
                // The PdfDocument owns this writer, and the writer wraps the stream, so closing
                // the document at the end flushes the cross-reference table and trailer into the
                // stream and closes both.
                PdfDocument pdfDoc = new PdfDocument(new PdfWriter(stream));
                // Tagging adds a logical structure tree, so each paragraph and table cell added
                // below is also recorded as a structure element that accessibility tools can read.
                pdfDoc.SetTagged();
                // PageSize.A4 is 595 by 842 points. Every table below is set to 100 percent of the
                // width that remains inside the margins.
                Document doc = new Document(pdfDoc, PageSize.A4);
                // Margins go top, right, bottom, left: 20, 30, 50, 30 points. With a page width of
                // 595 the content width is 595 - 30 - 30 = 535 points, the base for every
                // percentage column below.
                doc.SetMargins(20, 30, 50, 30);
                PdfWriter pdfWriterstream = new PdfWriter(stream);
                pdfWriterstream.SetCloseStream(false);

                // Each section below assigns a new Cell to these variables before adding it, so a
                // variable's value after one table is added has no effect on the next table.
                Cell celdaLogo = new Cell();
                Cell celdaRazonSocial = new Cell();
                Cell celdaRuc = new Cell();
                Cell celdaDireccion = new Cell();
                Cell celdaOrden = new Cell();
                Cell celdaTelefono = new Cell();
                Cell celldaPedido = new Cell();
                Cell celdaPaginaWeb = new Cell();
                Cell celdaCodigo = new Cell();
                Cell celdaCorreo = new Cell();
                Cell celdaCabecera;
                Cell celdaCabecera2;
                Cell celdaCabeceraFormaPago;
                Cell celdaCabeceraFormaPago2;
                Cell celdaCabeceraMoneda;
                Cell celdaCabeceraMoneda2;
                Cell celdaCabeceraOrden;
                Cell celdaCabeceraOrden2;
                Cell celdaCabeceraGuiaRemision;
                Cell celdaCabeceraGuiaRemision2;
                Cell celdaCabeceraDireccion;
                Cell celdaCabeceraDireccion2;
                Cell celdaDescripcion;
                Cell celdaCantidad;
                Cell celdaUnid;
                Cell celdaPrecio;
                Cell celdaTotal;
                Cell celdaFirma;


                // Header grid with relative columns 3.5 : 7.5 : 3.5, a total of 14.5. On 535
                // points that is about 129, 277 and 129 points: logo, company details and a framed
                // document box.
                Table tablaEncabezado = new Table(UnitValue.CreatePercentArray(new float[] { 3.5f, 7.5f, 3.5f }));
                tablaEncabezado.SetWidth(UnitValue.CreatePercentValue(100));
                tablaEncabezado.SetMarginBottom(8);

                // Logo is a helper of this class that receives the model's LogoImg; its result is
                // wrapped as a layout image here.
                iText.Layout.Element.Image imgLogo = new iText.Layout.Element.Image(Logo(documento.LogoImg));
                // ScaleToFit keeps the aspect ratio inside an 80 by 80 point box, so a 400 by 200
                // source becomes 80 by 40. The side margins of 20 points keep it off the edges of
                // the 129-point column.
                imgLogo.ScaleToFit(80, 80);
                imgLogo.SetMarginLeft(20);
                imgLogo.SetMarginRight(20);

                // Spanning five rows keeps the logo beside all five header rows, so the ten cells
                // that follow fill only the middle and right columns, alternating middle then
                // right: company name and RUC, address and "ORDEN DE", phone and "PEDIDO", web
                // site and a blank, e-mail and code. Adding or removing any one of those ten cells
                // shifts every later cell into the wrong column.
                celdaLogo = new Cell(5, 0).Add(imgLogo)
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontSize(8);
                tablaEncabezado.AddCell(celdaLogo);

                //CELDA 2 -----------------------------------
                celdaRazonSocial = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.empresaView.RazonSocial))
                    .SetFont(fontBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tablaEncabezado.AddCell(celdaRazonSocial);

                // The right-hand cells form one framed box. This first one keeps its top and sides
                // and drops its bottom, the three middle ones drop top and bottom, and the code
                // cell drops only its top, so the side borders join into a single outline around
                // RUC, title and code.
                celdaRuc = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("RUC: " + documento.empresaView.NumeroDocumento))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tablaEncabezado.AddCell(celdaRuc);

                // Cells in the middle column drop all four borders, so the company details read as
                // free text between the logo and the framed box.
                celdaDireccion = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.empresaView.Direccion))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tablaEncabezado.AddCell(celdaDireccion);

                // "ORDEN DE" here and "PEDIDO" two cells later stack in the right column as a
                // two-line title above the code.
                celdaOrden = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("ORDEN DE"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tablaEncabezado.AddCell(celdaOrden);

                // The label prefixes are literal text. A null Telefono, WebSite or Correo still
                // prints its label, because concatenation treats null as empty.
                celdaTelefono = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("Teléfono: " + documento.empresaView.Telefono))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tablaEncabezado.AddCell(celdaTelefono);

                celldaPedido = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("PEDIDO"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tablaEncabezado.AddCell(celldaPedido);

                celdaPaginaWeb = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("Pagina Web: " + documento.empresaView.WebSite))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tablaEncabezado.AddCell(celdaPaginaWeb);

                // This blank right-hand cell must still be added so that the e-mail and code cells
                // land in row five. It keeps its side borders, which continue the outline of the
                // box.
                celdaOrden = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(""))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tablaEncabezado.AddCell(celdaOrden);

                celdaCorreo = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("Correo: " + documento.empresaView.Correo))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tablaEncabezado.AddCell(celdaCorreo);

                // The code cell closes the box: it keeps its bottom border, the last horizontal
                // line of the right column.
                celdaCodigo = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Codigo))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                tablaEncabezado.AddCell(celdaCodigo);

                // Each doc.Add places the table at the current layout position, so the sections
                // appear top to bottom in the order they are added here.
                doc.Add(tablaEncabezado);

                //TABLA 2

                Table tablaCabecera = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 3.5f, 1.5f, 1.8f }));
                // Customer block with four columns 1.5 : 3.5 : 1.5 : 1.8, a total of 8.3, laid out
                // as label and value on the left and label and value on the right. On 535 points
                // the labels are about 97 points each, the left value about 226 and the right
                // value about 116. Each of the five rows adds exactly four cells in this order.
                tablaCabecera.SetWidth(UnitValue.CreatePercentValue(100));
                tablaCabecera.SetMarginBottom(8);

                //FILA 1
                celdaCabecera = new Cell()
                .Add(new iText.Layout.Element.Paragraph("SEÑOR(ES):"))
                .SetFont(fontBold)
                .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(7);
                // Labels drop their right border and values their left, so each pair reads as one
                // field. Top borders stay only in the first row and bottom borders only in the
                // fifth, so the left pair and the right pair each form one framed box five rows
                // tall.
                tablaCabecera.AddCell(celdaCabecera);

                celdaCabecera2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.clienteView.RazonSocial))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera2);

                celdaCabeceraFormaPago = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("COND. DE PAGO:"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraFormaPago);

                celdaCabeceraFormaPago2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.FormaPago))
                    .SetFont(font)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraFormaPago2);


                //FILA 2

                celdaCabecera = new Cell()
                .Add(new iText.Layout.Element.Paragraph("RUC/DNI:"))
                .SetFont(fontBold)
                .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera);

                celdaCabecera2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.clienteView.NumeroDocumento))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera2);

                celdaCabeceraMoneda = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("MONEDA"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraMoneda);

                // Moneda is printed as supplied. The symbol shown beside the amounts further down
                // comes from Simbolo instead, so the two are separate fields.
                celdaCabeceraMoneda2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.Moneda))
                    .SetFont(font)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraMoneda2);

                //FILA 3
                celdaCabecera = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("DIRECCIÓN:"))
                    .SetFont(fontBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera);

                celdaCabecera2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.clienteView.Direccion))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera2);

                celdaCabeceraOrden = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("ORDEN COMPRA:"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraOrden);

                // A missing purchase-order number prints as an empty string, so the cell is still
                // added and the row keeps its four cells. This value is centred, while the other
                // values in the block are left-aligned.
                celdaCabeceraOrden2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(string.IsNullOrEmpty(documento.OrdenCompra) ? "" : documento.OrdenCompra))
                    .SetFont(font)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraOrden2);

                // FILA 4

                celdaCabecera = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("FECHA EMISIÓN:"))
                    .SetFont(fontBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera);

                // The issue date is printed exactly as the model holds it, the same string that
                // ends the QR payload; no date formatting happens here.
                celdaCabecera2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(documento.FechaEmision))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera2);

                celdaCabeceraGuiaRemision = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("GUIA REMISIÓN"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraGuiaRemision);

                // The guide number has the same null guard: an absent value yields an empty cell,
                // not a missing one.
                celdaCabeceraGuiaRemision2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(string.IsNullOrEmpty(documento.GuiaRemision) ? "" : documento.GuiaRemision))
                    .SetFont(font)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraGuiaRemision2);

                //FILA 5
                celdaCabecera = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("FECHA VECIMIENTO:"))
                    .SetFont(fontBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabecera);

                // An absent expiry date still produces a value cell, which keeps the bottom border
                // of the left box continuous.
                celdaCabecera2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(string.IsNullOrEmpty(documento.FechaVencimiento) ? "" : documento.FechaVencimiento))
                    .SetFont(font)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                tablaCabecera.AddCell(celdaCabecera2);

                // As the fifth row, this quotation pair keeps its bottom borders, which close the
                // right box.
                celdaCabeceraDireccion = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("COTIZACIÓN"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraDireccion);

                celdaCabeceraDireccion2 = new Cell()
                    .Add(new iText.Layout.Element.Paragraph(string.IsNullOrEmpty(documento.NumeroCotizacion) ? "" : documento.NumeroCotizacion))
                    .SetFont(font)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tablaCabecera.AddCell(celdaCabeceraDireccion2);
                doc.Add(tablaCabecera);

                //TABLA 3 Detalle
                Table tablaDetalle = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 7.5f, 1f, 1f, 2f, 2f }));
                // Line-item grid with six columns 1.5 : 7.5 : 1 : 1 : 2 : 2, a total of 15. On 535
                // points that is about 53.5, 267.5, 35.7, 35.7, 71.3 and 71.3 points. The header
                // row comes first, and each item then adds exactly six cells in the same order,
                // which keeps the columns aligned.
                tablaDetalle.SetWidth(UnitValue.CreatePercentValue(100));
                tablaDetalle.SetMarginBottom(8);

                // Column headers are bold and centred. The item cells below set no font, so they
                // use the document default.
                celdaCodigo = new Cell().Add(new iText.Layout.Element.Paragraph("CÓDIGO"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
                tablaDetalle.AddCell(celdaCodigo);

                celdaDescripcion = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("DESCRIPCION"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
                tablaDetalle.AddCell(celdaDescripcion);

                celdaCantidad = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("CANT"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
                tablaDetalle.AddCell(celdaCantidad);

                celdaUnid = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("UNID"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
                tablaDetalle.AddCell(celdaUnid);

                celdaPrecio = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("PREC UNIT"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
                tablaDetalle.AddCell(celdaPrecio);

                celdaTotal = new Cell()
                    .Add(new iText.Layout.Element.Paragraph("TOTAL"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
                tablaDetalle.AddCell(celdaTotal);

                // Adds one table row per entry of listItem, in list order. An empty list leaves
                // only the header row.
                foreach (var item in documento.listItem)
                {
                    celdaCodigo = new Cell()
                        .Add(new iText.Layout.Element.Paragraph(item.Codigo.ToString()))
                        .SetFontSize(7)
                        .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.LEFT)
                        .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT);
                    tablaDetalle.AddCell(celdaCodigo);

                    celdaDescripcion = new Cell()
                        .Add(new iText.Layout.Element.Paragraph(item.Descripcion))
                        .SetFontSize(7)
                        .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.LEFT)
                        .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.LEFT);
                    tablaDetalle.AddCell(celdaDescripcion);

                    // Quantity uses the default ToString of its type in the current culture, so 3
                    // prints as "3" and a fractional quantity shows only the digits it has. It is
                    // right-aligned like the amounts.
                    celdaCantidad = new Cell()
                        .Add(new iText.Layout.Element.Paragraph(item.Cantidad.ToString()))
                        .SetFontSize(7)
                        .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                    tablaDetalle.AddCell(celdaCantidad);

                    // A missing unit prints blank, so the row still gets its fourth cell.
                    celdaUnid = new Cell()
                        .Add(new iText.Layout.Element.Paragraph(string.IsNullOrEmpty(item.UnidadMedida) ? "" : item.UnidadMedida))
                        .SetFontSize(7)
                        .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.CENTER)
                        .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
                    tablaDetalle.AddCell(celdaUnid);

                    // The "0.00" format always shows two decimals and no thousands separator:
                    // 1234.5 prints as "1234.50" and 0.456 rounds to "0.46". The decimal mark
                    // follows the current culture.
                    celdaPrecio = new Cell()
                        .Add(new iText.Layout.Element.Paragraph(item.ValorUnitario.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                    tablaDetalle.AddCell(celdaPrecio);

                    // ImporteTotal is taken straight from the item; nothing here derives it from
                    // Cantidad and ValorUnitario.
                    celdaTotal = new Cell()
                        .Add(new iText.Layout.Element.Paragraph(item.ImporteTotal.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                    tablaDetalle.AddCell(celdaTotal);
                }

                doc.Add(tablaDetalle);

                // COLOCAR TOTALES

                Table tablaDetalle2 = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 8f, 1f, 1f, 2f, 2f }));
                // The totals grid uses 1 : 8 : 1 : 1 : 2 : 2, which also totals 15. Its last two
                // columns are therefore 2/15 of 535, about 71.3 points each, the same widths as
                // "PREC UNIT" and "TOTAL" above, so labels sit under the unit prices and amounts
                // under the item totals. The first four columns are never filled one by one,
                // because every row either spans them with a blank cell or spans all six.
                tablaDetalle2.SetWidth(UnitValue.CreatePercentValue(100));
                tablaDetalle2.SetMarginBottom(8);

                // Each totals row is one blank cell spanning four columns plus a label and an
                // amount, six columns in all. This first blank keeps its top border and drops its
                // bottom, and the later ones drop both, so the blanks merge into one open area
                // that the amount-in-words row closes at the bottom.
                celdaDescripcion = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                    .SetBorderBottom(iText.Layout.Borders.Border.NO_BORDER);
                tablaDetalle2.AddCell(celdaDescripcion);

                celdaPrecio = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL GRAVADA"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaPrecio);

                // Every amount is prefixed with documento.Simbolo and a space and formatted
                // "0.00". For example, a Simbolo of "$" and a SubTotal of 100 print as "$ 100.00".
                // SubTotal is the value shown in the TOTAL GRAVADA row.
                celdaTotal = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaTotal);

                celdaDescripcion = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                    .SetBorderTop(iText.Layout.Borders.Border.NO_BORDER)
                    .SetBorderBottom(iText.Layout.Borders.Border.NO_BORDER);
                tablaDetalle2.AddCell(celdaDescripcion);

                celdaPrecio = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL INAFECTO"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaPrecio);

                celdaTotal = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaTotal);

                celdaDescripcion = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                    .SetBorderTop(iText.Layout.Borders.Border.NO_BORDER)
                    .SetBorderBottom(iText.Layout.Borders.Border.NO_BORDER);
                tablaDetalle2.AddCell(celdaDescripcion);

                celdaPrecio = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL GRATUITA"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaPrecio);

                celdaTotal = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaTotal);

                celdaDescripcion = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                    .SetBorderTop(iText.Layout.Borders.Border.NO_BORDER)
                    .SetBorderBottom(iText.Layout.Borders.Border.NO_BORDER);
                tablaDetalle2.AddCell(celdaDescripcion);

                celdaPrecio = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL EXONERADO"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaPrecio);

                celdaTotal = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaTotal);

                celdaDescripcion = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                    .SetBorderTop(iText.Layout.Borders.Border.NO_BORDER)
                    .SetBorderBottom(iText.Layout.Borders.Border.NO_BORDER);
                tablaDetalle2.AddCell(celdaDescripcion);

                // The 18% is fixed text in the label. MontoImpuesto is printed as supplied and is
                // not computed from any rate here, so editing the label does not change the amount
                // shown.
                celdaPrecio = new Cell().Add(new iText.Layout.Element.Paragraph("IGV (18%)"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaPrecio);

                celdaTotal = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaTotal);

                celdaDescripcion = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                    .SetBorderTop(iText.Layout.Borders.Border.NO_BORDER)
                    .SetBorderBottom(iText.Layout.Borders.Border.NO_BORDER);
                tablaDetalle2.AddCell(celdaDescripcion);

                celdaPrecio = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaPrecio);

                // MontoTotal is used three times: in this cell, in the amount in words below, and
                // in the QR payload. Each use formats it differently.
                celdaTotal = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.RIGHT);
                tablaDetalle2.AddCell(celdaTotal);

                // This cell spans all six columns and keeps its borders, which closes the totals
                // block. Its text is "IMPORTE EN LETRAS: " followed by the string
                // Conversion.Enletras returns for MontoTotal.
                celdaDescripcion = new Cell(1, 6).Add(new iText.Layout.Element.Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal)))
                    .SetFontSize(7);
                tablaDetalle2.AddCell(celdaDescripcion);
                doc.Add(tablaDetalle2);

                // TABLA 4
                Table tablaDetalle3 = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f }));
                // Footer grid of six columns, 1 followed by five of 1.5, a total of 8.5. The QR
                // cell spans the first two columns, 2.5/8.5 of 535 or about 157 points, and the
                // text cell spans the other four, about 378 points.
                tablaDetalle3.SetWidth(UnitValue.CreatePercentValue(100));
                tablaDetalle3.SetMarginBottom(8);

                // ImageDataFactory.Create reads the image format from the bytes that
                // GenerateQRCodeImageBinary returns for textoQr. Unlike the logo, no ScaleToFit is
                // applied, so the drawn size comes from the generated image.
                iText.Layout.Element.Image qrCode = new iText.Layout.Element.Image(iText.IO.Image.ImageDataFactory.Create(qrCoder.GenerateQRCodeImageBinary(textoQr)));
                // The QR cell drops its right border and the text cell drops its left, so the two
                // read as one framed footer.
                celdaFirma = new Cell(1, 2).Add(qrCode).SetBorderRight(iText.Layout.Borders.Border.NO_BORDER);
                tablaDetalle3.AddCell(celdaFirma);

                // The text cell spans three rows and four columns and is centred both ways.
                celdaDireccion = new Cell(3, 4).Add(new iText.Layout.Element.Paragraph("Representación impresa de comprobantes electronicos"))
                    .SetBorderLeft(iText.Layout.Borders.Border.NO_BORDER)
                    .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER)
                    .SetFontSize(7);
                tablaDetalle3.AddCell(celdaDireccion);

                doc.Add(tablaDetalle3);

                // Closing the Document also closes the PdfDocument and its writer, which finishes
                // the file; bytes read before this point would form an incomplete PDF. The
                // MemoryStream is closed as well, and ToArray still works on a closed
                // MemoryStream.
                doc.Close();

                // ToArray copies the whole written buffer regardless of the stream's Position, so
                // no rewind is needed first.
                bytesStream = stream.ToArray();
            }

            // Reached only when every step above succeeded. The array is an independent copy that
            // outlives the disposed stream.
            return bytesStream;

        }

    }

}
