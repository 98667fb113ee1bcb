/*
 * Builds an A4 sales-note PDF in memory from an EntidadViewModel and returns its bytes. Four
 * tables are added to the document in order: a company header with the logo, a client and terms
 * block, the item lines with their totals, and a QR block. The QR payload is a pipe-joined string
 * of document fields built before any layout starts. The fonts are created once and reused by
 * every cell. The twelve Cell variables are reused throughout, and each one is replaced by a fresh
 * cell before it is added.
 */
using belriVex.Common;
using belriVex.Transport.Reportes;
using belriVex.Transport.ViewModel;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace belriVex.Services.ITextReport
{
    /// <summary>
    /// Class ReportSharp
    /// </summary>
    public partial class ReportSharp
    {
        /// <summary>
        /// Reports the nota venta a4.
        /// </summary>
        /// <param name="documento">The documento.</param>
        /// <returns>System.Byte[].</returns>

        public byte[] ReportNotaVentaA4(EntidadViewModel documento)
        {
            // Builds the QR payload by joining six fields with "|" and no trailing separator. For
            // example, NumeroDocumento "123", Codigo "X-1", IdDocumento 7, tax rendered as 18,
            // total as 118 and FechaEmision "F" give "123|X-1|7|18|118|F". The amounts here use
            // their default ToString form, not the "0.00" format used in the printed totals, so
            // the QR text and the printed figures can differ in decimals.
            string codigo = "";
            codigo += documento.empresaView.NumeroDocumento + "|";
            codigo += documento.Codigo + "|";
            codigo += documento.IdDocumento + "|";
            codigo += documento.MontoImpuesto + "|";
            codigo += documento.MontoTotal + "|";
            codigo += documento.FechaEmision + "";

            // Only used near the end, to turn the codigo string into image bytes for the QR cell.
            QRCodeTagHelper qr = new QRCodeTagHelper();

            // The standard Times fonts are created by name, so no font file is loaded. Cells that
            // never call SetFont, such as the item rows and totals, keep the document default font
            // instead of these.
            PdfFont letraNormal = PdfFontFactory.CreateFont("Times-Roman");
            PdfFont letraBold = PdfFontFactory.CreateFont("Times-Bold");
            byte[] byteInfo = null;
            // The whole PDF is written into this stream. Its bytes are copied out only after
            // doc.Close(), so reading them any earlier would give an incomplete file.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {

                // The PdfDocument owns the writer, and the writer owns ms. Closing the Document
                // later closes this chain and flushes the PDF into ms.
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));
                // Marks the PDF as tagged, so iText also writes a logical structure tree alongside
                // the page content.
                pdf.SetTagged();
                // Every table added below flows onto A4 pages and breaks onto a new page when
                // content passes the bottom margin.
                Document doc = new Document(pdf, PageSize.A4);
                // Margins in points, ordered top, right, bottom and left. The bottom margin of 50
                // is larger than the top margin of 20.
                doc.SetMargins(20, 30, 50, 30);

                new PdfWriter(ms).SetCloseStream(false);

                // These initial instances are placeholders. Each variable is assigned a new
                // configured cell right before its AddCell. A table keeps the object it was given,
                // so reassigning a variable later does not change cells already added.
                Cell cell = new Cell();
                Cell cell1 = new Cell();
                Cell cell2 = new Cell();
                Cell cell3 = new Cell();
                Cell cell4 = new Cell();
                Cell cell5= new Cell();
                Cell cell6 = new Cell();
                Cell cell7 = new Cell();
                Cell cell8 = new Cell();
                Cell cell9 = new Cell();
                Cell cell10 = new Cell();
                Cell cell11 = new Cell();


                // Header table with three columns in relative widths 3.5 : 7.5 : 3.5. Out of 14.5,
                // that is about 24%, 52% and 24% of the page width. Cells fill the table left to
                // right, row by row.
                Table table1 = new Table(UnitValue.CreatePercentArray(new float[] {3.5F,7.5F, 3.5F}));
                table1.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                table1.SetMarginBottom(8);

                // Uses the logo bytes from the document when present. Otherwise it loads the file
                // at folderPathImg, resolved through the current HTTP request's server, so this
                // fallback needs a live HttpContext.
                Image logo1 = documento.LogoImg != null
                    ? new Image(ImageDataFactory.Create(documento.LogoImg))
                    : new Image(ImageDataFactory.Create(HttpContext.Current.Server.MapPath(folderPathImg)));

                // Scales the logo to fit an 80×80 point box and keeps its aspect ratio. A 400×200
                // image becomes 80×40.
                logo1.ScaleToFit(80, 80);
                logo1.SetMarginLeft(20);
                logo1.SetMarginRight(20);


                // Declared with five rows, so the logo fills the first column beside the ten cells
                // that follow. Those cells fill the other two columns as five rows of two: company
                // name and RUC, address and the title text, phone and the second title line,
                // website and an empty cell, email and the document code.
                cell = new Cell(5,0).Add(logo1).
                    SetFont(letraNormal).SetFontColor(DeviceGray.BLACK).
                    SetBorderTop(Border.NO_BORDER).
                    SetBorderLeft(Border.NO_BORDER).
                    SetBorderRight(Border.NO_BORDER).
                    SetBorderBottom(Border.NO_BORDER).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER).
                    SetFontSize(8);
                table1.AddCell(cell);


                // Cells in the middle column have all four borders removed, so the company data
                // prints unframed. Cells in the right column keep their side borders.
                cell1 = new Cell().Add(new Paragraph(documento.empresaView.RazonSocial)).
                     SetFont(letraBold).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(8);
                table1.AddCell(cell1);

                // Top-right cell of the framed box. It drops only its bottom border, so the
                // frame's top edge stays. The right-column cells below it also drop their top and
                // bottom borders, which makes the five cells read as one bordered box.
                cell2 = new Cell().Add(new Paragraph("RUC: "+ documento.empresaView.NumeroDocumento)).
                    SetFont(letraBold).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(9);
                table1.AddCell(cell2);

                cell3 = new Cell().Add(new Paragraph(documento.empresaView.Direccion)).
                     SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(8);
                table1.AddCell(cell3);

                cell4 = new Cell().Add(new Paragraph("NOTA DE VENTA")).
                  SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(9);
                table1.AddCell(cell4);

                cell5 = new Cell().Add(new Paragraph("Teléfono: "+ documento.empresaView.Telefono)).
                    SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(8);
                table1.AddCell(cell5);

                cell6 = new Cell().Add(new Paragraph("ELECTRONICA")).
                  SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(9);
                table1.AddCell(cell6);

                cell7 = new Cell().Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite)).
                    SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(8);
                table1.AddCell(cell7);

                // Empty filler for the fourth row of the right column. It keeps the framed box's
                // left and right borders continuous between the title text and the code.
                cell8 = new Cell().Add(new Paragraph("")).
                  SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(9);
                table1.AddCell(cell8);

                cell9 = new Cell().Add(new Paragraph("Correo: "+documento.empresaView.Correo)).
                    SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(8);
                table1.AddCell(cell9);

                // Last cell of the right column. It keeps its bottom border, which closes the
                // framed box. It shows the raw documento.Codigo.
                cell10 = new Cell().Add(new Paragraph(documento.Codigo)).
                 SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(8);
                table1.AddCell(cell10);


                // Adding the table lays it out at the current position. The next table starts
                // below it after the 8-point bottom margin.
                doc.Add(table1);



                // Client block with four columns in relative widths 1.5 : 3.5 : 1.5 : 1.8, about
                // 18%, 42%, 18% and 22% of 8.3. It is filled as five rows, each holding two
                // label–value pairs.
                Table tableDatosCliente = new Table(UnitValue.CreatePercentArray(new float[] { 1.5F, 3.5F, 1.5F, 1.8F }));
                tableDatosCliente.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                tableDatosCliente.SetMarginBottom(8);

                // Label cells remove their right border and value cells remove their left border,
                // so each pair reads as one unit. Only the first row keeps top borders and only
                // the last row keeps bottom borders, so each half of the block forms one outer
                // frame.
                cell11 = new Cell().Add(new Paragraph("SEÑOR(ES):")).
                   SetFont(letraBold).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell11);


                // A null or empty RazonSocial prints as an empty string. The same guard is applied
                // to the client's NumeroDocumento and Direccion.
                cell = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.RazonSocial) ? "" : documento.clienteView.RazonSocial)).
                   SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell);


                cell1 = new Cell().Add(new Paragraph("COND. DE PAGO:")).
              SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
              SetBorderRight(Border.NO_BORDER).
              SetBorderBottom(Border.NO_BORDER).
              SetFontSize(7);
                tableDatosCliente.AddCell(cell1);

                // FormaPago, Moneda, FechaEmision and FechaVencimiento are passed as they are,
                // without the null-to-empty guard used for the client fields.
                cell2 = new Cell().Add(new Paragraph(documento.FormaPago)).
                SetFont(letraNormal).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell2);




                cell3 = new Cell().Add(new Paragraph("RUC/DNI:")).
                   SetFont(letraBold).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                   SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell3);


                // Second row, which has no top or bottom borders, so it joins the rows above and
                // below inside the frame.
                cell4 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.NumeroDocumento) ? "" : documento.clienteView.NumeroDocumento)).
                   SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                    SetBorderBottom(Border.NO_BORDER).
                    SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell4);


              

                cell5 = new Cell().Add(new Paragraph("MONEDA")).
                  SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
                  SetBorderRight(Border.NO_BORDER).
                  SetBorderBottom(Border.NO_BORDER).
                    SetBorderTop(Border.NO_BORDER).
                  SetFontSize(7);
                tableDatosCliente.AddCell(cell5);

                cell6 = new Cell().Add(new Paragraph(documento.Moneda)).
                SetFont(letraNormal).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderLeft(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell6);




                cell7 = new Cell().Add(new Paragraph("DIRECCIÓN:")).
                   SetFont(letraBold).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                   SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell7);

                cell8 = new Cell().Add(new Paragraph(string.IsNullOrEmpty(documento.clienteView.Direccion) ? "" : documento.clienteView.Direccion)).
                 SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                  SetBorderLeft(Border.NO_BORDER).
                  SetBorderRight(Border.NO_BORDER).
                  SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell8);


                cell9 = new Cell().Add(new Paragraph("ORDEN COMPRA:")).
                   SetFont(letraBold).
                   SetFontColor(DeviceGray.BLACK).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                   SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell9);


                // OrdenCompra, GuiaRemision and NumeroCotizacion are checked only for null, so an
                // empty string passes through unchanged. This value is centred, unlike the other
                // values in the block, which are left-aligned.
                cell10 = new Cell().Add(new Paragraph(documento.OrdenCompra == null ? "" : documento.OrdenCompra)).
                   SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                   SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER).
                  SetBorderLeft(Border.NO_BORDER).
                  SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell10);

                cell = new Cell().Add(new Paragraph("FECHA EMISIÓN:")).
                   SetFont(letraBold).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell);


                // FechaEmision is printed as given, so its format depends on the caller.
                cell = new Cell().Add(new Paragraph(documento.FechaEmision)).
                    SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).SetHorizontalAlignment(HorizontalAlignment.LEFT).
                    SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderBottom(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell);


                cell2 = new Cell().Add(new Paragraph("GUIA REMISIÓN")).
              SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
              SetBorderRight(Border.NO_BORDER).
              SetBorderBottom(Border.NO_BORDER).
              SetBorderTop(Border.NO_BORDER).
              SetFontSize(7);
                tableDatosCliente.AddCell(cell2);

                cell1 = new Cell().Add(new Paragraph(documento.GuiaRemision== null? "" : documento.GuiaRemision)).
               SetFont(letraNormal).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
               SetBorderLeft(Border.NO_BORDER).
               SetBorderBottom(Border.NO_BORDER).
               SetBorderTop(Border.NO_BORDER).
               SetFontSize(7);
                tableDatosCliente.AddCell(cell1);



                // First cell of the last row. It keeps its bottom border to close the left frame.
                // The COTIZACIÓN label and value on the right also keep theirs.
                cell3 = new Cell().Add(new Paragraph("FECHA VECIMIENTO:")).
                   SetFont(letraBold).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                   SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell3);


                // Printed at size 8, while the rest of the values in this block use size 7.
                cell4 = new Cell().Add(new Paragraph(documento.FechaVencimiento)).
                    SetFont(letraNormal).
                   SetFontColor(DeviceGray.BLACK).SetTextAlignment(TextAlignment.LEFT).
                    SetBorderLeft(Border.NO_BORDER).
                   SetBorderRight(Border.NO_BORDER).
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(8);
                tableDatosCliente.AddCell(cell4);




                cell5 = new Cell().Add(new Paragraph("COTIZACIÓN")).
                   SetFont(letraBold).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderRight(Border.NO_BORDER).
                    SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell5);

                cell6 = new Cell().Add(new Paragraph(documento.NumeroCotizacion == null ? "" : documento.NumeroCotizacion)).
                SetFont(letraNormal).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT).
                   SetFontColor(DeviceGray.BLACK).
                   SetBorderLeft(Border.NO_BORDER).
                  
                   SetBorderTop(Border.NO_BORDER).
                   SetFontSize(7);
                tableDatosCliente.AddCell(cell6);




                // The client block is added only after all twenty cells are in place.
                doc.Add(tableDatosCliente);




                // Item table with six columns in relative widths 1.5 : 7.5 : 1 : 1 : 2 : 2. Out of
                // 15, that gives 10%, 50%, about 6.7% twice and about 13.3% twice, so the
                // description column gets half the width.
                Table tableItem = new Table(UnitValue.CreatePercentArray(new float[] { 1.5F, 7.5F, 1, 1, 2, 2 }));
                tableItem.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                tableItem.SetMarginBottom(8);

                cell = new Cell().Add(new Paragraph("CÓDIGO")).SetFont(letraBold).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableItem.AddCell(cell);

                cell1 = new Cell().Add(new Paragraph("DESCRIPCION")).SetFont(letraBold).SetFontSize(7).
                     SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableItem.AddCell(cell1);

                cell2 = new Cell().Add(new Paragraph("CANT")).SetFont(letraBold).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableItem.AddCell(cell2);

                cell3 = new Cell().Add(new Paragraph("UNID")).SetFont(letraBold).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableItem.AddCell(cell3);

                cell4 = new Cell().Add(new Paragraph("PREC UNIT")).SetFont(letraBold).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableItem.AddCell(cell4);

                cell5 = new Cell().Add(new Paragraph("TOTAL")).SetFont(letraBold).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableItem.AddCell(cell5);

                // Each item adds exactly six cells, one full row. With an empty list, the totals
                // rows follow the header row directly. listItem itself must not be null, or the
                // foreach throws.
                foreach (var data in documento.listItem)
                {
                    // Codigo is passed through ToString, so a null code would throw before the
                    // cell is built.
                    cell = new Cell().Add(new Paragraph(data.Codigo.ToString())).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tableItem.AddCell(cell);


                    cell1 = new Cell().Add(new Paragraph(data.Descripcion)).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.LEFT).
                    SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tableItem.AddCell(cell1);


                    // The quantity uses default ToString and is right-aligned. Only the money
                    // columns below use a fixed format.
                    cell2 = new Cell().Add(new Paragraph(data.Cantidad.ToString())).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableItem.AddCell(cell2);


                    cell3 = new Cell().Add(new Paragraph(data.UnidadMedida)).SetFontSize(7).SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER);
                    tableItem.AddCell(cell3);


                    // "0.00" always gives two decimals and rounds the rest. For example, 12.5
                    // prints "12.50" and 3.456 prints "3.46".
                    cell4 = new Cell().Add(new Paragraph(data.ValorUnitario.ToString("0.00"))).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableItem.AddCell(cell4);

                    cell5 = new Cell().Add(new Paragraph(data.ImporteTotal.ToString("0.00"))).SetFontSize(7).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableItem.AddCell(cell5);
                }

               
              

                // Each totals row is a blank cell spanning four columns, then a label in column
                // five and an amount in column six, which fills the six columns. This first blank
                // keeps its top border, which closes the item rows above it.
                cell = new Cell(1,4).Add(new Paragraph("")).SetBorderBottom(Border.NO_BORDER);
                tableItem.AddCell(cell);


                cell4 = new Cell().Add(new Paragraph("TOTAL GRAVADA")).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell4);


                cell5 = new Cell().Add(new Paragraph(documento.Simbolo + " "+documento.SubTotal.ToString("0.00"))).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell5);



                // The later blank spacers remove both their top and bottom borders, so the
                // four-column area left of the totals appears as one open block.
                cell = new Cell(1,4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tableItem.AddCell(cell);


                cell4 = new Cell().Add(new Paragraph("TOTAL INAFECTO")).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell4);


                cell5 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00"))).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell5);



                cell = new Cell(1,4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tableItem.AddCell(cell);


                cell4 = new Cell().Add(new Paragraph("TOTAL GRATUITA")).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell4);


                cell5 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00"))).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell5);



                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tableItem.AddCell(cell);


                cell4 = new Cell().Add(new Paragraph("TOTAL EXONERADO")).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell4);


                cell5 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00"))).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell5);


                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tableItem.AddCell(cell);


                // The 18% in this label is fixed text. The amount beside it is MontoImpuesto as
                // supplied and is not calculated here from SubTotal.
                cell4 = new Cell().Add(new Paragraph("IGV (18%)")).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell4);


                cell5 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00"))).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell5);


                cell = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tableItem.AddCell(cell);


                cell4 = new Cell().Add(new Paragraph("TOTAL")).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell4);


                cell5 = new Cell().Add(new Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00"))).SetFontSize(7).
                SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.RIGHT).
                    SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tableItem.AddCell(cell5);






                // Spans all six columns to form a final full-width row. It shows the label
                // followed by whatever Conversion.Enletras returns for MontoTotal.
                cell = new Cell(1, 6).Add(new Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal))).SetFontSize(7);
                tableItem.AddCell(cell);


                // The item table is added last among the data tables, so a long item list can push
                // it across several pages.
                doc.Add(tableItem);

                // QR block with six columns in relative widths 1 and 1.5 five times, about 11.8%
                // and five times about 17.6% of 8.5.
                Table tableImg = new Table(UnitValue.CreatePercentArray(new float[] {1,1.5F, 1.5F, 1.5F, 1.5F, 1.5F }));
                tableImg.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                tableImg.SetMarginBottom(8);

               
                // Encodes the pipe-joined codigo built at the start as image bytes that
                // ImageDataFactory turns into a PDF image.
                Image imgQr = new Image(ImageDataFactory.Create(qr.GenerateQRCodeImageBinary(codigo)));

                // The QR cell spans the first two columns and drops its right border, so it joins
                // the text cell beside it.
                cell = new Cell(1,2).Add(imgQr).SetBorderRight(Border.NO_BORDER);
                tableImg.AddCell(cell);

                // Declared with three rows and four columns, it fills the rest of the row next to
                // the QR. It drops its left border to match the QR cell.
                cell2 = new Cell(3,4).Add(new Paragraph("Representación impresa de comprobantes electronicos")).
                    SetBorderLeft(Border.NO_BORDER).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).
                    SetTextAlignment(TextAlignment.CENTER).
                    SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(7);
                tableImg.AddCell(cell2);




                doc.Add(tableImg);

                // Closing the document flushes every page and closes the PdfDocument, its writer
                // and ms. It must run before ms.ToArray(), or the returned bytes would be missing
                // the end of the PDF.
                doc.Close();
                // MemoryStream.ToArray still returns the buffer after the stream is closed, so it
                // can be read after doc.Close().
                byteInfo = ms.ToArray();

            }


            // Holds the complete PDF file as bytes. If anything inside the using block throws, the
            // exception propagates and nothing is returned.
            return byteInfo;
        }



    }
}
