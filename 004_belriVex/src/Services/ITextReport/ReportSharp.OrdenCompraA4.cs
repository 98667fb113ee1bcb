/*
 * Builds an A4 purchase-order PDF in memory from one EntidadViewModel and returns it as bytes. The
 * method lays out five iText tables in order: a header with the logo, issuer data and a framed
 * title holding the document code; a grid of customer and payment fields; the item table filled
 * from listItem; a totals block ending with the amount in words; and a footer row with a QR image.
 * Every figure printed is read from the view model, and none is computed here. The QR payload is
 * assembled first but only rendered at the end, and the byte array is taken from the stream only
 * after the document has been closed.
 */
using System.Linq;
using System.Web;
using iText.Kernel.Geom;
using System.IO;
using iText.Kernel.Pdf;
using iText.Layout;

using iText.Kernel.Utils;
using iText.Layout.Element;
using iText.Layout.Properties;

using iText.IO.Image;
using iText.Kernel.Pdf.Canvas;
using iText.Layout.Borders;
using iText.Kernel.Colors;
using iText.Kernel.Font;

using iText.Kernel.Pdf.Xobject;
using iText.Layout.Font;
using belriVex.Transport.ViewModel;
using iText.Kernel.Pdf.Extgstate;
using belriVex.Transport.Reportes;
using belriVex.Common;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Returns the finished PDF. Every value shown, including subtotal, tax and total, comes
        /// straight from documento and its empresaView, clienteView and listItem members, so these
        /// must be filled in before the call. If any of them is null, reading its members throws.
        /// </summary>
        public byte[] ReportOrdenCompraA4(EntidadViewModel documento)
        {
            // The QR payload is six fields joined by '|' in a fixed order: issuer NumeroDocumento,
            // Codigo, IdDocumento, MontoImpuesto, MontoTotal, FechaEmision. The amounts here use
            // their default string form, not the "0.00" format of the tables, so a total of 100
            // can read "100" in the QR while the totals block prints "100.00". Anything that
            // parses the QR depends on this order and separator.
            string codigoQrCompleto = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;
            // Used only in the footer, to turn the payload built above into image bytes.
            QRCodeTagHelper c = new QRCodeTagHelper();

            // Standard Times faces that PDF readers provide, created per call. Only the header and
            // customer tables set them; the item and totals cells set no font and use the document
            // default.
            PdfFont fontTimesRoomArial = PdfFontFactory.CreateFont("Times-Roman");
            PdfFont fontTimesRoomArialBold = PdfFontFactory.CreateFont("Times-Bold");

            // Assigned only after the document is closed. An exception before that point
            // propagates instead of returning null.
            byte[] bytes = null;

            using (MemoryStream ms = new MemoryStream())
            {
                // The writer streams PDF output into ms, but the bytes are a complete file only
                // after the document is closed.
                PdfWriter pdfWriter = new PdfWriter(ms);

                PdfDocument pdfDoc = new PdfDocument(pdfWriter);
                // Marks the PDF as tagged, so layout elements also produce a logical structure
                // tree alongside the page content.
                pdfDoc.SetTagged();
                // Margins are in points: top 20, right 30, bottom 50, left 30. A4 is about 595 by
                // 842 points, so each table set to 100% width gets roughly 595 - 60 = 535 points
                // across.
                Document doc = new Document(pdfDoc, PageSize.A4);
                doc.SetMargins(20, 30, 50, 30);

                PdfWriter writer = new PdfWriter(ms);
                writer.SetCloseStream(false);

                // These are reusable handles only. Each is reassigned to a fresh Cell before every
                // AddCell, so assigning a new cell never alters one already placed in a table.
                Cell cell, celda, cell2, cell3, cell4, cell5, cell6, cell7, cell8, cell9, cell10;

                // The values are relative weights, not percentages. 3.5, 7.5 and 3.5 sum to 14.5,
                // giving about 24%, 52% and 24% for logo, issuer data and title box.
                Table tblPrincipal = new Table(UnitValue.CreatePercentArray(new float[] { 3.5f, 7.5f, 3.5f }));
                tblPrincipal.SetWidth(UnitValue.CreatePercentValue(100));
                // Propiedades
                tblPrincipal.SetMarginBottom(8);


                // Logo is a member of this partial class that turns LogoImg into image data.
                // ScaleToFit keeps the aspect ratio inside an 80 by 80 point box, so a 200 by 100
                // source is drawn at 80 by 40.
                Image img1 = new Image(Logo(documento.LogoImg));
                img1.ScaleToFit(80, 80);
                // The 20-point side margins reduce the space left for the logo within its column.
                img1.SetMarginLeft(20);
                img1.SetMarginRight(20);


                // Spans five rows of the first column, matching the five rows added below, so the
                // logo sits beside the whole issuer block. All four borders are removed.
                cell = new Cell(5, 0).SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontSize(8);
                cell.Add(img1);
                tblPrincipal.AddCell(cell);

                // Each header row adds a borderless issuer cell in the middle column, then a title
                // cell in the right column. The call order therefore sets the visual row order.
                celda = new Cell().SetFont(fontTimesRoomArialBold).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8).Add(new Paragraph(documento.empresaView.RazonSocial));
                tblPrincipal.AddCell(celda);

                // Borders of the title box: this top cell keeps top, left and right; the three
                // middle cells keep only left and right; the last keeps left, right and bottom.
                // Together the five cells draw one frame around RUC, the title and the code.
                cell = new Cell().SetFont(fontTimesRoomArialBold).Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento)).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(DeviceGray.BLACK).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                tblPrincipal.AddCell(cell);

                // fila 2
                celda = new Cell().SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8).Add(new Paragraph(documento.empresaView.Direccion)).SetFontColor(DeviceGray.BLACK);
                tblPrincipal.AddCell(celda);
                // The title is split over two rows, "ORDEN DE" and "COMPRA", each in its own cell.
                cell = new Cell().SetFont(fontTimesRoomArialBold).Add(new Paragraph("ORDEN DE")).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                tblPrincipal.AddCell(cell);

                // fila 3
                celda = new Cell().SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8).Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono)).SetFontColor(DeviceGray.BLACK);
                tblPrincipal.AddCell(celda);
                cell = new Cell().SetFont(fontTimesRoomArialBold).Add(new Paragraph("COMPRA")).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                tblPrincipal.AddCell(cell);

                // fila 4
                celda = new Cell().SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8).Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite)).SetFontColor(DeviceGray.BLACK);
                tblPrincipal.AddCell(celda);
                // The empty paragraph fills the fourth cell of the right column. This keeps the
                // grid at three columns by five rows and leaves no gap in the frame.
                cell = new Cell().SetFont(fontTimesRoomArialBold).Add(new Paragraph("")).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                tblPrincipal.AddCell(cell);

                celda = new Cell().SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8).Add(new Paragraph("Correo: " + documento.empresaView.Correo)).SetFontColor(DeviceGray.BLACK);
                tblPrincipal.AddCell(celda);
                // The final title cell prints Codigo at size 8 and closes the frame at the bottom.
                cell = new Cell().SetFont(fontTimesRoomArialBold).Add(new Paragraph(documento.Codigo)).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetFontSize(8);
                tblPrincipal.AddCell(cell);

                // Tables appear in the order they are added, each with 8 points below it. iText
                // continues content on a new page when the current one fills.
                doc.Add(tblPrincipal);

                // Weights 1.5, 3.5, 1.5 and 1.8 (sum 8.3) give about 18%, 42%, 18% and 22%. That
                // makes one label and value pair on the left and another on the right, across five
                // rows.
                Table tblDatosCliente = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 3.5f, 1.5f, 1.8f }));
                tblDatosCliente.SetWidth(UnitValue.CreatePercentValue(100));
                // Propiedades
                tblDatosCliente.SetMarginBottom(8);

                // Border scheme for this grid: left labels keep their left border, left values
                // drop left and right, right labels drop their right, and right values keep their
                // right. Only the first row keeps top borders and only the last keeps bottom
                // borders, so the grid shows as two framed boxes side by side.
                cell = new Cell().Add(new Paragraph("SEÑOR(ES):")).SetFont(fontTimesRoomArialBold).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell);
                celda = new Cell().Add(new Paragraph(documento.clienteView.RazonSocial)).SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(celda);
                cell4 = new Cell().Add(new Paragraph("COND. DE PAGO:")).SetFont(fontTimesRoomArialBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell4);
                // FormaPago and Moneda are passed in unchanged, without the empty-string fallback
                // used for the optional fields below.
                cell5 = new Cell().Add(new Paragraph(documento.FormaPago)).SetFont(fontTimesRoomArial).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderLeft(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell5);

                cell = new Cell().Add(new Paragraph("RUC/DNI:")).SetFont(fontTimesRoomArialBold).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell);
                celda = new Cell().Add(new Paragraph(documento.clienteView.NumeroDocumento)).SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(celda);
                cell6 = new Cell().Add(new Paragraph("MONEDA")).SetFont(fontTimesRoomArialBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell6);
                cell7 = new Cell().Add(new Paragraph(documento.Moneda)).SetFont(fontTimesRoomArial).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderLeft(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell7);

                cell = new Cell().Add(new Paragraph("DIRECCIÓN:")).SetFont(fontTimesRoomArialBold).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell);
                celda = new Cell().Add(new Paragraph(documento.clienteView.Direccion)).SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(celda);
                cell8 = new Cell().Add(new Paragraph("ORDEN COMPRA:")).SetFont(fontTimesRoomArialBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell8);
                // OrdenCompra, GuiaRemision and NumeroCotizacion are replaced with "" when null or
                // empty, so a missing value leaves a blank cell. This value is centred, while the
                // other right-hand values are left-aligned.
                cell9 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.OrdenCompra) ? "" : documento.OrdenCompra)).SetFont(fontTimesRoomArial).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(DeviceGray.BLACK).SetBorderLeft(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell9);

                cell = new Cell().Add(new Paragraph("FECHA EMISIÓN:")).SetFont(fontTimesRoomArialBold).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell);
                // FechaEmision is printed exactly as stored, with no date formatting here. The
                // same string also ends the QR payload.
                celda = new Cell().Add(new Paragraph(documento.FechaEmision)).SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(celda);
                cell8 = new Cell().Add(new Paragraph("GUIA REMISIÓN")).SetFont(fontTimesRoomArialBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell8);
                cell10 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.GuiaRemision) ? "" : documento.GuiaRemision)).SetFont(fontTimesRoomArial).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderLeft(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell10);

                cell = new Cell().Add(new Paragraph("FECHA VECIMIENTO:")).SetFont(fontTimesRoomArialBold).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetBorderRight(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell);
                // FechaVencimiento is also printed as stored, at size 8 while the rest of the grid
                // uses 7.
                celda = new Cell().Add(new Paragraph(documento.FechaVencimiento)).SetFont(fontTimesRoomArial).SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(8);
                tblDatosCliente.AddCell(celda);
                cell8 = new Cell().Add(new Paragraph("COTIZACIÓN")).SetFont(fontTimesRoomArialBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderRight(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell8);
                cell10 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.NumeroCotizacion) ? "" : documento.NumeroCotizacion)).SetFont(fontTimesRoomArial).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).SetFontColor(DeviceGray.BLACK).SetBorderLeft(Border.NO_BORDER).SetBorderTop(Border.NO_BORDER).SetFontSize(7);
                tblDatosCliente.AddCell(cell10);

                doc.Add(tblDatosCliente);

                // Weights 1.5, 7.5, 1, 1, 2 and 2 sum to 15, so the description gets half the
                // width and the code column about 10%.
                Table tblDetalle = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 7.5f, 1f, 1f, 2f, 2f }));
                tblDetalle.SetWidth(UnitValue.CreatePercentValue(100));
                // Propiedades
                tblDetalle.SetMarginBottom(8);
                // The header row uses bold Times. The item rows below set no font and render in
                // the document default.
                celda = new Cell().Add(new Paragraph("CÓDIGO")).SetFont(fontTimesRoomArialBold).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tblDetalle.AddCell(celda);
                cell = new Cell().Add(new Paragraph("DESCRIPCION")).SetFont(fontTimesRoomArialBold).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tblDetalle.AddCell(cell);
                cell2 = new Cell().Add(new Paragraph("CANT")).SetFont(fontTimesRoomArialBold).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tblDetalle.AddCell(cell2);
                cell3 = new Cell().Add(new Paragraph("UNID")).SetFont(fontTimesRoomArialBold).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tblDetalle.AddCell(cell3);
                cell4 = new Cell().Add(new Paragraph("PREC UNIT")).SetFont(fontTimesRoomArialBold).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tblDetalle.AddCell(cell4);
                cell5 = new Cell().Add(new Paragraph("TOTAL")).SetFont(fontTimesRoomArialBold).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tblDetalle.AddCell(cell5);

                // Each item adds one row of six cells, in listItem order; an empty list leaves
                // only the header row. Cells fill the grid left to right, so the six AddCell calls
                // per item must stay together and in this order.
                foreach (DocumentoDetalleViewModel item in documento.listItem)
                {
                    // Codigo and Cantidad are printed in their default string form; only the two
                    // money columns use fixed formatting.
                    cell = new Cell().Add(new Paragraph(item.Codigo.ToString())).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tblDetalle.AddCell(cell);

                    celda = new Cell().Add(new Paragraph(item.Descripcion)).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tblDetalle.AddCell(celda);

                    cell2 = new Cell().Add(new Paragraph(item.Cantidad.ToString())).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tblDetalle.AddCell(cell2);

                    // UnidadMedida is centred, between the right-aligned quantity and price
                    // columns.
                    cell3 = new Cell().Add(new Paragraph(item.UnidadMedida)).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER);
                    tblDetalle.AddCell(cell3);

                    // "0.00" always gives two decimals, rounded, with no thousands separator and
                    // the current culture's decimal mark: 12.3456 prints as "12.35" and 1234.5 as
                    // "1234.50".
                    cell4 = new Cell().Add(new Paragraph(item.ValorUnitario.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tblDetalle.AddCell(cell4);

                    // ImporteTotal is printed as supplied for each item. The table never
                    // multiplies Cantidad by ValorUnitario, so the row total can differ from that
                    // product if the data does.
                    cell5 = new Cell().Add(new Paragraph(item.ImporteTotal.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tblDetalle.AddCell(cell5);
                }

                  
                        doc.Add(tblDetalle);

                        
                // Weights 1, 8, 1, 1, 2 and 2 sum to 15. On each row the first four columns
                // (11/15, about 73%) merge into a blank cell, leaving about 13% for the label and
                // 13% for the amount.
                Table TotalesLetras = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 8f, 1f, 1f, 2f, 2f }));
                TotalesLetras.SetWidth(UnitValue.CreatePercentValue(100));
                // Propiedades

                TotalesLetras.SetMarginBottom(8);

                // Each totals row is a blank cell spanning four columns plus a label and an
                // amount, six columns in all. The first blank keeps its top border and the later
                // ones drop top and bottom, so the left area reads as one open panel.
                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderBottom(Border.NO_BORDER);
                TotalesLetras.AddCell(cell);
                cell2 = new Cell().Add(new Paragraph("TOTAL GRAVADA")).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell2);
                // Each amount is prefixed with Simbolo and a space. With Simbolo "$" and SubTotal
                // 50, the cell shows "$ 50.00".
                cell3 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell3);

                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                TotalesLetras.AddCell(cell);
                cell2 = new Cell().Add(new Paragraph("TOTAL INAFECTO")).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell2);
                cell3 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell3);

                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                TotalesLetras.AddCell(cell);
                cell2 = new Cell().Add(new Paragraph("TOTAL GRATUITA")).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell2);
                cell3 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell3);

                  cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                TotalesLetras.AddCell(cell);
                cell2 = new Cell().Add(new Paragraph("TOTAL EXONERADO")).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell2);
                cell3 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell3);

                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                TotalesLetras.AddCell(cell);
                // "18%" in the label is fixed text. The amount is MontoImpuesto as supplied, not
                // derived from SubTotal, so the two can disagree if the data does.
                cell2 = new Cell().Add(new Paragraph("IGV (18%)")).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell2);
                cell3 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell3);

                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                TotalesLetras.AddCell(cell);
                cell2 = new Cell().Add(new Paragraph("TOTAL")).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell2);
                // The same MontoTotal also goes into the QR payload and the amount-in-words row,
                // so all three stay tied to one field.
                cell3 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00"))).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.RIGHT).SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                TotalesLetras.AddCell(cell3);

                // A final row spans all six columns and shows the text Conversion.Enletras returns
                // for MontoTotal. It also closes the bottom of the blank panel above.
                cell = new Cell(1, 6).Add(new Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal))).SetFontSize(7);
                TotalesLetras.AddCell(cell);

                // The totals block is added after the item table, so it follows the last item row
                // even when the items run over more than one page.
                doc.Add(TotalesLetras);

                // Weights are 1 followed by five times 1.5 (sum 8.5). The QR cell spans the first
                // two columns (2.5/8.5, about 29%) and the text cell the remaining four.
                Table tblimage = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f }));
                tblimage.SetWidth(UnitValue.CreatePercentValue(100));
                // Propiedades

                tblimage.SetMarginBottom(8);

                //Imagen
                Image bmp = new Image(ImageDataFactory.Create(c.GenerateQRCodeImageBinary(codigoQrCompleto)));

                // The QR image comes from the payload built at the start, and no ScaleToFit is
                // applied to it. The cell drops its right border so it joins the text cell beside
                // it.
                cell = new Cell(1, 2).Add(bmp).SetBorderRight(Border.NO_BORDER);

                tblimage.AddCell(cell);

                // Spans three rows and four columns, centred beside the QR image. Its left border
                // is removed to match the open side of the QR cell.
                celda = new Cell(3, 4).Add(new Paragraph("Representación impresa de comprobantes electronicos")).SetBorderLeft(Border.NO_BORDER).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontSize(7);
                tblimage.AddCell(celda);
                doc.Add(tblimage);

                // Closing the document finishes the PDF, writes it into ms and closes the writer.
                // The bytes must be read after this, because earlier output would be incomplete;
                // MemoryStream.ToArray still works once the stream is closed.
                doc.Close();
                bytes = ms.ToArray();
            }

            // Holds the complete PDF when no exception occurred, since the only assignment follows
            // the close.
            return bytes;
        }
    }
}
