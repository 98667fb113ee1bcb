/*
 * Builds an A4 purchase-record PDF in memory with iText and returns its bytes. A single method
 * reads the view model and lays out five full-width tables in page order: a header with logo,
 * company data and a boxed title and code; a client and terms grid; the item lines; the totals
 * with the amount in words; and a footer with a QR code beside a note. Each table is filled cell
 * by cell, so every cell lands in the next free column and row, and the column counts and spans
 * alone decide where text appears. The QR payload is joined from company and document fields
 * before layout starts, and the document must be closed before the stream's bytes are copied out.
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

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. documento, its empresaView and clienteView,
        /// and listItem are dereferenced with no null checks, so a missing one raises a
        /// NullReferenceException before any bytes are produced. Nothing is kept between calls:
        /// fonts, streams and tables are created fresh each time.
        /// </summary>
        public Byte[] ReportRegistroCompraA4(EntidadViewModel documento)
        {
            // QR payload of six fields joined by "|" in a fixed order: company document number,
            // Codigo, IdDocumento, MontoImpuesto, MontoTotal and FechaEmision. Numbers use their
            // default string conversion, not the two-decimal format printed in the totals. A null
            // string field leaves an empty slot but keeps all five separators, as in "A||C", so
            // the fields can still be split by position.
            string QR = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;

            // Used only in the footer, where it renders the payload built above into image bytes.
            QRCodeTagHelper generadorqr = new QRCodeTagHelper();

            // These are names of the standard fonts every PDF viewer provides, so no font file is
            // read or embedded. Times-Roman is used for values and Times-Bold for labels in the
            // header and client tables.
            PdfFont font = PdfFontFactory.CreateFont("Times-Roman");
            PdfFont fontBold = PdfFontFactory.CreateFont("Times-Bold");

            // res is returned after the using block. Because ms.ToArray never yields null, a
            // normal return always carries bytes, and any failure inside the block leaves by
            // exception.
            Byte[] res = null;
            // The whole PDF is written into this memory stream. Its contents are copied out only
            // after doc.Close() has finished the file.
            using (MemoryStream ms = new MemoryStream())
            {
                PdfDocument pdfDoc = new PdfDocument(new PdfWriter(ms));
                // Tagging makes iText build a logical structure tree as elements are added, so it
                // has to be switched on before the first doc.Add call.
                pdfDoc.SetTagged();
                Document doc = new Document(pdfDoc, PageSize.A4);
                // Margins are in points, in the order top, right, bottom, left: 20 at the top, 50
                // at the bottom and 30 on each side.
                doc.SetMargins(20, 30, 50, 30);

                PdfWriter writer = new PdfWriter(ms);
                writer.SetCloseStream(false);

                // These variables are reused. Each assignment below builds a new Cell, and a table
                // keeps the cell it was handed, so reassigning a variable never changes a cell
                // already added. cellEmpty, for instance, holds the logo, three contact lines, the
                // totals padding and the footer note in turn.
                Cell cellEmpty = new Cell();
                Cell cellEmpresaNombre = new Cell();
                Cell cellEmpresaRuc = new Cell();
                Cell cellEmpresaDireccion = new Cell();
                Cell cellDatoTitulo = new Cell();
                Cell cellDatoValor = new Cell();

                Cell cellCliente = new Cell();
                Cell cellClienteValor = new Cell();
                Cell cellClienteCondicioPago = new Cell();
                Cell cellClienteCondicioPagoValor = new Cell();
                Cell cellRucDni = new Cell();
                Cell cellRucDniValor = new Cell();
                Cell cellMoneda;
                Cell cellMonedaValor;
                Cell cellDireccion;
                Cell cellDireccionValor;
                Cell cellOrdenCompra;
                Cell cellOrdenCompraValor;
                Cell cellFechaEmision;
                Cell cellFechaEmisionValor;
                Cell cellGuiaRemision;
                Cell cellGuiaRemisionValor;
                Cell cellFechaVencimiento;
                Cell cellFechaVencimientoValor;
                Cell cellCotizacion;
                Cell cellCotizacionValor;

                Cell cellDetalleCabeceraCodigo;
                Cell cellDetalleCabeceraDescripcion;
                Cell cellDetalleCabeceraCantidad;
                Cell cellDetalleCabeceraUnidadMedida;
                Cell cellDetalleCabeceraPrecioUnitario;
                Cell cellDetalleCabeceraPrecioTotal;

                Cell cellDetalleValorCodigo;
                Cell cellDetalleValorDescripcion;
                Cell cellDetalleValorCantidad;
                Cell cellDetalleValorUnidadMedida;
                Cell cellDetalleValorPrecioUnitario;
                Cell cellDetalleValorPrecioTotal;

                Cell cellEmptyTotales;
                Cell cellTotalGravadaEtiqueta;
                Cell cellTotalGravadaValor;
                Cell cellTotalInafectoEtiqueta;
                Cell cellTotalInafectoValor;
                Cell cellTotalGratuitaEtiqueta;
                Cell cellTotalGratuitaValor;
                Cell cellTotalExoneradoEtiqueta;
                Cell cellTotalExoneradoValor;
                Cell cellTotalImpuestoEtiqueta;
                Cell cellTotalImpuestoValor;
                Cell cellTotalEtiqueta;
                Cell cellTotalValor;
                Cell cellTotalLetraValor;

                // Header grid of three columns in the ratio 3.5:7.5:3.5 out of 14.5, about 24%,
                // 52% and 24% of the usable width. It holds the logo column, the company data
                // column and a boxed title column.
                float[] width = { 3.5F, 7.5F, 3.5F };
                Table table = new Table(UnitValue.CreatePercentArray(width));
                // A percentage width of 100 stretches the table between the side margins. The
                // percent array only fixes the proportions of the columns.
                table.SetWidth(UnitValue.CreatePercentValue(100));
                // Each table sets an 8-point bottom margin, which gives the even gaps between the
                // stacked sections.
                table.SetMarginBottom(8);

                // Logo is a helper of this partial class whose result feeds the image. ScaleToFit
                // keeps the aspect ratio inside an 80 by 80 point box, so a 400 by 200 image ends
                // up 80 by 40.
                Image imagen = new Image(Logo(documento.LogoImg));
                imagen.ScaleToFit(80, 80);
                imagen.SetMarginLeft(20);
                imagen.SetMarginRight(20);

                // A rowspan of 5 makes the logo fill the first column for all five header rows.
                // The ten cells added next then fill the second and third columns in pairs: a
                // company line on the left and a title-box line on the right.
                cellEmpty = new Cell(5, 0).Add(imagen)
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                     .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(8);
                     // From here on, each AddCell in this table puts text into column two or
                     // three, depending on its position in the sequence.
                     table.AddCell(cellEmpty);

                // Row 1, middle column: the company name in bold. Like every middle-column cell,
                // it has all four borders removed, so the company block prints as free text.
                cellEmpresaNombre = new Cell()
                    .Add(new Paragraph(documento.empresaView.RazonSocial))
                    .SetFont(fontBold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table.AddCell(cellEmpresaNombre);

                // Top of the right-hand box. It keeps its top and side borders and drops the
                // bottom one, so it joins the cells stacked beneath it.
                cellEmpresaRuc = new Cell()
                    .Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table.AddCell(cellEmpresaRuc);

                // Row 2 pairs the company address with the first title line on the right.
                cellEmpresaDireccion = new Cell()
                    .Add(new Paragraph(documento.empresaView.Direccion))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table.AddCell(cellEmpresaDireccion);

                // The middle lines of the box drop both top and bottom borders and keep the sides,
                // so the five right-hand cells read as one framed block.
                cellDatoValor = new Cell()
                    .Add(new Paragraph("REGISTRO DE"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table.AddCell(cellDatoValor);

                // Row 3 pairs the phone line with the second title line. The label prefix stays
                // even when Telefono is empty.
                cellEmpty = new Cell()
                    .Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table.AddCell(cellEmpty);

                cellDatoValor = new Cell()
                    .Add(new Paragraph("COMPRA"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table.AddCell(cellDatoValor);

                // Row 4 pairs the web address with the blank line of the box.
                cellEmpty = new Cell()
                    .Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table.AddCell(cellEmpty);

                // A blank line inside the box. It keeps row 4 paired with the web address and
                // leaves a gap between the title and the code.
                cellDatoValor = new Cell()
                    .Add(new Paragraph(""))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(9);
                table.AddCell(cellDatoValor);

                cellEmpty = new Cell()
                    .Add(new Paragraph("Correo: " + documento.empresaView.Correo))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                table.AddCell(cellEmpty);

                // The last line of the box shows the document Codigo and keeps its bottom border,
                // which closes the frame. It also fills the fifth row that the logo's rowspan
                // reserved, so the header ends with no open cell.
                cellDatoValor = new Cell()
                    .Add(new Paragraph(documento.Codigo))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(8);

                table.AddCell(cellDatoValor);


                // Each table is added right after it is filled. The order of these Add calls is
                // the top-to-bottom order on the page.
                doc.Add(table);

                // Client grid of four columns in the ratio 1.5:3.5:1.5:1.8. Cells go in as label
                // and value pairs, two pairs per row, so the ten pairs below make five rows.
                float[] widthCliente = { 1.5F, 3.5F, 1.5F, 1.8F };
                Table tableCliente = new Table(UnitValue.CreatePercentArray(widthCliente));
                tableCliente.SetWidth(UnitValue.CreatePercentValue(100));
                tableCliente.SetMarginBottom(8);

                // Row 1 opens the outer frame. Cells in this row keep their top border, label
                // cells keep their left border, and value cells drop it, so each label and its
                // value share one box.
                cellCliente = new Cell()
                    .Add(new Paragraph("SEÑOR(ES):"))
                    .SetFont(fontBold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(7);
                tableCliente.AddCell(cellCliente);

                // Client name and the other unguarded values go to Paragraph exactly as they come
                // from the view model.
                cellClienteValor = new Cell()
                    .Add(new Paragraph(documento.clienteView.RazonSocial))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(7);
                tableCliente.AddCell(cellClienteValor);

                // The right-hand label keeps its left border, which draws the divider between the
                // two halves of the grid. Its value cell keeps the right border that closes the
                // frame.
                cellClienteCondicioPago = new Cell()
                    .Add(new Paragraph("COND. DE PAGO:"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                  .SetFontSize(7);
                tableCliente.AddCell(cellClienteCondicioPago);

                cellClienteCondicioPagoValor = new Cell()
                    .Add(new Paragraph(documento.FormaPago))
                    .SetFont(font)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                   .SetFontSize(7);
                tableCliente.AddCell(cellClienteCondicioPagoValor);

                // Rows 2 to 4 drop both top and bottom borders, so only the outer sides and the
                // centre divider show between the first and last rows.
                cellRucDni = new Cell()
                    .Add(new Paragraph("RUC/DNI:"))
                    .SetFont(fontBold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(7);
                tableCliente.AddCell(cellRucDni);

                cellRucDniValor = new Cell()
                    .Add(new Paragraph(documento.clienteView.NumeroDocumento))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7);
                tableCliente.AddCell(cellRucDniValor);

                // The second pair of row 2. Row order in this grid is fixed purely by the order of
                // these AddCell calls.
                cellMoneda = new Cell()
                    .Add(new Paragraph("MONEDA"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7);
                tableCliente.AddCell(cellMoneda);

                cellMonedaValor = new Cell()
                    .Add(new Paragraph(documento.Moneda))
                    .SetFont(font)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(7);
                tableCliente.AddCell(cellMonedaValor);

                // Row 3 starts here, with the client address on the left and the order reference
                // on the right.
                cellDireccion = new Cell()
                   .Add(new Paragraph("DIRECCIÓN:"))
                   .SetFont(fontBold)
                    .SetFontColor(DeviceGray.BLACK)
                   .SetTextAlignment(TextAlignment.LEFT)
                   .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                   .SetBorderRight(Border.NO_BORDER)
                   .SetBorderBottom(Border.NO_BORDER)
                   .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tableCliente.AddCell(cellDireccion);

                cellDireccionValor = new Cell()
                    .Add(new Paragraph(documento.clienteView.Direccion))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                tableCliente.AddCell(cellDireccionValor);

                cellOrdenCompra = new Cell()
                    .Add(new Paragraph("ORDEN COMPRA:"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                .SetFontSize(7);
                tableCliente.AddCell(cellOrdenCompra);

                // OrdenCompra, GuiaRemision and NumeroCotizacion are mapped from null to an empty
                // string before reaching Paragraph, so a missing reference prints as a blank cell.
                // This value is the only one in the grid that is centre-aligned.
                cellOrdenCompraValor = new Cell()
                    .Add(new Paragraph(String.IsNullOrEmpty(documento.OrdenCompra) ? "" : documento.OrdenCompra))
                    .SetFont(font)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7);
                tableCliente.AddCell(cellOrdenCompraValor);

                cellFechaEmision = new Cell()
                    .Add(new Paragraph("FECHA EMISIÓN:"))
                    .SetFont(fontBold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tableCliente.AddCell(cellFechaEmision);

                // FechaEmision is printed as the string held in the view model. No date formatting
                // happens here, unlike the QR payload, which uses the same field.
                cellFechaEmisionValor = new Cell()
                    .Add(new Paragraph(documento.FechaEmision))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(7);
                tableCliente.AddCell(cellFechaEmisionValor);

                cellGuiaRemision = new Cell()
                    .Add(new Paragraph("GUIA REMISIÓN"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tableCliente.AddCell(cellGuiaRemision);

                cellGuiaRemisionValor = new Cell()
                    .Add(new Paragraph(String.IsNullOrEmpty(documento.GuiaRemision) ? "" : documento.GuiaRemision))
                    .SetFont(font)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderBottom(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7);
                tableCliente.AddCell(cellGuiaRemisionValor);

                // The last row keeps its bottom border and drops only the top, which closes the
                // frame under the grid.
                cellFechaVencimiento = new Cell()
                    .Add(new Paragraph("FECHA VECIMIENTO:"))
                    .SetFont(fontBold)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tableCliente.AddCell(cellFechaVencimiento);

                // This value cell uses size 8, while the rest of the client grid uses 7.
                cellFechaVencimientoValor = new Cell()
                    .Add(new Paragraph(documento.FechaVencimiento))
                    .SetFont(font)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                  .SetFontSize(8);
                tableCliente.AddCell(cellFechaVencimientoValor);

                cellCotizacion = new Cell()
                    .Add(new Paragraph("COTIZACIÓN"))
                    .SetFont(fontBold)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderRight(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                    .SetFontSize(7);
                tableCliente.AddCell(cellCotizacion);

                cellCotizacionValor = new Cell()
                    .Add(new Paragraph(String.IsNullOrEmpty(documento.NumeroCotizacion) ? "" : documento.NumeroCotizacion))
                    .SetFont(font)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.LEFT)
                    .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                    .SetFontColor(DeviceGray.BLACK)
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetBorderTop(Border.NO_BORDER)
                 .SetFontSize(7);
                tableCliente.AddCell(cellCotizacionValor);

                // The client grid is now complete, with five full rows, so the table can be added
                // without a partly filled last row.
                doc.Add(tableCliente);

                // Item table of six columns in the ratio 1.5:7.5:1:1:2:2 out of 15. The
                // description takes half the width and each amount column about 13%. The first six
                // cells form the bold heading row.
                float[] widthCabecera = { 1.5F, 7.5F, 1F, 1F, 2F, 2F };
                Table tableCabecera = new Table(UnitValue.CreatePercentArray(widthCabecera));
                tableCabecera.SetWidth(UnitValue.CreatePercentValue(100));
                tableCabecera.SetMarginBottom(8);

                cellDetalleCabeceraCodigo = new Cell()
                    .Add(new Paragraph("CÓDIGO"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableCabecera.AddCell(cellDetalleCabeceraCodigo);

                cellDetalleCabeceraDescripcion = new Cell()
                    .Add(new Paragraph("DESCRIPCION"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableCabecera.AddCell(cellDetalleCabeceraDescripcion);

                cellDetalleCabeceraCantidad = new Cell()
                    .Add(new Paragraph("CANT"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableCabecera.AddCell(cellDetalleCabeceraCantidad);

                cellDetalleCabeceraUnidadMedida = new Cell()
                    .Add(new Paragraph("UNID"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableCabecera.AddCell(cellDetalleCabeceraUnidadMedida);

                cellDetalleCabeceraPrecioUnitario = new Cell()
                      .Add(new Paragraph("PREC UNIT"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableCabecera.AddCell(cellDetalleCabeceraPrecioUnitario);

                cellDetalleCabeceraPrecioTotal = new Cell()
                    .Add(new Paragraph("TOTAL"))
                    .SetFont(fontBold)
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                tableCabecera.AddCell(cellDetalleCabeceraPrecioTotal);

                // Six cells per item fill exactly one row, so headings and values stay aligned by
                // column. An empty listItem leaves only the heading row, while a null one throws
                // as soon as the loop starts.
                foreach (DocumentoDetalleViewModel x in documento.listItem)
                {
                    // Item cells set no font, so they don't use the Times fonts loaded at the top
                    // and are drawn in the document's default font.
                    cellDetalleValorCodigo = new Cell()
                         .Add(new Paragraph(x.Codigo.ToString()))
                         .SetFontSize(7)
                         .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                         .SetTextAlignment(TextAlignment.LEFT)
                         .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tableCabecera.AddCell(cellDetalleValorCodigo);

                    cellDetalleValorDescripcion = new Cell()
                          .Add(new Paragraph(x.Descripcion))
                       .SetFontSize(7)
                       .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.LEFT)
                       .SetHorizontalAlignment(HorizontalAlignment.LEFT);
                    tableCabecera.AddCell(cellDetalleValorDescripcion);

                    // Quantities and prices are right-aligned so their digits line up down the
                    // column. Cantidad uses its default string form, with no fixed number of
                    // decimals.
                    cellDetalleValorCantidad = new Cell()
                        .Add(new Paragraph(x.Cantidad.ToString()))
                       .SetFontSize(7)
                       .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                       .SetTextAlignment(TextAlignment.RIGHT)
                       .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableCabecera.AddCell(cellDetalleValorCantidad);

                    // The unit sits in a narrow column, about 6.7% of the width, and is centred.
                    cellDetalleValorUnidadMedida = new Cell()
                        .Add(new Paragraph(x.UnidadMedida))
                      .SetFontSize(7)
                      .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                      .SetTextAlignment(TextAlignment.CENTER)
                      .SetHorizontalAlignment(HorizontalAlignment.CENTER);
                    tableCabecera.AddCell(cellDetalleValorUnidadMedida);

                    // The format "0.00" rounds to two decimals and uses the current culture's
                    // decimal separator. For example, 12.5 prints as 12.50 and 3.456 as 3.46.
                    cellDetalleValorPrecioUnitario = new Cell()
                     .Add(new Paragraph(x.ValorUnitario.ToString("0.00")))
                     .SetFontSize(7)
                     .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                     .SetTextAlignment(TextAlignment.RIGHT)
                     .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableCabecera.AddCell(cellDetalleValorPrecioUnitario);

                    // ImporteTotal is printed as supplied. It is not recomputed from Cantidad and
                    // ValorUnitario here, so the two can differ if the view model holds different
                    // values.
                    cellDetalleValorPrecioTotal = new Cell()
                        .Add(new Paragraph(x.ImporteTotal.ToString("0.00")))
                        .SetFontSize(7)
                        .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                        .SetTextAlignment(TextAlignment.RIGHT)
                        .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                    tableCabecera.AddCell(cellDetalleValorPrecioTotal);
                }

                // The item table may run over several pages if the list is long. Whatever follows
                // starts after its last row.
                doc.Add(tableCabecera);

                // The totals table uses six columns like the item table, but in the ratio
                // 1:8:1:1:2:2. Both ratios add up to 15, so the label and value columns here line
                // up under the item table's last two columns.
                float[] widthPrecio = { 1F, 8.0F, 1F, 1F, 2F, 2F };
                Table tablePrecio = new Table(UnitValue.CreatePercentArray(widthPrecio));
                tablePrecio.SetWidth(UnitValue.CreatePercentValue(100));
                tablePrecio.SetMarginBottom(8);

                //  Ignorando 4 Columnas
                cellEmpty = new Cell(1, 4).Add(new Paragraph("")).SetBorderBottom(Border.NO_BORDER);
                // The spacer spans the first four columns, so the label and value fall into
                // columns five and six. This first spacer keeps its top border while the later
                // ones drop it, leaving one open blank area beside all six totals.
                tablePrecio.AddCell(cellEmpty);

                //  Total Gravada
                cellTotalGravadaEtiqueta = new Cell()
                   .Add(new Paragraph("TOTAL GRAVADA"))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalGravadaEtiqueta);

                // Each amount is the currency Simbolo, a space, and the value to two decimals.
                // With Simbolo "$" and SubTotal 100 it prints "$ 100.00". None of the totals is
                // computed here; each comes straight from the view model.
                cellTotalGravadaValor = new Cell()
                    .Add(new Paragraph(documento.Simbolo + " " + (documento.SubTotal).ToString("0.00")))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalGravadaValor);

                //Total Inafectas 
                cellEmptyTotales = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tablePrecio.AddCell(cellEmptyTotales);
                cellTotalInafectoEtiqueta = new Cell()
                   .Add(new Paragraph("TOTAL INAFECTO"))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                   tablePrecio.AddCell(cellTotalInafectoEtiqueta);

                cellTotalInafectoValor = new Cell()
                    .Add(new Paragraph(documento.Simbolo + " " + (documento.Inafectas).ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                // Inafectas, TotalGratuitas and Exoneradas follow the same two-decimal,
                // symbol-prefixed format as the subtotal.
                tablePrecio.AddCell(cellTotalInafectoValor);

                cellEmptyTotales = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tablePrecio.AddCell(cellEmptyTotales);

                //Total Gratuitas 
                cellTotalGratuitaEtiqueta = new Cell()
                   .Add(new Paragraph("TOTAL GRATUITA"))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
               tablePrecio.AddCell(cellTotalGratuitaEtiqueta);

                cellTotalGratuitaValor = new Cell()
                    .Add(new Paragraph(documento.Simbolo + " " + (documento.TotalGratuitas).ToString("0.00")))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalGratuitaValor);


                cellEmptyTotales = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tablePrecio.AddCell(cellEmptyTotales);

                //Total Exoneradas 
                cellTotalExoneradoEtiqueta = new Cell()
                   .Add(new Paragraph("TOTAL EXONERADO"))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalExoneradoEtiqueta);

                cellTotalExoneradoValor = new Cell()
                    .Add(new Paragraph(documento.Simbolo + " " + (documento.Exoneradas).ToString("0.00")))
                    .SetFontSize(7)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.RIGHT)
                    .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalExoneradoValor);


                cellEmptyTotales = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tablePrecio.AddCell(cellEmptyTotales);

                //Total Impuesto 
                cellTotalImpuestoEtiqueta = new Cell()
                   .Add(new Paragraph("IGV (18%)"))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalImpuestoEtiqueta);

                // The 18% in the label is fixed text. The value shown is MontoImpuesto as
                // supplied, not derived from that rate.
                cellTotalImpuestoValor = new Cell()
                    .Add(new Paragraph(documento.Simbolo + " " + (documento.MontoImpuesto).ToString("0.00")))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalImpuestoValor);


                cellEmptyTotales = new Cell(1, 4).Add(new Paragraph("")).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER);
                tablePrecio.AddCell(cellEmptyTotales);

                //Total 
                cellTotalEtiqueta = new Cell()
                   .Add(new Paragraph("TOTAL"))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalEtiqueta);

                // MontoTotal appears in three places: this row, the amount in words below and the
                // QR payload. The first two use this formatting path, while the QR uses the
                // default string form.
                cellTotalValor = new Cell()
                    .Add(new Paragraph(documento.Simbolo + " " + (documento.MontoTotal).ToString("0.00")))
                   .SetFontSize(7)
                   .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                   .SetTextAlignment(TextAlignment.RIGHT)
                   .SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                tablePrecio.AddCell(cellTotalValor);

                // Spans all six columns as a full-width last row. The words come from
                // Conversion.Enletras applied to MontoTotal, the same value shown in the TOTAL row
                // above.
                cellTotalLetraValor = new Cell(1, 6)
                    .Add(new Paragraph("IMPORTE EN LETRAS: " + Conversion.Enletras(documento.MontoTotal)))
                   .SetFontSize(7);

                tablePrecio.AddCell(cellTotalLetraValor);

                doc.Add(tablePrecio);


                // Footer table of six columns in the ratio 1:1.5:1.5:1.5:1.5:1.5 out of 8.5. The
                // QR takes the first two columns and the note the other four.
                float[] width2 = { 1F, 1.5F, 1.5F, 1.5F, 1.5F, 1.5F };
                Table table2 = new Table(UnitValue.CreatePercentArray(width2));
                table2.SetWidth(UnitValue.CreatePercentValue(100));
                table2.SetMarginBottom(8);

                // The payload built at the top is rendered to image bytes by the helper and
                // wrapped for iText. The cell spans two columns and drops its right border, so it
                // shares one frame with the note beside it.
                Image bmp = new Image(ImageDataFactory.Create(generadorqr.GenerateQRCodeImageBinary(QR)));
                cellDatoValor = new Cell(1, 2).Add(bmp)
                    .SetBorderRight(Border.NO_BORDER);

                table2.AddCell(cellDatoValor);

                // The note spans four columns and three rows and drops its left border. Together
                // with the QR cell, it reads as a single bordered box.
                cellEmpty = new Cell(3, 4)
                    .Add(new Paragraph("Representación impresa de comprobantes electronicos"))
                    .SetBorderLeft(Border.NO_BORDER)
                    .SetVerticalAlignment(VerticalAlignment.MIDDLE)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetHorizontalAlignment(HorizontalAlignment.CENTER)
                    .SetFontSize(7);
                table2.AddCell(cellEmpty);

                doc.Add(table2);


                // Close finishes the PDF, writing its closing structures and releasing the writer.
                // Bytes copied before this call would be an incomplete file. MemoryStream.ToArray
                // still returns the contents after the stream is closed, so the copy afterwards is
                // valid.
                doc.Close();
                // The copy is taken inside the using block, before the memory stream is disposed,
                // and becomes the method's result.
                res = ms.ToArray();
            }
            return res;
        }
    }
}
