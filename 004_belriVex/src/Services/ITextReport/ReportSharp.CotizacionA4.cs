/*
 * Builds an A4 quotation PDF in memory from one EntidadViewModel and returns the finished file as
 * a byte array. ReportCotizacionA4 lays out five tables from top to bottom: an issuer header with
 * a logo, a block of customer and payment terms, one row per line item with a picture and amounts,
 * a totals block ending with the amount in words, and a footer with a QR code built from key
 * document fields. Each cell is built with iText layout calls and added to its table in reading
 * order, so the order of the AddCell calls decides where each value lands. The document is closed
 * before the bytes of the memory stream are copied out.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using belriVex.Common;
using belriVex.Transport.Reportes;
using belriVex.Transport.ViewModel;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Draw;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Renders the quotation and returns the full PDF file bytes. The result is complete only
        /// because Close runs inside the using block before ToArray. documento, its empresaView and
        /// clienteView, and listItem must not be null, because their members are read directly. A
        /// live ASP.NET request is needed whenever a fallback image is loaded.
        /// </summary>
        public byte[] ReportCotizacionA4(EntidadViewModel documento)
        {
            // Pipe-joined text that is later encoded into the footer QR code. The fields are
            // issuer NumeroDocumento, Codigo, IdDocumento, MontoImpuesto, MontoTotal and
            // FechaEmision, in that order. For example, the values A, B, 7, 18, 118 and D give
            // "A|B|7|18|118|D". string.Format turns a null argument into an empty segment, so the
            // five pipes are always there. Numbers use the current culture's default formatting,
            // so the separator inside an amount can differ between servers.
            string Data = string.Format("{0}|{1}|{2}|{3}|{4}|{5}", documento.empresaView.NumeroDocumento, documento.Codigo, documento.IdDocumento, documento.MontoImpuesto, documento.MontoTotal, documento.FechaEmision);
            // Used only once, near the end, to turn Data into image bytes for the footer table.
            QRCodeTagHelper QRgenerator = new QRCodeTagHelper();

            // These are names of the built-in standard PDF fonts, so PdfFontFactory needs no font
            // file. Each call creates its own PdfFont objects. Cells that never call SetFont fall
            // back to iText's default font, and the item and totals rows do exactly that.
            PdfFont fontTimesRoman = PdfFontFactory.CreateFont("Times-Roman");
            PdfFont fontTimesBold = PdfFontFactory.CreateFont("Times-Bold");

            // Stays null until the using block finishes. An exception during layout propagates out
            // of the method, so no partial array is ever returned.
            byte[] bytes = null;

            // All PDF output goes into this in-memory stream; no file is written at any point.
            using (MemoryStream msBytes = new MemoryStream())
            {
                // The PdfWriter streams the PDF structure into msBytes as the document is built
                // and closed.
                PdfDocument pdfDoc = new PdfDocument(new PdfWriter(msBytes));

                // Tagging must be switched on before any content is added, so that every element
                // added afterwards is recorded in the document's logical structure tree.
                pdfDoc.SetTagged();
                Document documentPDF = new Document(pdfDoc, PageSize.A4);
                // SetMargins takes top, right, bottom and left, so the page keeps 20 points at the
                // top, 50 at the bottom and 30 on each side. Every table below is 100 percent of
                // the remaining width, about 535 of A4's 595 points.
                documentPDF.SetMargins(20, 30, 50, 30);
                PdfWriter writer1 = new PdfWriter(msBytes);
                writer1.SetCloseStream(false);

                // These cell variables are reused throughout. Each later `cellN = new Cell()`
                // builds a new object after the previous one has already been handed to a table,
                // so reassigning a name never changes a cell that was already added. Only the
                // latest assignment before each AddCell matters.
                Cell cell0 = new Cell();
                Cell cell1 = new Cell();
                Cell cell2 = new Cell();
                Cell cell3 = new Cell();
                Cell cell4 = new Cell();
                Cell cell5 = new Cell();
                Cell cell6 = new Cell();
                Cell cell7 = new Cell();
                Cell cell8 = new Cell();
                Cell cell9 = new Cell();
                Cell cell10 = new Cell();
                Cell cell11 = new Cell();
                Cell cell12 = new Cell();

                // These two hold the cells that span several columns or rows in the totals and
                // footer tables.
                Cell cell30;
                Cell cell31;

                // The three columns are in the ratio 3.5 : 7.5 : 3.5. CreatePercentArray
                // normalises them over their sum of 14.5, giving about 24.1%, 51.7% and 24.1% of
                // the width for the logo, the issuer details and the document box.
                Table table0 = new Table(UnitValue.CreatePercentArray(new float[] { 3.5F, 7.5F, 3.5F }));

                // The table fills the usable width and leaves an 8-point gap before the next
                // table; the other tables repeat this pattern.
                table0.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table0.SetMarginBottom(8);
                Image img;
                // A logo supplied on the document takes priority. Whatever LogoImg holds is passed
                // to ImageDataFactory.Create, which must be able to recognise it as an image.
                if (documento.LogoImg != null)
                {
                    img = new Image(ImageDataFactory.Create(documento.LogoImg));
                }
                else
                {
                    // HttpContext.Current is null outside an ASP.NET request, so this branch
                    // throws when the report runs on a background thread or outside a web host.
                    // MapPath turns folderPathImg into a physical path that ImageDataFactory can
                    // read.
                    img = new Image(ImageDataFactory.Create(HttpContext.Current.Server.MapPath(folderPathImg)));
                }

                // ScaleToFit keeps the aspect ratio inside an 80 by 80 box, so a 400 by 200 image
                // is drawn at 80 by 40. The 20-point margins on each side then keep the logo away
                // from the column edges.
                img.ScaleToFit(80, 80);
                img.SetMarginLeft(20);
                img.SetMarginRight(20);
                // This cell spans five rows of the first column. That is what lets each following
                // pair of AddCell calls fill columns two and three of rows one to five. Adding or
                // removing a pair without changing this row span moves every later header cell.
                // All four borders are removed, so the logo has no frame.
                cell1 = new Cell(5, 0)
                    .Add(img)
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(8);
                table0.AddCell(cell1);

                // Row 1, middle column: the issuer name. Every middle-column cell removes all four
                // borders, so the issuer details read as plain lines of text.
                cell2 = new Cell()
                    .Add(new Paragraph(documento.empresaView.RazonSocial))
                    .SetFont(fontTimesBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table0.AddCell(cell2);

                // Row 1, right column. This cell keeps its top, left and right borders. The next
                // right-column cells keep left and right but drop top and bottom, and the last one
                // keeps its bottom. Together the five right-hand cells draw one framed box around
                // the RUC, the two title words and Codigo.
                cell6 = new Cell()
                    .Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table0.AddCell(cell6);

                // Row 2, middle column: the issuer address, printed as given.
                cell3 = new Cell()
                    .Add(new Paragraph(documento.empresaView.Direccion))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table0.AddCell(cell3);

                // Row 2, right column: the first word of the title, in bold 9-point type, centred
                // inside the framed box.
                cell7 = new Cell()
                    .Add(new Paragraph("COTIZACION"))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table0.AddCell(cell7);

                // Row 3, middle column: the literal label followed by the issuer's Telefono.
                cell4 = new Cell()
                    .Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table0.AddCell(cell4);

                // Row 3, right column: the second word of the title.
                cell8 = new Cell()
                    .Add(new Paragraph("ELECTRONICA"))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table0.AddCell(cell8);

                // Row 4, middle column: the issuer website.
                cell5 = new Cell()
                    .Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table0.AddCell(cell5);

                // Row 4, right column. The empty paragraph fills a grid slot so that Codigo lands
                // in row 5. Without this cell the next two cells would move up one slot and the
                // header would lose its alignment.
                cell12 = new Cell()
                    .Add(new Paragraph(""))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table0.AddCell(cell12);

                // Row 5, middle column: the issuer email. cell5 is reassigned here after its
                // earlier value has already been added to the table.
                cell5 = new Cell()
                    .Add(new Paragraph("Correo: " + documento.empresaView.Correo))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table0.AddCell(cell5);

                // Row 5, right column: the document code. Its bottom border is kept, which closes
                // the framed box opened by the RUC cell.
                cell9 = new Cell()
                    .Add(new Paragraph(documento.Codigo))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                table0.AddCell(cell9);
                // Tables appear on the page in the order they are added, so the header comes
                // first.
                documentPDF.Add(table0);

                #region TABLE CLIENTE CABECERA
                // Four columns in the ratio 1.5 : 3.5 : 1.5 : 1.8 (sum 8.3), about 18%, 42%, 18%
                // and 22%. Each row holds two label/value pairs, with the label in bold and the
                // value in regular type. The block has five rows, so exactly twenty cells are
                // added.
                Table table1 = new Table(UnitValue.CreatePercentArray(new float[] { 1.5F, 3.5F, 1.5F, 1.8F }));
                table1.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table1.SetMarginBottom(8);
                // Row 1 cells keep their top border and drop the bottom one. Rows 2 to 4 drop
                // both, and row 5 keeps its bottom. The five rows therefore form one framed block
                // with no horizontal lines between them. Labels keep their left edge, and values
                // in the last column keep their right edge.
                cell1 = new Cell()
                    .Add(new Paragraph("SEÑOR(ES):"))
                    .SetFont(fontTimesBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell1);

                // Customer name, written directly from clienteView. Values in the second column
                // remove their left and right borders so they run on from their label.
                cell2 = new Cell()
                    .Add(new Paragraph(documento.clienteView.RazonSocial))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell2);

                cell6 = new Cell()
                    .Add(new Paragraph("COND. DE PAGO:"))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell6);

                // FormaPago is printed exactly as supplied, in the fourth column next to its
                // label.
                cell7 = new Cell()
                    .Add(new Paragraph(documento.FormaPago))
                    .SetFont(fontTimesRoman)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell7);

                // Row 2 starts here. From this row on, every cell also removes its top border, so
                // no line separates it from the row above.
                cell1 = new Cell()
                    .Add(new Paragraph("RUC/DNI:"))
                    .SetFont(fontTimesBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell1);

                cell2 = new Cell()
                    .Add(new Paragraph(documento.clienteView.NumeroDocumento))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell2);

                cell6 = new Cell()
                    .Add(new Paragraph("MONEDA"))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell6);

                // The currency value comes from Moneda as given. It is separate from the Simbolo
                // used as the prefix of the amounts in the totals table.
                cell7 = new Cell()
                    .Add(new Paragraph(documento.Moneda))
                    .SetFont(fontTimesRoman)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell7);

                cell1 = new Cell()
                    .Add(new Paragraph("DIRECCIÓN:"))
                    .SetFont(fontTimesBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell1);

                cell2 = new Cell()
                    .Add(new Paragraph(documento.clienteView.Direccion))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell2);

                cell6 = new Cell()
                    .Add(new Paragraph("ORDEN COMPRA:"))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell6);

                // A null or empty OrdenCompra becomes an empty string before it reaches Paragraph,
                // so a quotation without a purchase order still shows a blank cell in this slot.
                // Unlike the other values in this block, it is centred.
                cell7 = new Cell()
                    .Add(new Paragraph(string.IsNullOrEmpty(documento.OrdenCompra) ? "" : documento.OrdenCompra))
                    .SetFont(fontTimesRoman)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell7);

                cell1 = new Cell()
                    .Add(new Paragraph("FECHA EMISIÓN:"))
                    .SetFont(fontTimesBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell1);

                cell2 = new Cell()
                    .Add(new Paragraph(documento.FechaEmision))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell2);

                cell6 = new Cell()
                    .Add(new Paragraph("GUIA REMISIÓN"))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell6);

                // Same null-to-empty guard for GuiaRemision, so the row still has four cells.
                cell7 = new Cell()
                    .Add(new Paragraph(string.IsNullOrEmpty(documento.GuiaRemision) ? "" : documento.GuiaRemision))
                    .SetFont(fontTimesRoman)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell7);

                // Row 5 starts here. These cells keep their bottom border, which closes the block
                // opened in row 1.
                cell1 = new Cell()
                    .Add(new Paragraph("FECHA VECIMIENTO:"))
                    .SetFont(fontTimesBold)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell1);

                // Unlike the other values in this block, FechaVencimiento is set in 8-point type.
                cell2 = new Cell()
                    .Add(new Paragraph(documento.FechaVencimiento))
                    .SetFont(fontTimesRoman)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                table1.AddCell(cell2);

                cell6 = new Cell()
                    .Add(new Paragraph("COTIZACIÓN"))
                    .SetFont(fontTimesBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell6);

                // NumeroCotizacion gets the same empty-string guard, which completes the twentieth
                // cell of the block.
                cell7 = new Cell()
                    .Add(new Paragraph(string.IsNullOrEmpty(documento.NumeroCotizacion) ? "" : documento.NumeroCotizacion))
                    .SetFont(fontTimesRoman)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table1.AddCell(cell7);
                // The customer block goes directly below the header.
                documentPDF.Add(table1);
                #endregion

                #region TABLE REFERENCIA

                // Seven columns in the ratio 1.5 : 1.5 : 7.5 : 1 : 1 : 2 : 2 (sum 16.5). The
                // description gets 7.5/16.5, about 45%, and each amount column about 12%. The
                // header row and every item row must add exactly seven cells, because the table
                // starts a new row after every seventh cell.
                Table table2 = new Table(UnitValue.CreatePercentArray(new float[] { 1.5F, 1.5F, 7.5F, 1F, 1F, 2F, 2F }));
                table2.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table2.SetMarginBottom(8);

                // Header cells are bold, 7-point and centred. They are ordinary cells added with
                // AddCell, not header cells, so they are not repeated if the table continues on
                // another page.
                cell9 = new Cell()
                    .Add(new Paragraph("IMAGEN"))
                    .SetFont(fontTimesBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                table2.AddCell(cell9);

                cell10 = new Cell()
                    .Add(new Paragraph("CÓDIGO"))
                    .SetFont(fontTimesBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                table2.AddCell(cell10);

                cell11 = new Cell()
                    .Add(new Paragraph("DESCRIPCION"))
                    .SetFont(fontTimesBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                table2.AddCell(cell11);

                cell1 = new Cell()
                    .Add(new Paragraph("CANT"))
                    .SetFont(fontTimesBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                table2.AddCell(cell1);

                cell2 = new Cell()
                    .Add(new Paragraph("UNID"))
                    .SetFont(fontTimesBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                table2.AddCell(cell2);

                cell6 = new Cell()
                    .Add(new Paragraph("PREC UNIT"))
                    .SetFont(fontTimesBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                table2.AddCell(cell6);

                cell7 = new Cell()
                    .Add(new Paragraph("TOTAL"))
                    .SetFont(fontTimesBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                table2.AddCell(cell7);




                // Item rows follow the header in list order. An empty listItem leaves only the
                // header row, and a null listItem throws as soon as it is enumerated.
                foreach (DocumentoDetalleViewModel item in documento.listItem)
                {
                    Image imgdet;
                    // When Image is not empty, the picture is loaded from a Uri built from Img.
                    // The Uri constructor throws for a null, relative or malformed string, and
                    // that ends the whole report.
                    if (!string.IsNullOrEmpty(item.Image))
                    {
                        imgdet = new Image(ImageDataFactory.Create(new Uri(item.Img)));
                    }
                    else
                    {
                        // The fallback uses the same server image as the logo, so it has the same
                        // need for a live request.
                        imgdet = new Image(ImageDataFactory.Create(HttpContext.Current.Server.MapPath(folderPathImg)));
                    }
                    // Width and height are both fixed at 80 by 60 points, so each picture is
                    // stretched to that box whatever its own aspect ratio. The logo's ScaleToFit
                    // keeps its proportions instead.
                    imgdet.SetMarginLeft(1);
                    imgdet.SetMarginRight(1);
                    imgdet.SetWidth(80);
                    imgdet.SetHeight(60);
                    cell9 = new Cell()
                              .Add(imgdet)
                              .SetFontSize(7)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                              .SetTextAlignment(TextAlignment.LEFT)
                              .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    // The cell's renderer is replaced by a LinkInCellRenderer built from this cell
                    // and item.Url. Each row gets its own instance, bound to its own cell and that
                    // item's Url.
                    cell9.SetNextRenderer(new LinkInCellRenderer(cell9, item.Url));
                    table2.AddCell(cell9);

                    // Codigo is converted with ToString, so a null Codigo would throw here.
                    cell10 = new Cell()
                            .Add(new Paragraph(item.Codigo.ToString()))
                            .SetFontSize(7)
                            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                            .SetTextAlignment(TextAlignment.LEFT)
                            .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    table2.AddCell(cell10);

                    cell11 = new Cell()
                            .Add(new Paragraph(item.Descripcion))
                            .SetFontSize(7)
                            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                            .SetTextAlignment(TextAlignment.LEFT)
                            .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    table2.AddCell(cell11);

                    // Quantity uses default ToString formatting, with no fixed number of decimals,
                    // unlike the two amount columns. It is right-aligned so the digits line up.
                    cell1 = new Cell()
                            .Add(new Paragraph(item.Cantidad.ToString()))
                            .SetFontSize(7)
                            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                            .SetTextAlignment(TextAlignment.RIGHT)
                            .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    table2.AddCell(cell1);

                    cell2 = new Cell()
                            .Add(new Paragraph(item.UnidadMedida))
                            .SetFontSize(7)
                            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                            .SetTextAlignment(TextAlignment.CENTER)
                            .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                    table2.AddCell(cell2);

                    // The format "0.00" always shows exactly two decimals and rounds extra digits,
                    // so 12.5 prints as "12.50" and 3.456 as "3.46". The decimal separator follows
                    // the current culture, and no thousands separator is added.
                    cell6 = new Cell()
                            .Add(new Paragraph(item.ValorUnitario.ToString("0.00")))
                            .SetFontSize(7)
                            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                            .SetTextAlignment(TextAlignment.RIGHT)
                            .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    table2.AddCell(cell6);

                    // ImporteTotal is printed as supplied. This method does not recompute it from
                    // quantity and unit value.
                    cell7 = new Cell()
                            .Add(new Paragraph(item.ImporteTotal.ToString("0.00")))
                            .SetFontSize(7)
                            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                            .SetTextAlignment(TextAlignment.RIGHT)
                            .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    table2.AddCell(cell7);

                }

                // The item table is added only after the loop, so all its rows exist before
                // layout.
                documentPDF.Add(table2);

                #endregion

                #region TABLE SUBTOTAL

                // Six columns in the ratio 1 : 8 : 1 : 1 : 2 : 2 (sum 15). Each totals row is one
                // blank cell spanning the first four columns (11/15, about 73%), followed by a
                // label and an amount of 2/15 each, about 13%. The last row spans all six columns.
                Table table3 = new Table(UnitValue.CreatePercentArray(new float[] { 1F, 8F, 1F, 1, 2F, 2F }));
                table3.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table3.SetMarginBottom(8);

                // The first spacer keeps its top border and drops its bottom. Later spacers drop
                // both, so the left area forms one open box that the bordered amount-in-words row
                // closes.
                cell30 = new Cell(1, 4)
                    .Add(new Paragraph(""))
                    .SetBorderBottom(Border.NO_BORDER);
                table3.AddCell(cell30);

                cell6 = new Cell()
                    .Add(new Paragraph("TOTAL GRAVADA"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell6);

                // Each amount is Simbolo, a space, and the value with two decimals. With Simbolo
                // "X" and SubTotal 1234.5, the cell reads "X 1234.50".
                cell7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell7);

                cell30 = new Cell(1, 4)
                    .Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                table3.AddCell(cell30);

                cell6 = new Cell()
                    .Add(new Paragraph("TOTAL INAFECTO"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell6);

                cell7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell7);

                cell30 = new Cell(1, 4)
                    .Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                table3.AddCell(cell30);

                cell6 = new Cell()
                    .Add(new Paragraph("TOTAL GRATUITA"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell6);

                cell7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell7);

                cell30 = new Cell(1, 4)
                    .Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                table3.AddCell(cell30);

                cell6 = new Cell()
                    .Add(new Paragraph("TOTAL EXONERADO"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell6);

                cell7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell7);

                cell30 = new Cell(1, 4)
                    .Add(new Paragraph(""))
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                table3.AddCell(cell30);

                // The rate in the label is fixed text. The amount shown is MontoImpuesto as
                // supplied and is not calculated from that rate.
                cell6 = new Cell()
                    .Add(new Paragraph("IGV (18%)"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell6);

                cell7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell7);

                cell30 = new Cell(1, 4)
                        .Add(new Paragraph(""))
                        .SetBorderTop(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER);
                table3.AddCell(cell30);

                cell6 = new Cell()
                        .Add(new Paragraph("TOTAL"))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell6);

                // MontoTotal is also written into Data for the QR code and passed to
                // Conversion.Enletras, so all three show the same value.
                cell7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                table3.AddCell(cell7);

                // This row spans all six columns. Conversion.Enletras receives MontoTotal, and its
                // result is appended after the fixed prefix.
                cell30 = new Cell(1, 6)
                        .Add(new Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal)))
                        .SetFontSize(7);
                table3.AddCell(cell30);

                // The totals block is added after the items, so it always follows the last item
                // row.
                documentPDF.Add(table3);

                #endregion

                #region TABLE FIRMA

                // Six columns in the ratio 1 : 1.5 : 1.5 : 1.5 : 1.5 : 1.5 (sum 8.5). The QR cell
                // covers the first two columns (2.5/8.5, about 29%), and the text cell covers the
                // remaining four.
                Table table4 = new Table(UnitValue.CreatePercentArray(new float[] { 1F, 1.5F, 1.5F, 1.5F, 1.5F, 1.5F }));
                table4.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table4.SetMarginBottom(8);

                // The generator's bytes go straight to ImageDataFactory.Create, so they must be in
                // an image format that iText can detect. Data was fixed at the top of the method,
                // so later changes to documento do not reach the QR code.
                Image imgQR = new Image(ImageDataFactory.Create(QRgenerator.GenerateQRCodeImageBinary(Data)));

                // The QR cell removes its right border and the text cell removes its left border,
                // so the two share one outer frame with no divider between them.
                cell31 = new Cell(1, 2)
                    .Add(imgQR)
                    .SetBorderRight(Border.NO_BORDER);
                table4.AddCell(cell31);

                // This cell spans three rows and the four remaining columns, and its text is
                // centred vertically within that span.
                cell6 = new Cell(3, 4)
                    .Add(new Paragraph("Representación impresa comprobantes electronicos"))
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(7);
                table4.AddCell(cell6);

                // The footer is the last table added, so it ends the document content.
                documentPDF.Add(table4);

                #endregion

                // Close lays out and flushes any pending content, writes the end of the PDF file,
                // and closes the writer and msBytes. ToArray must come after it, because reading
                // earlier would give an incomplete file. MemoryStream.ToArray still works after
                // the stream is closed.
                documentPDF.Close();
                bytes = msBytes.ToArray();
            }

            // Returns the copied array. Because the using block has ended, nothing still refers to
            // the closed stream.
            return bytes;


        }
    }
}
