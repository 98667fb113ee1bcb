/*
 * Renders one boleta de venta as a PDF in memory with iText and returns its bytes. ReportBoletaA4
 * builds four full-width tables in order: the header with logo, company data and a framed document
 * box; the customer block of label and value pairs; the item lines with totals and the amount in
 * words; and a footer with a QR code. The QR is built from the same document fields. Cells are
 * added left to right, row by row, so the count and order of AddCell calls decide where every
 * value lands.
 */
using System.IO;
using System.Web;
using iText.IO.Font;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using belriVex.Common;
using belriVex.Transport.ViewModel;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        #region Boleta 
        /// <summary>
        /// The documento must carry empresaView, clienteView and listItem, whose members are read
        /// directly. A null tamanio means A4, and any other size keeps the same layout because
        /// every table width is a percentage.
        /// </summary>
        public byte[] ReportBoletaA4(EntidadViewModel documento, iText.Kernel.Geom.PageSize tamanio = null)
        {
            // The QR payload joins issuer RUC, Codigo, IdDocumento, tax, total and issue date with
            // "|" in that fixed order, so a reader of the code depends on the position of each
            // field. The amounts use default ToString rather than the "0.00" used on the page, so
            // the QR text can differ from the printed figures. For example, a total of 118.5 is
            // encoded as "118.5" but printed as "118.50".
            var qrTextData = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;
            // The helper is used once, in the footer, to turn qrTextData into image bytes.
            QRCodeTagHelper QR = new QRCodeTagHelper();
            // These are the built-in Times Roman faces, so no font file is needed. Item-line cells
            // never call SetFont and therefore fall back to the document's default font, not
            // Times.
            PdfFont font = PdfFontFactory.CreateFont(FontConstants.TIMES_ROMAN);
            // The bold face marks labels, the company name and the document box; values use the
            // regular face.
            PdfFont fontBold = PdfFontFactory.CreateFont(FontConstants.TIMES_BOLD);
            // bytes stays null until the stream is copied after Close, and it is the only value
            // returned.
            byte[] bytes = null;
            // Everything is written into this in-memory stream and returned as a byte array. No
            // file is touched.
            using (MemoryStream ms = new MemoryStream())
            {
                
                // The PdfWriter writes into ms, and this PdfDocument receives every page the
                // Document lays out below.
                PdfDocument pdfDoc = new PdfDocument(new PdfWriter(ms));
                // Tagging adds a logical structure tree to the PDF. Every element added to the
                // document after this point is tagged as well.
                pdfDoc.SetTagged();

                // Margins are in points, in the order top 20, right 30, bottom 50, left 30. The
                // larger bottom margin keeps the last table away from the page edge.
                Document document = new Document(pdfDoc, tamanio ?? PageSize.A4);
                document.SetMargins(20, 30, 50, 30);
                PdfWriter writer = new PdfWriter(ms);
                writer.SetCloseStream(false);

                //Titulos
                Cell cell, cell1 , cell0, cell2, cell3, cell4, cell5, cell1_7, cell2_7, cell3_7, cell4_7, cell5_7, cell6_7;

                //Table 1
                Table tableCabecera1 = new Table(UnitValue.CreatePercentArray(new float[] { 3.5f, 7.5f, 3.5f}));
                // Each header table is set to 100% width, so the column arrays act as relative
                // weights. Here 3.5 : 7.5 : 3.5 gives the middle column about 56% of the width.
                tableCabecera1.SetWidth(UnitValue.CreatePercentValue(100));
                // Each of the four tables leaves 8 pt below itself, and that is the only spacing
                // between the blocks.
                tableCabecera1.SetMarginBottom(8);

                //Image Logo
                iText.Layout.Element.Image img = documento.LogoImg != null ? new iText.Layout.Element.Image(iText.IO.Image.ImageDataFactory.Create(documento.LogoImg)) :
                   new iText.Layout.Element.Image(iText.IO.Image.ImageDataFactory.Create(HttpContext.Current.Server.MapPath(folderPathImg)));
                // The logo is scaled to fit an 80×80 pt box while keeping its aspect ratio, so the
                // header height does not depend on the source image size.
                img.ScaleToFit(80, 80);
                // The 20 pt side margins add to the 80 pt logo box, so the image needs 120 pt. On
                // A4 with 30 pt page margins, the first column is about 535 × 3.5 / 14.5 ≈ 129 pt,
                // so it fits.
                img.SetMarginLeft(20);
                img.SetMarginRight(20);

                
                // The logo cell spans 5 rows. The following ten cells fill the remaining two
                // columns row by row as pairs (company field, right-box text), so the number of
                // these cells must stay at exactly five pairs or the grid shifts.
                cell = new Cell(5, 0)
                  .SetFont(font)
                  .SetFontColor(DeviceGray.BLACK)
                  .SetBorderTop(Border.NO_BORDER)
                  .SetBorderLeft(Border.NO_BORDER)
                  .SetBorderRight(Border.NO_BORDER)
                  .SetBorderBottom(Border.NO_BORDER)
                  .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                  .SetTextAlignment(TextAlignment.CENTER)
                  .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                  .SetFontSize(8f)
                  .Add(img);
                // Because it is added first, the logo cell takes column one of rows one to five,
                // and every later cell in this table flows into columns two and three.
                tableCabecera1.AddCell(cell);

                // Row one pairs the company name with the RUC line of the box.
                cell2 = new Cell()
                  .Add(new Paragraph(documento.empresaView.RazonSocial))
                   .SetFont(fontBold)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                   .SetBorderRight(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(8f);
                // The company column has no borders at all, so its text sits free beside the
                // framed box on the right.
                tableCabecera1.AddCell(cell2);

                // The right-hand column forms one framed box. The first cell drops its bottom
                // border, the middle ones drop top and bottom, and the last one (Codigo) drops
                // only its top. Reordering these cells breaks the frame.
                cell3 = new Cell()
                  .Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento))
                   .SetFont(fontBold)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(9f);
                // The RUC line opens the right-hand box and keeps its top, left and right borders.
                tableCabecera1.AddCell(cell3);




                    // Row two pairs the company address with the document title.
                    cell2 = new Cell()
                  .Add(new Paragraph(documento.empresaView.Direccion))
                   .SetFont(font)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                   .SetBorderRight(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(8f);
                tableCabecera1.AddCell(cell2);


                // The title and ELECTRONICA lines are fixed text; only the RUC and Codigo in this
                // box come from the document.
                cell3 = new Cell()
                  .Add(new Paragraph("BOLETA DE VENTA"))
                   .SetFont(fontBold)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(9f);
                tableCabecera1.AddCell(cell3);



                // Concatenation turns a null Telefono into nothing, so the label prints alone. The
                // web site and mail lines behave the same way.
                cell2 = new Cell()
                  .Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono))
                   .SetFont(font)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                   .SetBorderRight(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(8f);
                tableCabecera1.AddCell(cell2);

                // Row three pairs the phone with the second title line.
                cell3 = new Cell()
                  .Add(new Paragraph("ELECTRONICA"))
                   .SetFont(fontBold)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(9f);
                tableCabecera1.AddCell(cell3);


                // Row four pairs the web site with the blank spacer cell of the box.
                cell2 = new Cell()
                  .Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite))
                   .SetFont(font)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                   .SetBorderRight(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(8f);
                tableCabecera1.AddCell(cell2);

                // This empty cell holds the fourth row of the right box so that Codigo lands in
                // the fifth row alongside Correo.
                cell3 = new Cell()
                  .Add(new Paragraph(""))
                   .SetFont(fontBold)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(9f);
                tableCabecera1.AddCell(cell3);

                // Correo is the last company field and sits in row five beside Codigo.
                cell2 = new Cell()
                  .Add(new Paragraph("Correo: " + documento.empresaView.Correo))
                   .SetFont(font)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetBorderLeft(Border.NO_BORDER)
                   .SetBorderRight(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(8f);
                tableCabecera1.AddCell(cell2);

                // This cell closes the right box. It keeps its bottom border and is the only one
                // that does.
                cell3 = new Cell()
                  .Add(new Paragraph(documento.Codigo))
                   .SetFont(fontBold)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                   .SetFontColor(DeviceGray.BLACK)
                   .SetBorderTop(Border.NO_BORDER)
                   .SetFontSize(8f);
                tableCabecera1.AddCell(cell3);

                // The header is finished only after all 1 + 10 cells are placed, which fills 5
                // rows × 3 columns.
                document.Add(tableCabecera1);

                ///TABLE 2
                Table tableCabecera0 = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 3.5f, 1.5f, 1.8f }));
                // The weights 1.5 : 3.5 : 1.5 : 1.8 sum to 8.3. The customer value column gets
                // about 42% of the width, each label column about 18%, and the right value column
                // about 22%.
                tableCabecera0.SetWidth(UnitValue.CreatePercentValue(100));
                tableCabecera0.SetMarginBottom(8);

                // In this block the first row drops bottom borders, middle rows drop top and
                // bottom, and the last row drops top. Together they draw one outer box. Inner
                // vertical borders are removed between each label and its value.
                cell = new Cell()
                 .Add(new Paragraph("SEÑOR(ES):"))
                 .SetFont(fontBold)
                 .SetFontColor(DeviceGray.BLACK)
                 .SetTextAlignment(TextAlignment.LEFT)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderBottom(Border.NO_BORDER)
                 .SetFontSize(7f);
                // Each row of this table holds two label and value pairs, customer data on the
                // left and sale data on the right, for twenty cells in five rows.
                tableCabecera0.AddCell(cell);


                // Customer name, document number and address print as empty text when they are
                // null or empty, so a customer without RazonSocial shows a blank name here.
                cell3 = new Cell()
                 .Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.RazonSocial) ? "" : documento.clienteView.RazonSocial))
                 .SetFont(font)
                 .SetFontColor(DeviceGray.BLACK)
                 .SetTextAlignment(TextAlignment.LEFT)
                 .SetBorderLeft(Border.NO_BORDER)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderBottom(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell3);

                cell = new Cell()
                .Add(new Paragraph("COND. DE PAGO:"))
                .SetFont(fontBold)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                // Payment terms, currency and the two dates are placed as given, with no
                // empty-text substitution.
                cell4 = new Cell()
                .Add(new Paragraph(documento.FormaPago))
                .SetFont(font)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell4);

                cell = new Cell()
                .Add(new Paragraph("RUC/DNI:"))
                .SetFont(fontBold)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                // From row two on, label cells also drop their top border, so only the outer lines
                // of the block remain.
                tableCabecera0.AddCell(cell);


                cell3 = new Cell()
                .Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.NumeroDocumento) ? "" : documento.clienteView.NumeroDocumento))
                .SetFont(font)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell3);

                cell = new Cell()
                .Add(new Paragraph("MONEDA"))
                .SetFont(fontBold)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                // Row two ends with the currency beside its label.
                cell4 = new Cell()
                .Add(new Paragraph(documento.Moneda))
                .SetFont(font)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell4);

                cell = new Cell()
                .Add(new Paragraph("DIRECCIÓN:"))
                .SetFont(fontBold)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                // Row three opens with the customer address, which can wrap and make the whole row
                // taller.
                cell3 = new Cell()
                .Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.Direccion) ? "" : documento.clienteView.Direccion))
                .SetFont(font)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell3);

                cell = new Cell()
                .Add(new Paragraph("ORDEN COMPRA:"))
                .SetFont(fontBold)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                cell4 = new Cell()
                .Add(new Paragraph(documento.OrdenCompra == null ? "" : documento.OrdenCompra))
                .SetFont(font)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7f);
                // The purchase order number is the only value in this block that is centred; the
                // others are left-aligned. A null value prints as empty text.
                tableCabecera0.AddCell(cell4);


                cell = new Cell()
                .Add(new Paragraph("FECHA EMISIÓN:"))
                .SetFont(fontBold)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                // FechaEmision is already text and prints exactly as supplied; the same string
                // ends the QR payload.
                cell3 = new Cell()
                .Add(new Paragraph(documento.FechaEmision))
                .SetFont(font)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell3);


                cell = new Cell()
                .Add(new Paragraph("GUIA REMISIÓN"))
                .SetFont(fontBold)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                // A null remission guide prints as empty text, like the purchase order and quote
                // numbers.
                cell4 = new Cell()
                .Add(new Paragraph(documento.GuiaRemision == null ? "" : documento.GuiaRemision))
                .SetFont(font)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell4);

                // This starts the last row of the block, so it keeps its bottom border to close
                // the box.
                cell = new Cell()
                .Add(new Paragraph("FECHA VECIMIENTO:"))
                .SetFont(fontBold)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                cell3 = new Cell()
                 .Add(new Paragraph(documento.FechaVencimiento))
                 .SetFont(font)
                 .SetFontColor(DeviceGray.BLACK)
                 .SetTextAlignment(TextAlignment.LEFT)
                 .SetBorderLeft(Border.NO_BORDER)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(8f);
                // This value is set at 8 pt, one point larger than the rest of the block.
                tableCabecera0.AddCell(cell3);

                cell = new Cell()
                .Add(new Paragraph("COTIZACIÓN"))
                .SetFont(fontBold)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell);

                cell4 = new Cell()
                .Add(new Paragraph(documento.NumeroCotizacion == null ? "" : documento.NumeroCotizacion))
                .SetFont(font)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7f);
                tableCabecera0.AddCell(cell4);


                // The block is complete only with all twenty cells. A missing or extra cell moves
                // every later pair into the wrong column.
                document.Add(tableCabecera0);







                //TABLE2
                Table tableTitulos = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 7.5f, 1f, 1f, 2f, 2f}));
                // The weights 1.5 : 7.5 : 1 : 1 : 2 : 2 sum to 15. The description gets half the
                // width, quantity and unit about 6.7% each, and the two amount columns about 13.3%
                // each.
                tableTitulos.SetWidth(UnitValue.CreatePercentValue(100));
                tableTitulos.SetMarginBottom(8);

                // Header cells use white text on black. They are ordinary cells, not header rows,
                // so they are not repeated if the table breaks across pages.
                cell = new Cell()
                   .Add(new Paragraph("CÓDIGO"))
                   .SetFont(fontBold)
                   .SetBackgroundColor(ColorConstants.BLACK)
                   .SetFontColor(ColorConstants.WHITE)
                   .SetFontSize(7f)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                // The six title cells must stay in the same order as the item cells below, because
                // each item row fills the columns by position.
                tableTitulos.AddCell(cell);

                cell = new Cell()
                  .Add(new Paragraph("DESCRIPCION"))
                  .SetFont(fontBold)
                  .SetFontSize(7f)
                  .SetBackgroundColor(ColorConstants.BLACK)
                  .SetFontColor(ColorConstants.WHITE)
                  .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                  .SetTextAlignment(TextAlignment.CENTER)
                  .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableTitulos.AddCell(cell);

                cell = new Cell()
                   .Add(new Paragraph("CANT"))
                   .SetFont(fontBold)
                   .SetFontSize(7f)
                   .SetBackgroundColor(ColorConstants.BLACK)
                   .SetFontColor(ColorConstants.WHITE)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableTitulos.AddCell(cell);

                cell = new Cell()
                   .Add(new Paragraph("UNID"))
                   .SetFont(fontBold)
                   .SetFontSize(7f)
                   .SetBackgroundColor(ColorConstants.BLACK)
                   .SetFontColor(ColorConstants.WHITE)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER); ;
                tableTitulos.AddCell(cell);

                cell = new Cell()

                   .Add(new Paragraph("PREC UNIT"))
                   .SetFont(fontBold)
                   .SetFontSize(7f)
                   .SetBackgroundColor(ColorConstants.BLACK)
                   .SetFontColor(ColorConstants.WHITE)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableTitulos.AddCell(cell);


                cell = new Cell()
                   .Add(new Paragraph("TOTAL"))
                   .SetFont(fontBold)
                   .SetFontSize(7f)
                   .SetBackgroundColor(ColorConstants.BLACK)
                   .SetFontColor(ColorConstants.WHITE)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableTitulos.AddCell(cell);

                // If listItem is empty, only the header row is printed and the totals follow
                // directly after it.
                foreach (var item in documento.listItem)
                {
                    // Each item adds exactly six cells, which make one row in title order: code,
                    // description, quantity, unit, unit price and line total. Item cells set no
                    // border changes, so every line is fully ruled.
                    cell0 = new Cell()
                      .Add(new Paragraph(item.Codigo.ToString()))
                      .SetFontSize(7f)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                      .SetTextAlignment(TextAlignment.LEFT)
                      .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tableTitulos.AddCell(cell0);

                    cell1 = new Cell()
                     .Add(new Paragraph(item.Descripcion))
                      .SetFontSize(7f)
                     .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                      .SetTextAlignment(TextAlignment.LEFT)
                      .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tableTitulos.AddCell(cell1);

                    // Quantity uses its type's default text, while the two amounts are fixed to
                    // two decimals. For example, a unit price of 7.5 prints as "7.50".
                    cell2 = new Cell()
                        .Add(new Paragraph(item.Cantidad.ToString()))
                         .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableTitulos.AddCell(cell2);

                    // The unit of measure is centred under UNID and printed as supplied.
                    cell3 = new Cell()
                       .Add(new Paragraph(item.UnidadMedida))
                        .SetFontSize(7f)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.CENTER)
                       .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                    tableTitulos.AddCell(cell3);

                    cell4 = new Cell()
                      .Add(new Paragraph(item.ValorUnitario.ToString("0.00")))
                        .SetFontSize(7f)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.RIGHT)
                       .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableTitulos.AddCell(cell4);

                    // The line total is printed as supplied and is not recalculated from quantity
                    // and unit price.
                    cell5 = new Cell()
                        .Add(new Paragraph(item.ImporteTotal.ToString("0.00")))
                        .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableTitulos.AddCell(cell5);
                }

                // Each totals row starts with a blank 4-column spacer so the label and amount line
                // up under the last two columns. The first spacer keeps its top border to close
                // off the item lines.
                cell = new Cell(1, 4)
                        .Add(new Paragraph(""))
                        .SetBorderBottom(Border.NO_BORDER);
                tableTitulos.AddCell(cell);


                cell1_7 = new Cell()
                        .Add(new Paragraph("TOTAL GRAVADA"))
                        .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                // Total labels sit in column five and amounts in column six, under PREC UNIT and
                // TOTAL.
                tableTitulos.AddCell(cell1_7);

                // Every amount is prefixed with the currency symbol and a space and is fixed to
                // two decimals. For example, Simbolo "S/" and 1250.5 print as "S/ 1250.50".
                cell2_7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00")))
                         .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableTitulos.AddCell(cell2_7);

                cell = new Cell(1, 4)
                        .Add(new Paragraph(""))
                        .SetBorderTop(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER);
                // Middle spacers drop both top and bottom borders, so the four blank columns of
                // the totals read as one empty area.
                tableTitulos.AddCell(cell);


                cell4_7 = new Cell()
                        .Add(new Paragraph("TOTAL INAFECTO"))
                        .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                // TOTAL INAFECTO shows Inafectas. Each label is tied to its own field of
                // documento, and none is derived from another.
                tableTitulos.AddCell(cell4_7);

                cell5_7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00")))
                        .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableTitulos.AddCell(cell5_7);


                cell = new Cell(1, 4)
                       .Add(new Paragraph(""))
                       .SetBorderTop(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER);
                tableTitulos.AddCell(cell);

                cell1_7 = new Cell()
                        .Add(new Paragraph("TOTAL GRATUITA"))
                        .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                // TotalGratuitas is printed as supplied. No figure on this page is added up here;
                // every amount comes straight from documento.
                tableTitulos.AddCell(cell1_7);

                cell2_7 = new Cell()
                     .Add(new Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00")))
                     .SetFontSize(7f)
                     .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                     .SetTextAlignment(TextAlignment.RIGHT)
                     .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableTitulos.AddCell(cell2_7);

                cell = new Cell(1, 4)
                        .Add(new Paragraph(""))
                        .SetBorderTop(Border.NO_BORDER)
                        .SetBorderBottom(Border.NO_BORDER);
                tableTitulos.AddCell(cell);

                cell4_7 = new Cell()
                       .Add(new Paragraph("TOTAL EXONERADO"))
                       .SetFontSize(7f)
                       .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.RIGHT)
                       .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                // TOTAL EXONERADO shows Exoneradas, the fourth of the six total rows.
                tableTitulos.AddCell(cell4_7);

                cell5_7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00")))
                        .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableTitulos.AddCell(cell5_7);

                cell = new Cell(1, 4)
                       .Add(new Paragraph(""))
                       .SetBorderTop(Border.NO_BORDER)
                       .SetBorderBottom(Border.NO_BORDER);
                tableTitulos.AddCell(cell);

                // The 18% in the label is fixed text. The amount shown is MontoImpuesto as
                // supplied and is not recalculated here.
                cell1_7 = new Cell()
                       .Add(new Paragraph("IGV (18%)"))
                       .SetFontSize(7f)
                       .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.RIGHT)
                       .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableTitulos.AddCell(cell1_7);

                cell5_7 = new Cell()
                        .Add(new Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00")))
                        .SetFontSize(7f)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                // The tax amount uses the same currency prefix and two-decimal format as the other
                // totals.
                tableTitulos.AddCell(cell5_7);

                cell = new Cell(1, 4)
                      .Add(new Paragraph(""))
                      .SetBorderTop(Border.NO_BORDER)
                      .SetBorderBottom(Border.NO_BORDER);
                // The last spacer drops its bottom border as well; below it, the words row spans
                // the full width.
                tableTitulos.AddCell(cell);

                cell1_7 = new Cell()
                      .Add(new Paragraph("TOTAL"))
                      .SetFontSize(7f)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                      .SetTextAlignment(TextAlignment.RIGHT)
                      .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableTitulos.AddCell(cell1_7);

                cell6_7 = new Cell()
                       .Add(new Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00")))
                       .SetFontSize(7f)
                       .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.RIGHT)
                       .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                // MontoTotal feeds three places: this amount, the words row below and the QR
                // payload. All three therefore come from the same value.
                tableTitulos.AddCell(cell6_7);

                // This single cell spans all six columns and holds the total in words, produced by
                // Conversion.Enletras from the same MontoTotal that is printed above.
                cell = new Cell(1, 6)
                       .Add(new Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal)))
                       .SetFontSize(7f);
                // With six total rows and this full-width row, the table ends with seven rows
                // after the items.
                tableTitulos.AddCell(cell);

                // The whole item and totals table is added at once. If it runs past the page,
                // iText carries the remaining rows onto the next page.
                document.Add(tableTitulos);



               
                //table
                Table tableFooter = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f }));
                // The weights 1 : 1.5 : 1.5 : 1.5 : 1.5 : 1.5 sum to 8.5. The two columns under
                // the QR code take 2.5 / 8.5 ≈ 29% of the width, and the legend takes the other
                // 71%.
                tableFooter.SetWidth(UnitValue.CreatePercentValue(100));
                tableFooter.SetMarginBottom(8);

                //QR
                iText.Layout.Element.Image imgTemplate = new iText.Layout.Element.Image(iText.IO.Image.ImageDataFactory.Create(QR.GenerateQRCodeImageBinary(qrTextData)));

                // The QR image is placed at the size its image data gives it; unlike the logo, no
                // ScaleToFit is applied.
                cell2_7 = new Cell(1, 2)
                       .Add(imgTemplate)
                       .SetBorderRight(Border.NO_BORDER);
                // The QR cell drops its right border and the legend drops its left one, so the two
                // read as one framed strip.
                tableFooter.AddCell(cell2_7);
    
                // The legend spans 3 rows and 4 columns. No further cells are added, so the table
                // ends with the QR code in the first row only.
                cell4_7 = new Cell(3, 4)
                       .Add(new Paragraph("Representación impresa de comprobantes electronicos"))
                       .SetBorderLeft(Border.NO_BORDER)
                       .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.CENTER)
                       .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                       .SetFontSize(7f);
                tableFooter.AddCell(cell4_7);

                // The footer is the last element; nothing is added after it.
                document.Add(tableFooter);
    

                // Closing the document flushes and closes the PDF and the underlying stream. The
                // bytes must be read after this call, otherwise the output is incomplete.
                document.Close();

                // ToArray still works on a closed MemoryStream, which is why it can be called
                // after Close.
                bytes = ms.ToArray();
            }

            // ms has been disposed by now, but bytes already holds the copy made inside the using
            // block.
            return bytes;
        }
        #endregion
    }
}
