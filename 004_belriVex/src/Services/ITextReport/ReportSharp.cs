/*
 * Builds a narrow, receipt-style PDF for one sales document with iText and returns the file as a
 * byte array. ReportTicket reads the EntidadViewModel (its company and customer views, item list
 * and totals) and stacks everything top to bottom on one very tall page: logo, company header,
 * document title and code, customer data, item lines, totals, a QR code and a footer. Each element
 * goes into a Document that writes to an in-memory stream. The bytes are read only after the
 * Document is closed, so nothing added after that point reaches the output.
 */
using belriVex.Common;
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
using System;
using System.IO;
using System.Linq;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Produces the PDF bytes for one document. documento, its clienteView, empresaView and
        /// listItem are all dereferenced without null checks, so each must be set. TipoDocumento
        /// selects the title line, and the remaining fields fill the header, tables and QR payload.
        /// </summary>
        public byte[] ReportTicket(EntidadViewModel documento)
        {
            byte[] BytesPdf = null;
            // Joins six fields with "|" in a fixed order: code, customer document number, id,
            // subtotal, total and issue date. This string is what gets encoded into the QR image
            // near the end of the method. The numbers use their default string conversion under
            // the current culture, not the "0.00" format used for the printed totals, so a decimal
            // separator here can differ from the one on the page.
            string qrCode = documento.Codigo + "|" + documento.clienteView.NumeroDocumento + "|" + documento.IdDocumento + "|" + documento.SubTotal + "|" + documento.MontoTotal + "|" + documento.FechaEmision;

            string tipoDocumento = string.Empty;
            // Maps the document type code to the heading printed under the company data. Only
            // "01", "03" and "900" are recognised. Any other value, including null, matches no
            // case and leaves tipoDocumento empty, so the title paragraph added later prints
            // blank.
            switch (documento.TipoDocumento)
            {
                case "01":
                    tipoDocumento = "FACTURA DE VENTA ELECTRONICA";
                    break;

                case "03":
                    tipoDocumento = "BOLETA DE VENTA ELECTRONICA";
                    break;

                case "900":
                    tipoDocumento = "NOTA DE VENTA ELECTRONICA";
                    break;
            }

            // Created here but used only once, when the QR image is built after the totals table.
            QRCodeTagHelper qRCodeTagHelper = new QRCodeTagHelper();
            // The stream collects the whole PDF. Its contents are copied out with ToArray before
            // the using block disposes it.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // PdfDocument takes ownership of this writer, and the Document built on it closes
                // both. That single Close call near the end is what finishes the file.
                PdfWriter writer = new PdfWriter(memoryStream);
                PdfDocument pdf = new PdfDocument(writer);
                // Marks the output as a tagged PDF, so iText records a logical structure tree
                // alongside the drawn content.
                pdf.SetTagged();

                // Page size is 330 points wide by 14400 points tall (iText user units are 1/72
                // inch). A long ticket therefore stays on one page, and layout only breaks to a
                // second page after 14400 points of content.
                Rectangle customPageSize = new Rectangle(330, Convert.ToInt32(14400));

                Document doc = new Document(pdf, new PageSize(customPageSize));
                // One-point margins on all sides leave about 328 points of usable width. Every
                // table below is set to 100% of that width.
                doc.SetMargins(1, 1, 1, 1);
                PdfWriter writer2 = new PdfWriter(memoryStream);
                writer2.SetCloseStream(false);
                // Both are standard PDF base fonts created by name, so no font file is read. font2
                // (bold) is applied to labels and headings; cells without SetFont use the
                // document's default font.
                PdfFont font = PdfFontFactory.CreateFont("Times-Roman");
                PdfFont font2 = PdfFontFactory.CreateFont("Times-Bold");

                Image imageEmpresa;

                // A logo supplied on the document wins. Otherwise the image is loaded from
                // folderPathImg, mapped to a physical path through HttpContext.Current. That
                // branch only works while an ASP.NET request is active, because
                // HttpContext.Current is null outside one.
                if (documento.LogoImg != null)
                { imageEmpresa = new Image(ImageDataFactory.Create(documento.LogoImg)); }
                else
                { imageEmpresa = new Image(ImageDataFactory.Create(@System.Web.HttpContext.Current.Server.MapPath(folderPathImg))); }

                // Width and height are set to 110 first, and then ScaleToFit(90, 75) rescales the
                // image to fit inside a 90 by 75 box while keeping its aspect ratio. The 100-point
                // left margin pushes the logo in from the left edge of the 330-point page.
                imageEmpresa.SetWidth(110);
                imageEmpresa.SetHeight(110);
                imageEmpresa.SetMarginLeft(100);
                imageEmpresa.SetMarginRight(20);
                imageEmpresa.ScaleToFit(90, 75);
                // The logo is added before the header paragraphs, so it prints at the very top of
                // the ticket. Elements appear in the order they are passed to doc.Add.
                doc.Add(imageEmpresa);

                //Cliente
                Cell cell1 = new Cell();
                Cell cell2 = new Cell();
                Cell cell3 = new Cell();

                Cell cell01 = new Cell();
                Cell cell02 = new Cell();
                Cell cell03 = new Cell();
                Cell cell04 = new Cell();
                Cell cell05 = new Cell();
                Cell cell06 = new Cell();
                Cell cell07 = new Cell();

                // These cell variables are placeholders. Each one is reassigned with a new Cell
                // for every header and row below, so they only ever hold the most recently built
                // cell.
                Cell celldescripcion = new Cell();
                Cell cellcantidad = new Cell();
                Cell cellum = new Cell();
                Cell cellpunitario = new Cell();
                Cell celltotal = new Cell();
                Cell celldescuentos = new Cell();

                float[] pointColumnWidthsDoc11 = { 4, 7 };

                //Creando una tabla
                Table table11 = new Table(UnitValue.CreatePercentArray(pointColumnWidthsDoc11)).SetWidth(UnitValue.CreatePercentValue(100));
                table11.SetMarginBottom(8);

                //Head
                Paragraph p1 = new Paragraph(documento.empresaView.RazonSocial).SetFont(font2).SetTextAlignment(TextAlignment.CENTER).SetFontSize(14);
                // The four company lines (name, tax id, address, phone) are centred. Only the name
                // and tax id are bold, at 14 and 13 points; the address and phone use 12-point
                // regular text.
                doc.Add(p1);

                Paragraph p2 = new Paragraph("RUC: " + documento.empresaView.NumeroDocumento).SetFont(font2).SetTextAlignment(TextAlignment.CENTER).SetFontSize(13);
                doc.Add(p2);

                Paragraph p3 = new Paragraph(documento.empresaView.Direccion).SetTextAlignment(TextAlignment.CENTER).SetFontSize(12);
                doc.Add(p3);

                Paragraph p4 = new Paragraph("Telefono: " + documento.empresaView.Telefono).SetTextAlignment(TextAlignment.CENTER).SetFontSize(12);
                doc.Add(p4);

                Paragraph p5 = new Paragraph(tipoDocumento).SetTextAlignment(TextAlignment.CENTER).SetFont(font2).SetFontSize(12);
                // Prints the heading chosen by the switch above, in bold 12 points, followed by
                // the document code in bold 15 points.
                doc.Add(p5);

                Paragraph p6 = new Paragraph(documento.Codigo).SetTextAlignment(TextAlignment.CENTER).SetFont(font2).SetFontSize(15);
                doc.Add(p6);

                // DottedLine(.5f, 3) draws a 0.5-point dotted rule with 3-point gaps. The same
                // separator is added between each section of the ticket.
                LineSeparator ls = new LineSeparator(new DottedLine(.5f, 3));
                doc.Add(ls);

                //CabeceraCliente

                float[] pointColumnWidths1 = { .3f, .9f };

                //Creando una tabla
                Table table1 = new Table(UnitValue.CreatePercentArray(pointColumnWidthsDoc11)).SetWidth(UnitValue.CreatePercentValue(100));
                // table1 uses the {4, 7} widths, so the label column gets 4/11 of the width (about
                // 36%) and the value column 7/11 (about 64%). The extra top and bottom margins of
                // 8 points space the block away from the dotted rules.
                table1.SetMarginBottom(8);
                table1.SetMarginTop(8);

                // Cells fill a table row by row, left to right. Adding a label cell and then its
                // value cell makes one row, so every label must be immediately followed by its
                // value; adding an extra cell shifts every later pair by one column. All four
                // borders are removed, so no grid lines are drawn.
                cell1 = new Cell().Add(new Paragraph("DNI/RUC:")).SetFont(font2).SetFontSize(9)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                // A null or empty customer number becomes an empty string before it reaches the
                // Paragraph. The customer name and address below are guarded the same way.
                cell1 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.NumeroDocumento) ? "" : documento.clienteView.NumeroDocumento)).SetFontSize(9)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph("RAZ. SOCIAL:")).SetFont(font2).SetFontSize(9)
                  .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.RazonSocial) ? "" : documento.clienteView.RazonSocial)).SetFontSize(9)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph("DIRECCIÓN:")).SetFont(font2).SetFontSize(9)
                  .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.Direccion) ? "" : documento.clienteView.Direccion)).SetFontSize(9)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph("FEC. DE EMISION:")).SetFont(font2).SetFontSize(9)
                  .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                // FechaEmision, Moneda and FormaPago are passed straight to Paragraph without the
                // empty-string guard used for the customer fields.
                cell1 = new Cell().Add(new Paragraph(documento.FechaEmision)).SetFontSize(9)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph("HORA DE EMISION:")).SetFont(font2).SetFontSize(9)
                  .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph(documento.FechaEmision)).SetFontSize(9)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph("MONEDA:")).SetFont(font2).SetFontSize(9)
                  .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph(documento.Moneda)).SetFontSize(9)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph("FORMA DE PAGO:")).SetFont(font2).SetFontSize(9)
                  .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                cell1 = new Cell().Add(new Paragraph(documento.FormaPago)).SetFontSize(9)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER);
                table1.AddCell(cell1);

                // The customer table is added only after all of its cells are in place, and a
                // dotted rule then separates it from the item lines.
                doc.Add(table1);

                ls = new LineSeparator(new DottedLine(.5f, 3));
                doc.Add(ls);

                // Cabecera Detalle

                float[] pointColumnWidths2 = { .8f, .2f, .2f, .2f, .3f };

                //Creando una tabla
                Table table2 = new Table(UnitValue.CreatePercentArray(pointColumnWidths2)).SetWidth(UnitValue.CreatePercentValue(100));
                // Five relative widths {.8, .2, .2, .2, .3} add up to 1.7. The description column
                // gets .8/1.7, about 47%, each of the three middle columns about 11.8%, and the
                // total column about 17.6%.
                table2.SetMarginBottom(8);
                table2.SetMarginTop(8);

                // The five bold, centred header cells make up the first row of table2. Their order
                // must match the order in which each item adds its cells in the loop below.
                celldescripcion = new Cell().Add(new Paragraph("Descripción")).SetFont(font2).SetVerticalAlignment
                    (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER)
                  .SetFontSize(9);

                table2.AddCell(celldescripcion);

                cellcantidad = new Cell().Add(new Paragraph("Cant.")).SetFont(font2).SetVerticalAlignment
                      (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER)
                     .SetBorderTop(Border.NO_BORDER)
                      .SetBorderLeft(Border.NO_BORDER)
                       .SetBorderRight(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);

                table2.AddCell(cellcantidad);

                cellum = new Cell().Add(new Paragraph("U.M")).SetFont(font2).SetVerticalAlignment
                       (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER)
                      .SetBorderTop(Border.NO_BORDER)
                       .SetBorderLeft(Border.NO_BORDER)
                        .SetBorderRight(Border.NO_BORDER)
                         .SetBorderBottom(Border.NO_BORDER)
                     .SetFontSize(9);
                table2.AddCell(cellum);

                cellpunitario = new Cell().Add(new Paragraph("P. Unit")).SetFont(font2).SetVerticalAlignment
                       (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER)
                      .SetBorderTop(Border.NO_BORDER)
                       .SetBorderLeft(Border.NO_BORDER)
                        .SetBorderRight(Border.NO_BORDER)
                         .SetBorderBottom(Border.NO_BORDER)
                     .SetFontSize(9); ;

                table2.AddCell(cellpunitario);

                celltotal = new Cell().Add(new Paragraph("Total")).SetFont(font2).SetVerticalAlignment
                      (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER)
                     .SetBorderTop(Border.NO_BORDER)
                      .SetBorderLeft(Border.NO_BORDER)
                       .SetBorderRight(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                ;

                table2.AddCell(celltotal);

                //Cabecera Items

                foreach (var item in documento.listItem)
                {
                    celldescripcion = new Cell().Add(new Paragraph(item.Descripcion))
                        .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT)
                  .SetFontSize(9); ;

                    table2.AddCell(celldescripcion);

                    // "0.00" always prints two decimals, for example 3 becomes "3.00" and 2.456
                    // rounds to "2.46". Numeric columns are right-aligned so their decimal places
                    // line up.
                    cellcantidad = new Cell().Add(new Paragraph(item.Cantidad.ToString("0.00")))
                        .SetBorderTop(Border.NO_BORDER)
                      .SetBorderLeft(Border.NO_BORDER)
                       .SetBorderRight(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                   .SetFontSize(9);
                    table2.AddCell(cellcantidad);

                    // The unit of measure is centred, and unlike the numeric fields it is printed
                    // exactly as stored.
                    cellum = new Cell().Add(new Paragraph(item.UnidadMedida))
                        .SetBorderTop(Border.NO_BORDER)
                      .SetBorderLeft(Border.NO_BORDER)
                       .SetBorderRight(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   .SetFontSize(9); ; ;
                    table2.AddCell(cellum);

                    cellpunitario = new Cell().Add(new Paragraph(item.ValorUnitario.ToString("0.00")))
                        .SetBorderTop(Border.NO_BORDER)
                      .SetBorderLeft(Border.NO_BORDER)
                       .SetBorderRight(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                   .SetFontSize(9); ; ;

                    table2.AddCell(cellpunitario);

                    celltotal = new Cell().Add(new Paragraph(item.ImporteTotal.ToString("0.00")))
                        .SetBorderTop(Border.NO_BORDER)
                      .SetBorderLeft(Border.NO_BORDER)
                       .SetBorderRight(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                 .SetFontSize(9);

                    table2.AddCell(celltotal);
                }

                // The item table is added as one block after the loop, so every item row lands
                // under the same header.
                doc.Add(table2);

                //Pie de pagina

                Table table3 = new Table(UnitValue.CreatePercentArray(new float[] { 1, 1, 1, 2, 2.5f })).SetWidth(UnitValue.CreatePercentValue(100));
                // Relative widths {1, 1, 1, 2, 2.5} add up to 7.5. Each totals row spends the
                // first three columns (3/7.5 = 40%) on an empty spacer, about 26.7% on the label
                // and about 33.3% on the amount, which pushes the totals to the right half of the
                // ticket.
                table3.SetMarginBottom(8);
                table3.SetMarginTop(8);

                // Cell(1, 3) spans one row and three columns and holds no content. Together with
                // one label cell and one amount cell it fills all five columns. Leaving out the
                // spacer would make each label and amount wrap into the wrong columns.
                cell01 = new Cell(1, 3).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetFontSize(9);

                table3.AddCell(cell01);

                cell04 = new Cell().Add(new Paragraph("DESCUENTOS")).SetFont(font2)
                    .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);
                table3.AddCell(cell04);

                // Each amount is the currency symbol, a space and the value in "0.00" format; for
                // example, a DescuentoGlobal of 5 prints as the symbol followed by " 5.00".
                cell03 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.DescuentoGlobal.ToString("0.00"))).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);
                table3.AddCell(cell03);

                cell01 = new Cell(1, 3).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetFontSize(9);

                table3.AddCell(cell01);
                // The same spacer, label and amount pattern repeats for every totals row. Top to
                // bottom, the rows are discounts, OPERACION GRAVADA (SubTotal), OPERACION
                // INAFECTA, OPERACION EXONERADA, IGV (MontoImpuesto) and IMPORTE TOTAL
                // (MontoTotal).
                cell04 = new Cell().Add(new Paragraph("OPERACION GRAVADA")).SetFont(font2)
                    .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);
                table3.AddCell(cell04);

                cell03 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00"))).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9); ;
                table3.AddCell(cell03);

                cell01 = new Cell(1, 3).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetFontSize(9);

                table3.AddCell(cell01);
                cell04 = new Cell().Add(new Paragraph("OPERACION INAFECTA")).SetFont(font2)
                    .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);
                table3.AddCell(cell04);

                cell03 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00"))).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9); ;
                table3.AddCell(cell03);

                cell01 = new Cell(1, 3).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetFontSize(9);

                table3.AddCell(cell01);
                cell04 = new Cell().Add(new Paragraph("OPERACION EXONERADA")).SetFont(font2)
                    .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);
                table3.AddCell(cell04);

                cell03 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00"))).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);
                table3.AddCell(cell03);

                cell01 = new Cell(1, 3).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetFontSize(9);

                table3.AddCell(cell01);

                cell04 = new Cell().Add(new Paragraph("IGV")).SetFont(font2)
                    .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);
                table3.AddCell(cell04);
                cell03 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00"))).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9); ;
                table3.AddCell(cell03);
                cell01 = new Cell(1, 3).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                table3.AddCell(cell01);
                // The last totals row shows MontoTotal, which is the same value placed in the QR
                // payload. The printed figure uses "0.00", while the QR text uses default
                // formatting.
                cell04 = new Cell().Add(new Paragraph("IMPORTE TOTAL")).SetFont(font2)
                    .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9);

                table3.AddCell(cell04);
                cell03 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00"))).SetBorderTop(Border.NO_BORDER)
                     .SetBorderLeft(Border.NO_BORDER)
                      .SetBorderRight(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                .SetFontSize(9); ;

                table3.AddCell(cell03);
                // The totals table and its closing dotted rule are added before the QR block, so
                // the QR code always appears below the amounts.
                doc.Add(table3);
                ls = new LineSeparator(new DottedLine(.5f, 3));
                doc.Add(ls);

                //Cuadro 2

                float[] pointColumnWightDoc2 = { .5f, .5f, .5f, 4f, 3f };

                // This table is built from pointColumnWidths2, the same five-column layout as the
                // item table. The QR image cell is the only cell added to it, so the image lands
                // in the first column.
                Table tableDoc2 = new Table(UnitValue.CreatePercentArray(pointColumnWidths2));
                table3.SetWidth(UnitValue.CreatePercentValue(100));
                table3.SetMarginBottom(8);
                table3.SetMarginTop(8);

                // The QR helper turns the pipe-joined qrCode string into image data. That data is
                // wrapped as an iText Image and placed in a borderless cell.
                Image imageEmpresa2 = new Image(ImageDataFactory.Create(qRCodeTagHelper.GenerateQRCodeImageBinary(qrCode)));

                // The same 100-point left and 20-point right margins as the logo are applied to
                // the QR image.
                imageEmpresa2.SetMarginLeft(100);
                imageEmpresa2.SetMarginRight(20);

                Cell cell11 = new Cell().Add(imageEmpresa2).SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);

                tableDoc2.AddCell(cell11);
                // The QR table is added directly after the totals rule, and another dotted rule
                // follows it to open the footer.
                doc.Add(tableDoc2);

                //Espacio

                ls = new LineSeparator(new DottedLine(.5f, 3));
                doc.Add(ls);

                //Cuarta

                float[] pointColumnWightDoc24 = { 1f };

                // A single-column table at full width holds the footer lines, each as its own row.
                Table tableDoc24 = new Table(UnitValue.CreatePercentArray(pointColumnWightDoc24)).SetWidth(UnitValue.CreatePercentValue(100));
                tableDoc24.SetMarginBottom(8);
                tableDoc24.SetMarginTop(8);

                // An empty paragraph in the first row adds a blank line of space before the footer
                // text.
                Cell cell113 = new Cell().Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                     .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
               (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);

                tableDoc24.AddCell(cell113);

                // The footer notices are centred in 8-point text, smaller than the 9-point body
                // text of the tables.
                Cell cell114 = new Cell().Add(new Paragraph("Representación impresa de  comprobantes electronicos")).SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontSize(8);

                tableDoc24.AddCell(cell114);

                Cell cell115 = new Cell().Add(new Paragraph("Este documento puede ser consultado en https://www.comprobantes.example")).SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                     .SetBorderRight(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment
                (VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontSize(8);
                tableDoc24.AddCell(cell115);

                doc.Add(tableDoc24);
                // Closing the Document also closes the PdfDocument and its writer, which writes
                // the final PDF structures into memoryStream. The byte copy below has to come
                // after this call, or it would hold an incomplete file. MemoryStream.ToArray still
                // works after the writer has closed the stream.
                doc.Close();
                BytesPdf = memoryStream.ToArray();
            }

            // The value is set inside the using block from the closed document's stream. If any
            // step throws, the exception propagates out of the method and no value is returned.
            return BytesPdf;
        }
    }
}
