/*
 * Adds to the ReportSharp partial class a method that turns one EntidadViewModel into a finished
 * PDF held in memory. Issuer data comes from empresaView, customer data from clienteView, rows
 * from listItem, and the amounts and dates from the model itself. All of it is written through a
 * single iText Document over a MemoryStream. The same fields feed both the printed page and the QR
 * payload, so a change in the model shows in both. The only calls outside the layout code are
 * Logo, GenerateQRCodeImageBinary and Conversion.Enletras; the rest is table building in a fixed
 * order, ending with Close before the bytes are read.
 */
using System.IO;
using System.Linq;
using System.Web;
using belriVex.Common;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout.Element;
using belriVex.Transport.ViewModel;
using belriVex.Transport.Reportes;
using System.Web.Mvc;
using iText.Layout.Borders;
using iText.Layout.Properties;
using iText.IO.Image;
using iText.Kernel.Font;
using iText.Kernel.Colors;
using iText.IO.Font.Constants;
using iText.Kernel.Pdf.Action;
using iText.Layout;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Renders one credit note as an A4 PDF and returns its bytes. The page is built as four
        /// stacked tables: issuer header, customer and payment block, line items, and totals,
        /// followed by a QR footer. Every table is filled cell by cell in row order, so the order
        /// of the AddCell calls decides where each value lands.
        /// </summary>
        public byte[] ReportNotaCreditoA4(EntidadViewModel documento)
        {
            // This is the QR payload: issuer RUC, Codigo, IdDocumento, tax, total and issue date,
            // joined by '|' in that fixed order. Whoever reads the code splits it by position, so
            // changing the order or adding a field changes what the QR means. The amounts here use
            // their default ToString, not the "0.00" format printed on the page, so the text is
            // culture-dependent and can differ from the printed figures.
            string intro = documento.empresaView.NumeroDocumento + "|" +
                           documento.Codigo + "|" +
                           documento.IdDocumento + "|" +
                           documento.MontoImpuesto + "|" +
                           documento.MontoTotal + "|" +
                           documento.FechaEmision;

            // The helper is used only at the footer, where it turns the payload string into image
            // bytes that ImageDataFactory can read.
            var qrCodeHelper = new QRCodeTagHelper();
            // These are standard Type 1 fonts, so nothing is embedded. The page text relies on
            // whatever characters these fonts can show.
            PdfFont NormalFont = PdfFontFactory.CreateFont(StandardFonts.TIMES_ROMAN);
            // NormalFont and BoldFont apply only where a cell or paragraph calls SetFont. The item
            // rows and the totals table set no font, so they use the Document's default font.
            PdfFont BoldFont = PdfFontFactory.CreateFont(StandardFonts.TIMES_BOLD);

            // The array is assigned only inside the using block. If any step throws, the exception
            // leaves the method and nothing is returned, so a normal return always carries the
            // bytes read from the stream.
            byte[] DocumentPdf = null;
            // ToArray is read only after document.Close has flushed everything. A MemoryStream
            // still returns its bytes after it has been closed, so reading them here is valid even
            // if closing the document also closed the stream.
            using (MemoryStream ms = new MemoryStream())
            {
                // The PdfDocument owns this writer and, through it, the stream, so every byte of
                // the output goes into ms.
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));
                // Tagging builds a logical structure tree alongside the page content. It must be
                // set before any content is added.
                pdf.SetTagged();
                // PageSize.A4 is 595 by 842 points in portrait. With the side margins set below,
                // the usable width is about 595 - 30 - 30 = 535 points, and every 100% table in
                // this method shares that width.
                Document document = new Document(pdf, PageSize.A4);
                // The margins are top 20, right 30, bottom 50, left 30 points. The larger bottom
                // margin leaves room under the footer table.
                document.SetMargins(20, 30, 50, 30);
                //Initialize PDF writer
                PdfWriter writer = new PdfWriter(ms);

                writer.SetCloseStream(false);

                // These eleven variables are scratch slots that every table reuses. AddCell keeps
                // the Cell object it receives, so assigning a new Cell to a variable afterwards
                // does not touch a cell already placed.
                Cell cell = new Cell();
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

                // These are relative widths, not points. With a total of 14.5, the columns take
                // about 24%, 52% and 24% of the page width.
                float[] widths = { 3.5f, 7.5f, 3.5f };

                // CreatePercentArray turns the weights into percentages of the table width. On the
                // 535-point content width this gives about 129, 277 and 129 points per column.
                Table table = new Table(UnitValue.CreatePercentArray(widths));

                // Setting the width to 100% stretches the table across the space between the
                // margins, so the weights above become real column widths.
                table.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                // Every table in this method gets the same 8-point bottom margin, which gives an
                // even gap between the stacked blocks.
                table.SetMarginBottom(8);

                // Logo receives the raw LogoImg value from the model and must return image data
                // that iText can draw. The Image built from it is the only content of the first
                // column.
                ImageData image = Logo(documento.LogoImg);
                Image pdfImage = new Image(image);

                // Each side margin adds 20 points, so the logo takes at most 80 + 20 + 20 = 120
                // points across, which fits inside the roughly 129-point first column.
                pdfImage.ScaleToFit(80, 80);
                pdfImage.SetMarginLeft(20);
                pdfImage.SetMarginRight(20);

                // The logo spans 5 rows of the first column. The ten cells that follow therefore
                // fill the other two columns in pairs: name | RUC, address | "NOTA DE CREDITO",
                // phone | "ELECTRONICA", web | blank, email | Codigo. Adding or removing a cell
                // here shifts every later pair.
                cell = new Cell(5, 0)
                    .Add(pdfImage)
                    .SetFont(NormalFont)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(8);
                // ScaleToFit above keeps the logo's aspect ratio and fits it within 80x80 points.
                // Large logos therefore cannot stretch the header rows.
                table.AddCell(cell);


                //CELDA 2

                cell1 = new Cell().Add(new Paragraph(documento.empresaView.RazonSocial))
                .SetFont(BoldFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);

                // This cell has no borders at all, so the company name sits unframed beside the
                // logo at the top of the middle column.
                table.AddCell(cell1);

                //CELDA 3
                cell2 = new Cell()
                    .Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                // The right-hand column keeps its outer borders but drops the inner ones. Its five
                // cells together read as one framed box holding the RUC, the document type and the
                // Codigo.
                table.AddCell(cell2);


                //CELDA 4
                cell3 = new Cell()
                .Add(new Paragraph(documento.empresaView.Direccion))
                .SetFont(NormalFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetFontColor(ColorConstants.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);

                // The address sits in the second row, opposite "NOTA DE CREDITO". A long address
                // wraps inside the middle column and makes the whole row taller, including the
                // framed cell beside it.
                table.AddCell(cell3);

                //CELDA 5

                cell4 = new Cell()
                    .Add(new Paragraph("NOTA DE CREDITO"))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                // This cell drops its top and bottom borders but keeps left and right, which
                // continues the frame that the RUC cell starts.
                table.AddCell(cell4);


                //CELDA 6
                cell5 = new Cell()
                .Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono))
                .SetFont(NormalFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetFontColor(ColorConstants.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);

                // Concatenating a null or empty Telefono with the label yields just the label in
                // C#, so "Teléfono: " always prints.
                table.AddCell(cell5);

                //CELDA 7
                cell6 = new Cell()
                    .Add(new Paragraph("ELECTRONICA"))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                // The document type is split across two cells, so its two words always print on
                // separate lines inside the frame.
                table.AddCell(cell6);

                //CELDA 8
                cell7 = new Cell()
                .Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite))
                .SetFont(NormalFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetFontColor(ColorConstants.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);

                // The website row follows the same rule as the phone row: the label prints even
                // when WebSite is null or empty.
                table.AddCell(cell7);

                //CELDA 9
                cell8 = new Cell()
                    .Add(new Paragraph(""))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                // This blank cell keeps the right column in step so the Codigo lines up with the
                // email row. Without it, the Codigo would move up one row and the table would end
                // one cell short.
                table.AddCell(cell8);

                //CELDA 10
                cell9 = new Cell()
                .Add(new Paragraph("Correo: " + documento.empresaView.Correo))
                .SetFont(NormalFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);
                // The email row is the fifth row under the logo, so it completes the logo's span
                // of 5 rows.
                table.AddCell(cell9);

                //CELDA 11
                cell10 = new Cell()
                    .Add(new Paragraph(documento.Codigo))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                // Only this last cell keeps its bottom border, which closes the framed box.
                table.AddCell(cell10);

                // Each Document.Add places the element below the previous one, so the order of
                // these Add calls is the vertical order of the blocks on the page.
                document.Add(table);

                //Datos del cliente
                float[] widths_1 = { 1.5f, 3.5f, 1.5f, 1.8f };

                // Four columns weighted 1.5, 3.5, 1.5 and 1.8 out of 8.3 take about 18%, 42%, 18%
                // and 22%. Each row holds a label, a value, a label and a value.
                Table table_1 = new Table(UnitValue.CreatePercentArray(widths_1));

                table_1.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                // The twenty cells that follow fill five rows of four: customer name and payment
                // terms, RUC/DNI and currency, address and purchase order, issue date and dispatch
                // guide, due date and quotation.
                table_1.SetMarginBottom(8);


                // Borders are kept only on the outside edges of the block. First-row cells keep
                // their top border and last-row cells keep their bottom border, so the whole block
                // draws as a single rectangle. A cell added out of order breaks that outline.
                cell = new Cell()
                .Add(new Paragraph("SEÑOR(ES):"))
                .SetFont(BoldFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(7);
                // Label cells in the first and third columns use BoldFont and value cells in the
                // second and fourth use NormalFont, nearly all at size 7.
                table_1.AddCell(cell);

                cell1 = new Cell()
                .Add(new Paragraph(documento.clienteView.RazonSocial))
                .SetFont(NormalFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(7);
                // This is the customer's RazonSocial from clienteView; the property of the same
                // name on empresaView fills the header instead.
                table_1.AddCell(cell1);


                cell2 = new Cell()
                    .Add(new Paragraph("COND. DE PAGO:"))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell2);

                cell3 = new Cell()
                    .Add(new Paragraph(documento.FormaPago))
                    .SetFont(NormalFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                // FormaPago comes straight from the model and is the fourth cell of the first row,
                // so the next AddCell starts row two.
                table_1.AddCell(cell3);

                cell4 = new Cell()
                .Add(new Paragraph("RUC/DNI:"))
                .SetFont(BoldFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                // From row two to row four, the cells also drop their top borders, so no
                // horizontal lines separate those rows.
                table_1.AddCell(cell4);

                cell5 = new Cell()
                .Add(new Paragraph(documento.clienteView.NumeroDocumento))
                .SetFont(NormalFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                table_1.AddCell(cell5);


                cell6 = new Cell()
                    .Add(new Paragraph("MONEDA"))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell6);

                cell7 = new Cell()
                    .Add(new Paragraph(documento.Moneda))
                    .SetFont(NormalFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                // Moneda is printed as text here, while the totals use the separate Simbolo field;
                // nothing in this method ties the two together.
                table_1.AddCell(cell7);

                cell8 = new Cell()
                .Add(new Paragraph("DIRECCIÓN:"))
                .SetFont(BoldFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                table_1.AddCell(cell8);

                cell9 = new Cell()
                .Add(new Paragraph(documento.clienteView.Direccion))
                .SetFont(NormalFont)
                .SetFontColor(ColorConstants.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                // A long customer address wraps within the 42% value column and makes the whole
                // third row taller.
                table_1.AddCell(cell9);


                cell10 = new Cell()
                    .Add(new Paragraph("ORDEN COMPRA:"))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell10);

                // A null value becomes an empty string, so the cell still receives a Paragraph.
                // Unlike the other value cells in this block, this one is centred.
                cell = new Cell()
                    .Add(new Paragraph(documento.OrdenCompra == null ? "" : documento.OrdenCompra))
                    .SetFont(NormalFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                // This is the fourth cell of row three. Reusing the variable cell here does not
                // move the first cell of the block, which was added earlier.
                table_1.AddCell(cell);


                cell1 = new Cell()
                    .Add(new Paragraph("FECHA EMISIÓN:"))
                    .SetFont(BoldFont)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell1);

                // FechaEmision is printed as the same string that ends the QR payload, so the page
                // and the code show identical text.
                cell2 = new Cell()
                    .Add(new Paragraph(documento.FechaEmision))
                    .SetFont(NormalFont)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell2);

                cell3 = new Cell()
            .Add(new Paragraph("GUIA REMISIÓN"))
            .SetFont(BoldFont)
            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
            .SetTextAlignment(TextAlignment.LEFT)
            .SetHorizontalAlignment(HorizontalAlignment.LEFT)
            .SetFontColor(ColorConstants.BLACK)
            .SetBorderRight(Border.NO_BORDER)
            .SetBorderBottom(Border.NO_BORDER)
            .SetBorderTop(Border.NO_BORDER)
            .SetFontSize(7);
                table_1.AddCell(cell3);

                // The dispatch guide follows the same null-to-empty rule as the purchase order,
                // but its value is left-aligned.
                cell4 = new Cell()
                    .Add(new Paragraph(documento.GuiaRemision == null ? "" : documento.GuiaRemision))
                    .SetFont(NormalFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell4);

                // Row five is the last row, so its cells keep their bottom borders and close the
                // rectangle.
                cell5 = new Cell()
                    .Add(new Paragraph("FECHA VECIMIENTO:"))
                    .SetFont(BoldFont)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell5);

                // FechaVencimiento is the only value in this block set at size 8; the others are
                // set at 7.
                cell6 = new Cell()
                    .Add(new Paragraph(documento.FechaVencimiento))
                    .SetFont(NormalFont)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);
                table_1.AddCell(cell6);

                cell7 = new Cell()
                    .Add(new Paragraph("COTIZACIÓN"))
                    .SetFont(BoldFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell7);


                // A null quotation number becomes empty text. This is the twentieth cell, which
                // completes five full rows of four.
                cell8 = new Cell()
                    .Add(new Paragraph(documento.NumeroCotizacion == null ? "" : documento.NumeroCotizacion))
                    .SetFont(NormalFont)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(ColorConstants.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                table_1.AddCell(cell8);


                document.Add(table_1);

                //TABLA DE ITEM
                float[] widths_2 = { 1.5f, 7.5f, 1f, 1f, 2f, 2f };
                // The weights 1.5, 7.5, 1, 1, 2 and 2 add to 15, giving 10%, 50%, about 6.7% twice
                // and about 13.3% twice. The columns are code, description, quantity, unit, unit
                // price and line total.
                Table table_2 = new Table(UnitValue.CreatePercentArray(widths_2));

                table_2.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table_2.SetMarginBottom(8);

                // The font is set on the Paragraph, not the Cell, so the header text is bold at
                // size 7. These cells keep all their default borders, so the item table is fully
                // ruled.
                cell = new Cell()
               .Add(new Paragraph("CÓDIGO")
               .SetFont(BoldFont)
               .SetFontSize(7))
               .SetVerticalAlignment(VerticalAlignment.MIDDLE)
               .SetTextAlignment(TextAlignment.CENTER)
               .SetHorizontalAlignment(HorizontalAlignment.CENTER)
               ;
                table_2.AddCell(cell);

                cell1 = new Cell()
                .Add(new Paragraph("DESCRIPCION")
                .SetFont(BoldFont)
                .SetFontSize(7))
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                ;
                table_2.AddCell(cell1);

                cell2 = new Cell()
                .Add(new Paragraph("CANT")
                .SetFont(BoldFont)
                .SetFontSize(7))
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                ;
                table_2.AddCell(cell2);

                cell3 = new Cell()
                .Add(new Paragraph("UNID")
                .SetFont(BoldFont)
                .SetFontSize(7))
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                ;
                table_2.AddCell(cell3);

                cell4 = new Cell()
                .Add(new Paragraph("PREC UNIT")
                .SetFont(BoldFont)
                .SetFontSize(7))
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                ;
                table_2.AddCell(cell4);

                cell5 = new Cell()
                .Add(new Paragraph("TOTAL")
                .SetFont(BoldFont)
                .SetFontSize(7))
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                ;
                // The six header cells are added with AddCell like any row. iText repeats only
                // cells added as header cells when a table splits across pages, so these are not
                // repeated on a following page.
                table_2.AddCell(cell5);


                // One table row per item, in list order. Codigo and Cantidad use default ToString.
                // Prices use "0.00", which rounds to two decimals and follows the current
                // culture's decimal separator.
                foreach (var item in documento.listItem)
                {
                    // Each pass adds exactly six cells, one per column, so each item fills one
                    // row. An empty listItem leaves only the header row.
                    cell = new Cell()
                  .Add(new Paragraph(item.Codigo.ToString())
                   .SetFontSize(7))
                  .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                  ;
                    // Codigo is turned into text with ToString, whatever its type, and is
                    // left-aligned like the description.
                    table_2.AddCell(cell);

                    cell1 = new Cell()
                   .Add(new Paragraph(item.Descripcion)
                   .SetFontSize(7))
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.LEFT)
                   .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                   ;
                    table_2.AddCell(cell1);

                    cell2 = new Cell()
                   .Add(new Paragraph(item.Cantidad.ToString())
                   .SetFontSize(7))
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                   ;
                    // The quantity and both prices are right-aligned so their digits line up down
                    // the column.
                    table_2.AddCell(cell2);

                    cell3 = new Cell()
                   .Add(new Paragraph(item.UnidadMedida)
                   .SetFontSize(7))
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   ;
                    // UnidadMedida is printed as supplied and centred in its narrow column.
                    table_2.AddCell(cell3);

                    cell4 = new Cell()
                   .Add(new Paragraph(item.ValorUnitario.ToString("0.00"))
                   .SetFontSize(7))
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                   ;
                    // For example, a ValorUnitario of 12.3 prints as "12.30" and 1234.5 prints as
                    // "1234.50"; the "0.00" pattern adds no thousands separator.
                    table_2.AddCell(cell4);


                    cell5 = new Cell()
                   .Add(new Paragraph(item.ImporteTotal.ToString("0.00"))
                   .SetFontSize(7))
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                   ;
                    // ImporteTotal is printed as supplied; the row does not compute it from
                    // Cantidad and ValorUnitario.
                    table_2.AddCell(cell5);
                }
                // The item table sits between the customer block and the totals, and the Document
                // carries it onto further pages if it does not fit on the first.
                document.Add(table_2);

                //TABLA DETALLLE 
                float[] widths_3 = { 1f, 8f, 1f, 1f, 2f, 2f };
                // The weights 1, 8, 1, 1, 2 and 2 add to 15. Each totals row puts a blank cell
                // over the first four columns (11/15, about 73%), the label in the fifth and the
                // amount in the sixth.
                Table table_3 = new Table(UnitValue.CreatePercentArray(widths_3));

                table_3.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table_3.SetMarginBottom(8);

                // The blank spanning cells drop their inner top and bottom borders. Stacked, they
                // form one empty area to the left of the totals column. Only the first keeps its
                // top border and only the last, before the words row, keeps its bottom border.
                cell = new Cell(1, 4)
               .Add(new Paragraph(""))
               .SetBorderBottom(Border.NO_BORDER);

                // The first blank cell keeps its top border but drops its bottom one, so the empty
                // area is closed only at the top.
                table_3.AddCell(cell);

                cell1 = new Cell()
               .Add(new Paragraph("TOTAL GRAVADA")
               .SetFontSize(7))
               .SetVerticalAlignment(VerticalAlignment.MIDDLE)
               .SetTextAlignment(TextAlignment.RIGHT)
               .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
               ;
                table_3.AddCell(cell1);

                cell2 = new Cell()
               .Add(new Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00"))
               .SetFontSize(7))
               .SetVerticalAlignment(VerticalAlignment.MIDDLE)
               .SetTextAlignment(TextAlignment.RIGHT)
               .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
               ;
                // Each amount is written as Simbolo, a space, then the value in "0.00". With
                // Simbolo "S/" and SubTotal 100, the cell reads "S/ 100.00".
                table_3.AddCell(cell2);

                cell = new Cell(1, 4)
               .Add(new Paragraph(""))
               .SetBorderTop(Border.NO_BORDER)
               .SetBorderBottom(Border.NO_BORDER);
                // The middle blank cells drop both their top and bottom borders, so the blank area
                // continues without lines.
                table_3.AddCell(cell);


                cell3 = new Cell()
              .Add(new Paragraph("TOTAL INAFECTO")
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;
                table_3.AddCell(cell3);

                cell4 = new Cell()
              .Add(new Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00"))
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;

                // Every totals row uses the same three-cell pattern. Adding a row means adding all
                // three cells; otherwise every later label shifts into the wrong column.
                table_3.AddCell(cell4);

                cell = new Cell(1, 4)
                .Add(new Paragraph(""))
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);
                table_3.AddCell(cell);


                cell5 = new Cell()
              .Add(new Paragraph("TOTAL GRATUITA")
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;
                table_3.AddCell(cell5);

                cell6 = new Cell()
              .Add(new Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00"))
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;
                // TotalGratuitas is printed as supplied, with the same symbol-and-"0.00" format as
                // the other amounts.
                table_3.AddCell(cell6);


                cell = new Cell(1, 4)
                .Add(new Paragraph(""))
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);
                table_3.AddCell(cell);


                cell7 = new Cell()
             .Add(new Paragraph("TOTAL EXONERADO")
             .SetFontSize(7))
             .SetVerticalAlignment(VerticalAlignment.MIDDLE)
             .SetTextAlignment(TextAlignment.RIGHT)
             .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
             ;
                table_3.AddCell(cell7);

                cell8 = new Cell()
              .Add(new Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00"))
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;
                // Exoneradas is printed as supplied; the method does not check whether the rows
                // add up to MontoTotal.
                table_3.AddCell(cell8);

                cell = new Cell(1, 4)
                .Add(new Paragraph(""))
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);
                table_3.AddCell(cell);

                // The 18% in the label is fixed text. The amount shown beside it is
                // documento.MontoImpuesto exactly as supplied, with no calculation here.
                cell9 = new Cell()
              .Add(new Paragraph("IGV (18%)")
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;
                table_3.AddCell(cell9);

                cell10 = new Cell()
              .Add(new Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00"))
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;

                table_3.AddCell(cell10);

                cell = new Cell(1, 4)
                .Add(new Paragraph(""))
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);
                // This last blank cell also drops its bottom border, like the blank cells above
                // it; the words row below keeps its default borders.
                table_3.AddCell(cell);

                cell = new Cell()
              .Add(new Paragraph("TOTAL")
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;
                // This is the grand total row. It shows the same MontoTotal that the QR payload
                // carries, but formatted with "0.00" here.
                table_3.AddCell(cell);


                cell1 = new Cell()
              .Add(new Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00"))
              .SetFontSize(7))
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.RIGHT)
              .SetHorizontalAlignment(HorizontalAlignment.RIGHT)
              ;
                // After this cell, six rows of 4 + 1 + 1 columns are complete, so the next cell
                // starts a new row.
                table_3.AddCell(cell1);

                // This cell spans all 6 columns and closes the table. It spells out the same
                // MontoTotal that is printed as a number in the row above.
                cell = new Cell(1, 6)
                .Add(new Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal)))
                .SetFontSize(7);

                // Enletras receives the raw MontoTotal value, not the formatted text, so the words
                // and the figure above both come from the same value.
                table_3.AddCell(cell);

                document.Add(table_3);

                // Six relative columns with a total of 8.5. The QR cell spans the first two, about
                // 29%. The legend spans the remaining four and 3 rows, so the QR sits beside it.
                float[] widths_4 = { 1, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f };
                Table table_4 = new Table(UnitValue.CreatePercentArray(widths_4));

                // Like the other blocks, the footer stretches across the full 535-point content
                // width.
                table_4.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table_4.SetMarginBottom(8);

                // The image is generated from the pipe-joined payload built at the top of the
                // method, so it encodes exactly those six fields.
                ImageData image_4 = ImageDataFactory.Create(qrCodeHelper.GenerateQRCodeImageBinary(intro));
                // Unlike the logo, this image gets no ScaleToFit call, so nothing here limits its
                // size.
                Image bmp = new Image(image_4);

                cell = new Cell(1, 2)
          .Add(bmp)
          .SetBorderRight(Border.NO_BORDER);
                // The QR cell drops its right border and the legend drops its left one, so the two
                // read as one framed footer.
                table_4.AddCell(cell);

                cell1 = new Cell(3, 4)
               .Add(new Paragraph("Representación impresa de comprobantes electronicos"))
               .SetBorderLeft(Border.NO_BORDER)
               .SetVerticalAlignment(VerticalAlignment.MIDDLE)
               .SetTextAlignment(TextAlignment.CENTER)
               .SetHorizontalAlignment(HorizontalAlignment.CENTER)
               .SetFontSize(7);

                // This is the last cell the method adds; the legend text is fixed and does not
                // depend on the model.
                table_4.AddCell(cell1);
                // Adding the footer is the last layout step; nothing else is added before Close.
                document.Add(table_4);

                // Closing the document writes the page content and the PDF trailer. Reading ms
                // before this point would return an incomplete file.
                document.Close();
                // ToArray copies the whole stream into a new array, which stays valid after the
                // using block disposes ms.
                DocumentPdf = ms.ToArray();
            }

            // The caller receives the complete PDF bytes, with the trailer already written by
            // Close.
            return DocumentPdf;
        }
    }
}
