/*
 * Builds an A4 invoice PDF in memory from one view model and returns its bytes. Content is laid
 * out with iText tables, added top to bottom: a header with the company logo, company data and a
 * boxed document label, then a bordered block of customer and payment fields, then a line-item
 * grid ending in the totals, and finally a QR code with a printed-representation note. The QR
 * code's text is built first from company, document and amount fields. The PDF only becomes
 * complete when the layout document is closed, so the bytes are read from the stream after that.
 */
using System.Linq;
using System.Web;
using System.IO;
using belriVex.Common;
using belriVex.Transport.ViewModel;
using belriVex.Transport.Reportes;

using iText.IO;
using iText.Layout;
using iText.Layout.Properties;
using iText.Layout.Font;
using iText.Layout.Element;
using iText.Kernel;
using iText.Kernel.Font;
using iText.Kernel.Events;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Extgstate;
using iText.Kernel.Pdf.Tagutils;
using iText.Kernel.Utils;
using iText.Kernel.Crypto;

using iText.Layout.Borders;
using iText.Kernel.Colors;
using iText.IO.Image;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        #region Factura

        /// <summary>
        /// Returns the finished PDF as a byte array; tamanio picks the page size and falls back to
        /// A4 when null. documento must carry empresaView, clienteView and listItem, since each is
        /// dereferenced without a null check.
        /// </summary>
        public byte[] ReportFacturaA4(EntidadViewModel documento, iText.Kernel.Geom.PageSize tamanio = null)
        {
            // The QR text joins six values with "|" in a fixed order: company document number,
            // Codigo, IdDocumento, MontoImpuesto, MontoTotal, FechaEmision. string.Concat uses
            // each value's default ToString, not the "0.00" format used in the tables, so the
            // amounts in the QR code may be written differently from the printed totals.
            string qrCodeContent = string.Concat(
                documento.empresaView.NumeroDocumento, "|",
                documento.Codigo, "|",
                documento.IdDocumento, "|",
                documento.MontoImpuesto, "|",
                documento.MontoTotal, "|",
                documento.FechaEmision);

            // Turns qrCodeContent into an image only at the footer; creating the helper here has
            // no effect on the layout above.
            var generarQR = new QRCodeTagHelper();

            // Times-Roman and Times-Bold are the standard PDF fonts, so no font file is loaded.
            // They are created inside each call because an iText PdfFont is tied to the document
            // it is first used in. Item rows and totals never call SetFont, so they use the
            // document's default font instead.
            PdfFont times = PdfFontFactory.CreateFont("Times-Roman");
            PdfFont times_bold = PdfFontFactory.CreateFont("Times-Bold");
            // Stays null until the stream has been read after Close; it is the method's only
            // result.
            byte[] pdfBytes = null;

            // The whole PDF is written to this memory stream, and nothing touches the file system
            // except the fallback logo path.
            using (var pdfStream = new MemoryStream())
            {
                // The PdfWriter given to PdfDocument is the one that receives the content, so
                // everything added to document ends up in pdfStream.
                PdfDocument pdf = new PdfDocument(new PdfWriter(pdfStream));
                // Marks the PDF as tagged, so iText also writes a logical structure tree for the
                // content it lays out.
                pdf.SetTagged();
                // tamanio ?? A4 lets a caller print on another page size while the default stays
                // A4.
                Document document = new Document(pdf, tamanio ?? iText.Kernel.Geom.PageSize.A4);
                // iText's margin order is top, right, bottom, left, so this gives 20pt at the top,
                // 30pt on the sides and 50pt at the bottom.
                document.SetMargins(20, 30, 50, 30);
                PdfWriter writer = new PdfWriter(pdfStream);
                writer.SetCloseStream(false);

                // These cell variables are reassigned with new cells below before they are added;
                // cx is reused for many cells, each added to its table right after it is built.
                Cell c1 = new Cell();

                Cell c2 = new Cell();
                Cell c3 = new Cell();
                Cell c4 = new Cell();
                Cell c5 = new Cell();

                Cell c6 = new Cell();
                Cell c7 = new Cell();
                Cell c8 = new Cell();

                Cell cx = new Cell();
                Cell c9 = new Cell();
                Cell c10 = new Cell();
                Cell c11 = new Cell();

                // Header table: three columns in the ratio 3.5 : 7.5 : 3.5 of the full width,
                // about 24%, 52% and 24%; logo on the left, company data in the middle, document
                // label on the right.
                Table tb0 = new Table(UnitValue.CreatePercentArray(new float[] { 3.5f, 7.5f, 3.5f })).SetWidth(UnitValue.CreatePercentValue(100)).SetMarginBottom(8);

                // Customer table: four columns, label/value/label/value, in the ratio 1.5 : 3.5 :
                // 1.5 : 1.8, so the first value column is the widest at about 42%.
                Table tb = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 3.5f, 1.5f, 1.8f })).SetWidth(UnitValue.CreatePercentValue(100)).SetMarginBottom(8);
                // Item grid: six columns whose ratios add up to 15, so the 7.5 description column
                // takes half the width; the summary rows below reuse the same six columns.
                Table tb2 = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 7.5f, 1f, 1f, 2f, 2f })).SetWidth(UnitValue.CreatePercentValue(100)).SetMarginBottom(8);
                // Footer table: six columns, 1 : 1.5 × 5 (total 8.5); only the first two hold the
                // QR code.
                Table tb3 = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f })).SetWidth(UnitValue.CreatePercentValue(100)).SetMarginBottom(8);

                // Uses the logo bytes from documento when present, otherwise a server file mapped
                // from folderPathImg. The fallback relies on HttpContext.Current, which exists
                // only inside an ASP.NET request, so calling without one and without LogoImg
                // fails.
                Image imgLogoImg = documento.LogoImg != null ? new Image(ImageDataFactory.Create(documento.LogoImg)) :
                                                               new Image(ImageDataFactory.Create(HttpContext.Current.Server.MapPath(folderPathImg)));

                // ScaleToFit keeps the aspect ratio inside an 80 × 80 box; for example a 200 × 100
                // image is drawn at 80 × 40.
                imgLogoImg.ScaleToFit(80f, 80f);
                imgLogoImg.SetMarginLeft(20f);
                imgLogoImg.SetMarginRight(20f);

                // The logo cell spans five rows of the first column. The ten cells that follow
                // fill the other two columns two per row, so the header is exactly five rows tall.
                c1 = new Cell(5, 0).Add(imgLogoImg)
                    .SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(8);
                tb0.AddCell(c1);

                // The middle column (this cell, then Direccion, Teléfono, Pagina Web and Correo)
                // has all borders removed so the company data reads as plain text.
                c2 = new Cell().Add(new Paragraph(documento.empresaView.RazonSocial))
                    .SetFont(times_bold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tb0.AddCell(c2);

                // The right-column cells keep their left and right borders and drop only top or
                // bottom as needed. RUC keeps its top border and the Codigo cell keeps its bottom,
                // so together the five cells draw one box around RUC, FACTURA, ELECTRONICA, a
                // blank row and the document code.
                c3 = new Cell().Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento))
                    .SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tb0.AddCell(c3);

                c4 = new Cell().Add(new Paragraph(documento.empresaView.Direccion))
                    .SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tb0.AddCell(c4);

                // Removing both top and bottom here, as in the next two right-column cells, keeps
                // the box continuous, with no lines inside it.
                c5 = new Cell().Add(new Paragraph("FACTURA"))
                    .SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tb0.AddCell(c5);

                cx = new Cell().Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono))
                    .SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tb0.AddCell(cx);

                c6 = new Cell().Add(new Paragraph("ELECTRONICA"))
                    .SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tb0.AddCell(c6);

                c7 = new Cell().Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite))
                    .SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tb0.AddCell(c7);

                // An empty paragraph keeps the fourth header row inside the right-column box, so
                // the document code lands in the fifth row next to Correo.
                c8 = new Cell().Add(new Paragraph(""))
                    .SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                tb0.AddCell(c8);

                cx = new Cell().Add(new Paragraph("Correo: " + documento.empresaView.Correo))
                    .SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                tb0.AddCell(cx);

                // This is the only right-column cell that keeps its bottom border, which closes
                // the box.
                c9 = new Cell().Add(new Paragraph(documento.Codigo))
                    .SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                tb0.AddCell(c9);

                // The header is added before the other tables, so it is laid out first at the top
                // of the first page.
                document.Add(tb0);

                //DATOS DEL CLIENTE
                    
                cx = new Cell().Add(new Paragraph("SEÑOR(ES):")).SetFont(times_bold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                // The customer block is five rows of label/value pairs. Cells remove inner borders
                // so that only an outer frame shows: the first row keeps top borders, the last row
                // keeps bottom borders, left labels keep the left border and the right-hand values
                // keep the right border.
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.clienteView.RazonSocial))
                    .SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                // The second label in each row keeps its left border, which draws a vertical
                // divider splitting the block into two halves.
                cx = new Cell().Add(new Paragraph("COND. DE PAGO:")).SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                // This value cell keeps its right border, which forms the right edge of the frame
                // for this row.
                cx = new Cell().Add(new Paragraph(documento.FormaPago)).SetFont(times)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);




                // Middle rows drop both top and bottom borders, so no horizontal lines appear
                // between fields.
                cx = new Cell().Add(new Paragraph("RUC/DNI:")).SetFont(times_bold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.clienteView.NumeroDocumento)).SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);


                cx = new Cell().Add(new Paragraph("MONEDA")).SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.Moneda)).SetFont(times)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph("DIRECCIÓN:")).SetFont(times_bold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.clienteView.Direccion)).SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph("ORDEN COMPRA:")).SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                // OrdenCompra, GuiaRemision and NumeroCotizacion are swapped for "" when null; the
                // other customer fields are passed to Paragraph as they are.
                cx = new Cell().Add(new Paragraph(documento.OrdenCompra == null ? "" : documento.OrdenCompra)).SetFont(times)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);



                cx = new Cell().Add(new Paragraph("FECHA EMISIÓN:")).SetFont(times_bold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.FechaEmision)).SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph("GUIA REMISIÓN")).SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.GuiaRemision == null ? "" : documento.GuiaRemision)).SetFont(times)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);




                // The last row keeps its bottom borders and drops the top ones, closing the frame
                // under the fifth pair of fields.
                cx = new Cell().Add(new Paragraph("FECHA VECIMIENTO:")).SetFont(times_bold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.FechaVencimiento)).SetFont(times)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph("COTIZACIÓN")).SetFont(times_bold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.NumeroCotizacion == null ? "" : documento.NumeroCotizacion)).SetFont(times)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tb.AddCell(cx);


                // Added after the header, so the customer block follows it with the table's 8pt
                // bottom margin between them.
                document.Add(tb);
                
                //Detalle del documento
                cx = new Cell().Add(new Paragraph("CÓDIGO"))
                    .SetFont(times_bold)
                    .SetBackgroundColor(ColorConstants.BLACK)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                // The header row uses white bold text on black. It is the first row of the grid,
                // and each item adds six more cells, which is exactly one row.
                tb2.AddCell(cx);

                c10 = new Cell().Add(new Paragraph("DESCRIPCION"))
                    .SetFont(times_bold)
                    .SetFontSize(7)
                    .SetBackgroundColor(ColorConstants.BLACK)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tb2.AddCell(c10);

                c11 = new Cell().Add(new Paragraph("CANT"))
                    .SetFont(times_bold)
                    .SetFontSize(7)
                    .SetBackgroundColor(ColorConstants.BLACK)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tb2.AddCell(c11);

                Cell c00 = new Cell().Add(new Paragraph("UNID"))
                    .SetFont(times_bold)
                    .SetFontSize(7)
                    .SetBackgroundColor(ColorConstants.BLACK)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tb2.AddCell(c00);

                Cell c01 = new Cell().Add(new Paragraph("PREC UNIT"))
                    .SetFont(times_bold)
                    .SetFontSize(7)
                    .SetBackgroundColor(ColorConstants.BLACK)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tb2.AddCell(c01);

                Cell c02 = new Cell().Add(new Paragraph("TOTAL"))
                    .SetFont(times_bold)
                    .SetFontSize(7)
                    .SetBackgroundColor(ColorConstants.BLACK)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tb2.AddCell(c02);

                // One row per item in listItem order. An empty list leaves only the header row
                // followed by the totals.
                foreach (var item in documento.listItem)
                {
                    // Codigo is converted with ToString, so a non-string code prints in its
                    // default form.
                    var cx1 = new Cell().Add(new Paragraph(item.Codigo.ToString()))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tb2.AddCell(cx1);

                    var cx2 = new Cell().Add(new Paragraph(item.Descripcion))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tb2.AddCell(cx2);

                    // Cantidad uses the default ToString, so it shows as many decimals as the
                    // value carries, unlike the money columns.
                    var cx3 = new Cell().Add(new Paragraph(item.Cantidad.ToString()))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tb2.AddCell(cx3);

                    var cx4 = new Cell().Add(new Paragraph(item.UnidadMedida))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                    tb2.AddCell(cx4);

                    // "0.00" always prints two decimals and rounds extra ones; for example 12.5
                    // becomes "12.50" and 3.456 becomes "3.46". The decimal separator follows the
                    // current culture.
                    var cx5 = new Cell().Add(new Paragraph(item.ValorUnitario.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tb2.AddCell(cx5);

                    var cx6 = new Cell().Add(new Paragraph(item.ImporteTotal.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tb2.AddCell(cx6);
                }

                //subtotal

                cx = new Cell(1, 4).Add(new Paragraph(""))
                    .SetBorderBottom(Border.NO_BORDER);
                // Each summary row is an empty cell spanning the first four columns, then a label
                // and an amount, which fills all six columns. This first spacer keeps its top
                // border, which closes the item grid, and drops its bottom border.
                tb2.AddCell(cx);

                // Labels and amounts in the summary rows are right-aligned so they line up under
                // PREC UNIT and TOTAL.
                cx = new Cell().Add(new Paragraph("TOTAL GRAVADA"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                // Each amount is prefixed with documento.Simbolo and a space; for example a
                // Simbolo of "S/" with a SubTotal of 100 prints "S/ 100.00".
                cx = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                // Later spacers drop both top and bottom borders, so the area left of the totals
                // reads as one blank block.
                cx = new Cell(1, 4).Add(new Paragraph(""))
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph("TOTAL INAFECTO"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell(1, 4).Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph("TOTAL GRATUITA"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell(1, 4).Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph("TOTAL EXONERADO"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell(1, 4).Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                tb2.AddCell(cx);

                // The "18%" in this label is fixed text; the amount shown next to it is
                // MontoImpuesto as supplied, not calculated here.
                cx = new Cell().Add(new Paragraph("IGV (18%)"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                // MontoImpuesto is the same value that was placed in the QR text, here formatted
                // with two decimals.
                cx = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell(1, 4).Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph("TOTAL"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                cx = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tb2.AddCell(cx);

                // A full-width row spanning all six columns shows MontoTotal in words as returned
                // by Conversion.Enletras, and ends the item grid.
                cx = new Cell(1, 6).Add(new Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal)))
                    .SetFontSize(7);
                tb2.AddCell(cx);

                //Footer
                document.Add(tb2);
                // The QR image is built from the text assembled at the start, and whatever
                // GenerateQRCodeImageBinary returns is passed straight to ImageDataFactory.Create.
                Image imageqr = new Image(ImageDataFactory.Create(generarQR.GenerateQRCodeImageBinary(qrCodeContent)));


                // The QR cell covers the first two columns, about 29% of the width, and has no
                // right border so it joins the text cell into one frame.
                cx = new Cell(1, 2).Add(imageqr).SetBorderRight(Border.NO_BORDER);
                tb3.AddCell(cx);

                // The note cell spans four columns and three rows and has no left border; with the
                // QR cell it gives a single bordered footer box.
                cx = new Cell(3, 4).Add(new Paragraph("Representación impresa de comprobantes electronicos"))
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(7);
                tb3.AddCell(cx);
                // The footer table is added last, so it follows the item grid and moves to a new
                // page if there is no room left.
                document.Add(tb3);

                // Closing the document finishes the PDF, including its trailing structures.
                // Reading the stream before this would give an incomplete file.
                document.Close();
                // MemoryStream.ToArray still returns the contents after the stream has been closed
                // by the writer, so this copy is taken after Close.
                pdfBytes = pdfStream.ToArray();

            }
            // Returns the PDF bytes; an exception thrown while building leaves the using block
            // through the exception, and no partial array is returned.
            return pdfBytes;
        }

        #endregion
    }
}
