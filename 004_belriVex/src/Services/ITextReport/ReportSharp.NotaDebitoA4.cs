/*
 * Renders an electronic debit note as a one-document A4 PDF with iText and returns the file bytes.
 * A single method builds five tables and adds them to one Document in page order: the issuer
 * header with logo and document box, the customer and reference data, the line items, the totals
 * with the amount in words, and a footer with a QR code. All text comes from the view model passed
 * in, including its empresaView, clienteView and listItem. The QR payload is a pipe-joined string
 * of issuer and amount fields, built before any layout. The bytes are read only after the Document
 * is closed, because closing is what finishes writing the PDF into the memory stream.
 */
using belriVex.Common;
using belriVex.Transport.Reportes;
using iText.IO.Font;
using iText.IO.Font.Constants;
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
        /// Builds the PDF and returns its bytes. documento, empresaView, clienteView and listItem
        /// are dereferenced directly, so each must be non-null. Nothing is kept between calls: the
        /// fonts, the QR helper and the stream are created fresh on every call.
        /// </summary>
        public byte[] ReportNotaDebitoA4(belriVex.Transport.ViewModel.EntidadViewModel documento)
        {
            // Payload for the footer QR code. The numbers are joined with their default ToString
            // rather than the "0.00" format used on the page, so their decimals in the QR text can
            // differ from the printed totals. In C# a null string field concatenates as empty,
            // leaving two adjacent separators.
            string cadena = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;

            // Used only in the footer, to turn cadena into image bytes.
            QRCodeTagHelper qr = new QRCodeTagHelper();
            // Times Roman and Times Bold are applied only to the header and client tables. Cells
            // in the item, totals and footer tables set no font, so they use the document's
            // default font instead.
            PdfFont fuenteNormal = PdfFontFactory.CreateFont(StandardFonts.TIMES_ROMAN);
            PdfFont fuenteNegrita = PdfFontFactory.CreateFont(StandardFonts.TIMES_BOLD);
            byte[] pag = null;
            // The whole PDF is written into this stream. The using block disposes it only after
            // its contents have been copied into pag.
            using (var memStream = new System.IO.MemoryStream())

            {

                // Every element is laid out through this PdfDocument, whose writer sends the
                // output to memStream.
                PdfDocument pdf = new PdfDocument(new PdfWriter(memStream));
                // Marks the PDF as tagged, so iText adds a logical structure tree to the file. It
                // is set before any element is added, so every table and image is included in the
                // structure.
                pdf.SetTagged();
                // A4 is 595 × 842 points. Document places elements one after another in the order
                // of the Add calls, starting a new page when needed.
                Document document = new Document(pdf, PageSize.A4);
                // The order of the values is top 20, right 30, bottom 50, left 30 points. This
                // leaves 595 − 60 = 535 points of width, and every table below is set to 100% of
                // that width.
                document.SetMargins(20, 30, 50, 30);
                PdfWriter writer = new PdfWriter(memStream);
                writer.SetCloseStream(false);
                Cell cabRuc = new Cell();
                Cell cabRazonSocial = new Cell();
                Cell cabDireccion = new Cell();
                Cell cabSucursal = new Cell();
                Cell cabTelefono = new Cell();
                Cell cabImagen = new Cell();
                Cell cabTelefonoContac = new Cell();
                Cell cabCorreo = new Cell();
                Cell cabPaginaWeb = new Cell();
                Cell cabAgencia = new Cell();
                Cell cabTipoDoc = new Cell();
                Cell cabDocumento = new Cell();


                // Relative widths 3.5, 7.5 and 3.5 out of 14.5 give about 24%, 52% and 24% of the
                // width. For example, the middle column is 7.5 / 14.5 × 535 ≈ 277 points. Cells
                // fill row by row from left to right. The logo takes column one for five rows, so
                // each later pair of cells fills columns two and three of the next row.
                Table cabecera = new Table(UnitValue.CreatePercentArray(new float[] { 3.5f, 7.5f, 3.5f }));
                cabecera.SetWidth(UnitValue.CreatePercentValue(100));
                cabecera.SetMarginBottom(8f);



                // The company's logo, or the placeholder logo when it has none (Logo).
                Image logo = new Image(Logo(documento.LogoImg));
                // ScaleToFit keeps the aspect ratio inside an 80 × 80 point box. For example, a
                // 200 × 100 image becomes 80 × 40. The left and right margins of 20 points keep
                // the logo clear of the neighbouring text.
                logo.ScaleToFit(80, 80);
                logo.SetMarginLeft(20);
                logo.SetMarginRight(20);

                // Rowspan 5 keeps the logo beside all five header rows. Exactly five pairs of
                // cells follow, so adding or removing a pair changes which rows the logo covers.
                // Alignment and font settings on this cell apply to the image it holds.
                cabRuc = new Cell(5, 0).Add(logo).SetFont(fuenteNormal)
                         .SetFontColor(DeviceGray.BLACK)
                         .SetBorderTop(Border.NO_BORDER)
                         .SetBorderLeft(Border.NO_BORDER)
                         .SetBorderRight(Border.NO_BORDER)
                         .SetBorderBottom(Border.NO_BORDER)
                         .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                         .SetTextAlignment(TextAlignment.CENTER)
                         .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                         .SetFontSize(8);
                cabecera.AddCell(cabRuc);


                // Row one, middle column: the issuer's company name in bold. The cell has no
                // borders, like every cell in the middle column.
                cabRazonSocial = new Cell().Add(new iText.Layout.Element.Paragraph(documento.empresaView.RazonSocial)).SetFont(fuenteNegrita)
                 .SetFontColor(DeviceGray.BLACK)
                 .SetBorderTop(Border.NO_BORDER)
                 .SetBorderLeft(Border.NO_BORDER)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderBottom(Border.NO_BORDER)
                 .SetFontSize(8);
                cabecera.AddCell(cabRazonSocial);



                // This is the first cell of the right-hand document box. It removes only its
                // bottom border. The three cells after it remove top and bottom, and the last one
                // keeps its bottom, so the five cells draw one framed box reading RUC, title,
                // subtitle, a blank line and the document code.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("RUC: " + documento.empresaView.NumeroDocumento)).SetFont(fuenteNegrita)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(9);
                cabecera.AddCell(cabDocumento);



                // Row two, middle column. Each company line is a borderless cell paired with the
                // document-box cell added right after it in the same row.
                cabDireccion = new Cell().Add(new iText.Layout.Element.Paragraph(documento.empresaView.Direccion)).SetFont(fuenteNormal)
                   .SetFontColor(DeviceGray.BLACK)
                 .SetFontColor(DeviceGray.BLACK)
                 .SetBorderTop(Border.NO_BORDER)
                 .SetBorderLeft(Border.NO_BORDER)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderBottom(Border.NO_BORDER)
                 .SetFontSize(8);

                cabecera.AddCell(cabDireccion);


                // Row two, right column: the document title, boxed by its left and right borders
                // only.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("NOTA DE DEBITO")).SetFont(fuenteNegrita)
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.CENTER)
              .SetHorizontalAlignment(HorizontalAlignment.CENTER)
              .SetFontColor(DeviceGray.BLACK)
              .SetBorderTop(Border.NO_BORDER)
              .SetBorderBottom(Border.NO_BORDER)
              .SetFontSize(9);

                cabecera.AddCell(cabDocumento);



                cabTelefono = new Cell().Add(new iText.Layout.Element.Paragraph("Teléfono: " + documento.empresaView.Telefono)).SetFont(fuenteNormal)
                .SetFontColor(DeviceGray.BLACK)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);
                cabecera.AddCell(cabTelefono);



                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("ELECTRONICA")).SetFont(fuenteNegrita)
            .SetVerticalAlignment(VerticalAlignment.MIDDLE)
            .SetTextAlignment(TextAlignment.CENTER)
            .SetHorizontalAlignment(HorizontalAlignment.CENTER)
            .SetFontColor(DeviceGray.BLACK)
            .SetBorderTop(Border.NO_BORDER)
            .SetBorderBottom(Border.NO_BORDER)
            .SetFontSize(9);
                cabecera.AddCell(cabDocumento);



                cabPaginaWeb = new Cell().Add(new iText.Layout.Element.Paragraph("Pagina Web: " + documento.empresaView.WebSite)).SetFont(fuenteNormal)
                 .SetFontColor(DeviceGray.BLACK)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);
                cabecera.AddCell(cabPaginaWeb);


                // This empty paragraph keeps a fifth row in the box, so that the code lands on the
                // same row as the fifth company line. That keeps both columns filling exactly the
                // logo's rowspan of 5.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("")).SetFont(fuenteNegrita)
              .SetVerticalAlignment(VerticalAlignment.MIDDLE)
              .SetTextAlignment(TextAlignment.CENTER)
              .SetHorizontalAlignment(HorizontalAlignment.CENTER)
              .SetFontColor(DeviceGray.BLACK)
              .SetBorderTop(Border.NO_BORDER)
              .SetBorderBottom(Border.NO_BORDER)
              .SetFontSize(9);
                cabecera.AddCell(cabDocumento);



                cabCorreo = new Cell().Add(new iText.Layout.Element.Paragraph("Correo: " + documento.empresaView.Correo)).SetFont(fuenteNormal)
              .SetFontColor(DeviceGray.BLACK)
                 .SetBorderTop(Border.NO_BORDER)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(8);
                cabecera.AddCell(cabCorreo);



                // The box closes here. This cell keeps its bottom border and removes only its top.
                // documento.Codigo also goes into the QR payload.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Codigo)).SetFont(fuenteNegrita)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(8);
                cabecera.AddCell(cabDocumento);

                // The header goes first because Document lays out elements in the order they are
                // added. The later document.Add calls fix the order of everything below it on the
                // page.
                document.Add(cabecera);







                // The four columns are two label/value pairs per row. Their widths, 1.5, 3.5, 1.5
                // and 1.8 out of 8.3, give about 18%, 42%, 18% and 22%. Ten pairs make five rows.
                // Labels remove their right border and values their left border. The first row
                // keeps top borders and the last row keeps bottom borders, so each pair of columns
                // is drawn as one framed block.
                Table cliente = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 3.5f, 1.5f, 1.8f }));
                cliente.SetWidth(UnitValue.CreatePercentValue(100));
                cliente.SetMarginBottom(8f);


                // Row one, left label. It keeps its top and left borders and opens the left-hand
                // block.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("SEÑOR(ES):")).SetFont(fuenteNegrita)
                  .SetFontColor(DeviceGray.BLACK)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetBorderRight(Border.NO_BORDER)
                  .SetBorderBottom(Border.NO_BORDER)
                  .SetFontSize(7);
                cliente.AddCell(cabDocumento);

                // The customer's name sits beside its label. With no left or right border, it
                // keeps only the top line of the block.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.clienteView.RazonSocial)).SetFont(fuenteNormal)
                  .SetFontColor(DeviceGray.BLACK)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetBorderLeft(Border.NO_BORDER)
                  .SetBorderRight(Border.NO_BORDER)
                  .SetBorderBottom(Border.NO_BORDER)
                  .SetFontSize(7);
                cliente.AddCell(cabDocumento);



                // In column three, this label keeps its left border. That border draws the line
                // between the customer block and the payment and reference block.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("COND. DE PAGO:")).SetFont(fuenteNegrita)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);



                // FormaPago keeps its right border, which is the outer edge of the right-hand
                // block.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.FormaPago)).SetFont(fuenteNormal)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);

                // Middle rows remove both top and bottom borders, so only the outer vertical lines
                // and the dividing line between the blocks are drawn.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("RUC/DNI:")).SetFont(fuenteNegrita)
                 .SetFontColor(DeviceGray.BLACK)
                 .SetTextAlignment(TextAlignment.LEFT)
                  .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderBottom(Border.NO_BORDER).
                 SetBorderTop(Border.NO_BORDER).
                 SetFontSize(7);
                cliente.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.clienteView.NumeroDocumento)).SetFont(fuenteNormal)
                  .SetFontColor(DeviceGray.BLACK)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetBorderLeft(Border.NO_BORDER)
                  .SetBorderRight(Border.NO_BORDER)
                  .SetBorderBottom(Border.NO_BORDER)
                  .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(7);
                cliente.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("MONEDA")).SetFont(fuenteNegrita)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);


                // Moneda is printed as supplied. The currency symbol for the totals comes from a
                // separate field, Simbolo.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Moneda)).SetFont(fuenteNormal)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);




                // This label sets SetBorderRight twice. The result is the same as setting it once:
                // no right border.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("DIRECCIÓN:")).SetFont(fuenteNegrita)
                 .SetFontColor(DeviceGray.BLACK)
                 .SetTextAlignment(TextAlignment.LEFT)
                  .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderBottom(Border.NO_BORDER)
                 .SetBorderRight(Border.NO_BORDER)
                 .SetBorderTop(Border.NO_BORDER).
                 SetFontSize(7);
                cliente.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.clienteView.Direccion)).SetFont(fuenteNormal)
                  .SetFontColor(DeviceGray.BLACK)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetBorderLeft(Border.NO_BORDER)
                  .SetBorderRight(Border.NO_BORDER)
                  .SetBorderBottom(Border.NO_BORDER)
                  .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(7);
                cliente.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("ORDEN COMPRA:")).SetFont(fuenteNegrita)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)               
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);


                // Unlike the other values in this table, OrdenCompra is centred.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.OrdenCompra)).SetFont(fuenteNormal)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);




                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("FECHA EMISIÓN:")).SetFont(fuenteNegrita)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                  .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.FechaEmision)).SetFont(fuenteNormal)
                  .SetFontColor(DeviceGray.BLACK)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                  .SetBorderLeft(Border.NO_BORDER)
                  .SetBorderRight(Border.NO_BORDER)
                  .SetBorderBottom(Border.NO_BORDER)
                  .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(7);
                cliente.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("GUIA REMISIÓN")).SetFont(fuenteNegrita)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);


                // GuiaRemision is the only value in this table that is mapped from null to an
                // empty string before it reaches the Paragraph. The other fields are passed as
                // they are.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph((documento.GuiaRemision == null ? "" : documento.GuiaRemision))).SetFont(fuenteNormal)
                  .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);



                // Last row: labels and values remove only their top border. The bottom borders
                // they keep close both blocks.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("FECHA VECIMIENTO:")).SetFont(fuenteNegrita)
                .SetFontColor(DeviceGray.BLACK)
                .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                  .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetBorderRight(Border.NO_BORDER)               
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);


                // FechaVencimiento is a string on the view model. It is printed as given, with no
                // parsing or formatting here.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.FechaVencimiento)).SetFont(fuenteNormal)
                  .SetFontColor(DeviceGray.BLACK)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetBorderLeft(Border.NO_BORDER)
                  .SetBorderRight(Border.NO_BORDER)            
                  .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(8);
                cliente.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("COTIZACIÓN")).SetFont(fuenteNegrita)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderRight(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.NumeroCotizacion)).SetFont(fuenteNormal)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                .SetFontColor(DeviceGray.BLACK)
                .SetBorderLeft(Border.NO_BORDER)
                .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                cliente.AddCell(cabDocumento);
                // The client table ends after five full rows. An odd number of cells would leave
                // the last row half filled.
                document.Add(cliente);




                // The six columns, 1.5, 7.5, 1, 1, 2 and 2, add up to 15, so the description takes
                // half the width. The first four columns total 11/15, which equals the four
                // columns spanned in the totals table. As a result, PREC UNIT and TOTAL line up
                // exactly with the totals labels and amounts, each 2/15 ≈ 13.3%.
                Table productos = new Table(UnitValue.CreatePercentArray(new float[] { 1.5f, 7.5f, 1f, 1f, 2f, 2f }));
                productos.SetWidth(UnitValue.CreatePercentValue(100));
                productos.SetMarginBottom(8f);



                // The header row has six bold cells, one per column. The count must match the
                // column count so that each item starts on a fresh row.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("CÓDIGO")).SetFont(fuenteNegrita).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER);

                productos.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("DESCRIPCION")).SetFont(fuenteNegrita).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER);

                productos.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("CANT")).SetFont(fuenteNegrita).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER);

                productos.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("UNID")).SetFont(fuenteNegrita).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER);

                productos.AddCell(cabDocumento);




                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("PREC UNIT")).SetFont(fuenteNegrita).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.CENTER)
                .SetHorizontalAlignment(HorizontalAlignment.CENTER);

                productos.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL")).SetFont(fuenteNegrita).SetFontSize(7)
               .SetVerticalAlignment(VerticalAlignment.MIDDLE)
               .SetTextAlignment(TextAlignment.CENTER)
               .SetHorizontalAlignment(HorizontalAlignment.CENTER);

                productos.AddCell(cabDocumento);

                // Each item in listItem becomes one row of six cells, in list order. An empty list
                // leaves only the header row. A null list throws as soon as foreach starts. iText
                // breaks the table across pages when the rows pass the bottom margin of 50 points.
                foreach (DocumentoDetalleViewModel detalle in documento.listItem)
                {

                    // Codigo is converted with ToString, so it prints whatever its type's default
                    // text is. Text columns are aligned left.
                    Cell cabCodigo = new Cell().Add(new iText.Layout.Element.Paragraph(detalle.Codigo.ToString())).SetFontSize(7)
                  .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                  .SetTextAlignment(TextAlignment.LEFT)
                  .SetHorizontalAlignment(HorizontalAlignment.LEFT);

                    productos.AddCell(cabCodigo);


                    Cell cabDesc = new Cell().Add(new iText.Layout.Element.Paragraph(detalle.Descripcion)).SetFontSize(7)
                     .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetHorizontalAlignment(HorizontalAlignment.LEFT);

                    productos.AddCell(cabDesc);

                    // Quantity uses its default ToString with no fixed decimals and is aligned
                    // right, like the amounts. The unit of measure is centred.
                    Cell cabCantidad = new Cell().Add(new iText.Layout.Element.Paragraph(detalle.Cantidad.ToString())).SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                    productos.AddCell(cabCantidad);

                    Cell cabUnidad = new Cell().Add(new iText.Layout.Element.Paragraph(detalle.UnidadMedida)).SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);

                    productos.AddCell(cabUnidad);


                    // The "0.00" format rounds to two decimals and adds no thousands separator.
                    // The decimal mark follows the current culture. For example, 12.5 prints as
                    // "12.50" and 1234.567 as "1234.57".
                    Cell cabPrecUnit = new Cell().Add(new iText.Layout.Element.Paragraph(detalle.ValorUnitario.ToString("0.00"))).SetFontSize(7)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.RIGHT)
                 .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                    productos.AddCell(cabPrecUnit);

                    // ImporteTotal is printed as supplied. This method does not compute it from
                    // quantity times price and does not check that the lines add up to the totals.
                    Cell cabTotal = new Cell().Add(new iText.Layout.Element.Paragraph(detalle.ImporteTotal.ToString("0.00"))).SetFontSize(7)
                  .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                  .SetTextAlignment(TextAlignment.RIGHT)
                  .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                    productos.AddCell(cabTotal);

                }



                // Adding the item table after the client table places it below; if it spans pages,
                // its header row is not set to repeat.
                document.Add(productos);




                // The widths 1, 8, 1 and 1 add up to 11 of 15, matching the first four item
                // columns. Each row is a four-column blank cell followed by a label and an amount
                // in columns five and six. There are six amount rows, then one full-width row with
                // the amount in words.
                Table totales = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 8f, 1f, 1f, 2f, 2f }));
                totales.SetWidth(UnitValue.CreatePercentValue(100));
                totales.SetMarginBottom(8f);
                // The first spacer keeps its top border and removes its bottom one. Every later
                // spacer removes both, so the left part reads as one open box down to the words
                // row.
                cabDocumento = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph("")).
                 SetBorderBottom(Border.NO_BORDER);

                totales.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL GRAVADA")).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.RIGHT)
                .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                // The amount is the currency symbol, a space and a two-decimal number. For
                // example, Simbolo "$" and SubTotal 1234.5 give "$ 1234.50".
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.SubTotal.ToString("0.00"))).SetFontSize(7)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.RIGHT)
                 .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                // Each spacer is added before its label and amount so that the pair lands in
                // columns five and six of a new row.
                cabDocumento = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                 .SetBorderTop(Border.NO_BORDER)
                 .SetBorderBottom(Border.NO_BORDER);

                totales.AddCell(cabDocumento);


                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL INAFECTO")).SetFontSize(7)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.RIGHT)
                 .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.Inafectas.ToString("0.00"))).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.RIGHT)
                .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);
                cabDocumento = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL GRATUITA")).SetFontSize(7)
               .SetVerticalAlignment(VerticalAlignment.MIDDLE)
               .SetTextAlignment(TextAlignment.RIGHT)
               .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.TotalGratuitas.ToString("0.00"))).SetFontSize(7)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.RIGHT)
                 .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
               .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL EXONERADO")).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.RIGHT)
                .SetHorizontalAlignment(HorizontalAlignment.RIGHT);




                totales.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.Exoneradas.ToString("0.00"))).SetFontSize(7)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.RIGHT)
                 .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
                .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);


                totales.AddCell(cabDocumento);

                // The rate in this label is fixed text. The amount beside it is MontoImpuesto as
                // supplied; it is not worked out from the rate here.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("IGV (18%)")).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.RIGHT)
                .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.MontoImpuesto.ToString("0.00"))).SetFontSize(7)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.RIGHT)
                 .SetHorizontalAlignment(HorizontalAlignment.RIGHT);

                totales.AddCell(cabDocumento);

                cabDocumento = new Cell(1, 4).Add(new iText.Layout.Element.Paragraph(""))
               .SetBorderTop(Border.NO_BORDER)
                .SetBorderBottom(Border.NO_BORDER);

                totales.AddCell(cabDocumento);

                // The TOTAL row uses MontoTotal, the same value that goes into the QR payload and
                // the amount in words.
                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph("TOTAL")).SetFontSize(7)
                .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                .SetTextAlignment(TextAlignment.RIGHT)
                .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                totales.AddCell(cabDocumento);

                cabDocumento = new Cell().Add(new iText.Layout.Element.Paragraph(documento.Simbolo + " " + documento.MontoTotal.ToString("0.00"))).SetFontSize(7)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.RIGHT)
                 .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                totales.AddCell(cabDocumento);




                // Colspan 6 fills a whole row under the six amount rows and closes the spacer box
                // above it. The wording comes from Conversion.Enletras applied to MontoTotal.
                cabDocumento = new Cell(1, 6).Add(new iText.Layout.Element.Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal))).
                   SetFontSize(7);
                totales.AddCell(cabDocumento);


                // The totals are added after the items, so they follow the last item row, on the
                // next page if needed.
                document.Add(totales);




                // The widths 1 and 1.5 five times add up to 8.5. The QR cell spans the first two
                // columns, 2.5 / 8.5 ≈ 29%, and the caption spans the other four, 6 / 8.5 ≈ 71%.
                Table footer = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f }));
                footer.SetWidth(UnitValue.CreatePercentValue(100));
                footer.SetMarginBottom(8f);

                // The QR is encoded from the same cadena built at the start.
                // ImageDataFactory.Create detects the image format from the returned bytes.
                Image qrImg = new Image(ImageDataFactory.Create(qr.GenerateQRCodeImageBinary(cadena)));

                // The QR cell removes its right border and the caption removes its left one, so
                // together they draw one framed box.
                cabRuc = new Cell(1, 2).Add(qrImg).
                   SetBorderRight(Border.NO_BORDER);
                footer.AddCell(cabRuc);


                // The caption cell spans four columns and three rows. It is the only other cell
                // added to this table.
                cabDocumento = new Cell(3, 4).Add(new iText.Layout.Element.Paragraph("Representación impresa de comprobantes electronicos")).SetBorderLeft(Border.NO_BORDER)
                 .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                 .SetTextAlignment(TextAlignment.CENTER)
                 .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                 .SetFontSize(7);

                footer.AddCell(cabDocumento);
                document.Add(footer);






                // Closing the Document closes the PdfDocument, which writes the remaining objects
                // and the file trailer into memStream. Bytes read before this point would not form
                // a complete PDF.
                document.Close();

                // MemoryStream.ToArray still returns the contents after the stream has been
                // closed. That is why reading here, after the writer has closed memStream, is
                // valid.
                pag = memStream.ToArray();
            }



            // Any exception thrown during layout propagates out of the method, so a normal return
            // always carries the finished PDF bytes and never the initial null.
            return pag;


        }
    }
}
