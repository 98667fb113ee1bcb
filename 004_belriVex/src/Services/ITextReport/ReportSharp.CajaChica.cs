/*
 * Builds an A4 PDF in memory holding the header of a cash-control report titled CONTROL DE CAJA
 * CHICA, and returns its bytes. The one method reads company data and a logo from the view model
 * and lays them out in a mostly borderless three-column table. It adds that table to the document
 * and closes the document before copying the stream to an array. Cells are placed strictly left to
 * right, so the order of the AddCell calls decides the row and column where each value lands.
 */
using belriVex.Transport.ViewModel;
using iText.IO.Image;
using iText.IO.Source;
using iText.Kernel.Colors;
using iText.Kernel.Events;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Draw;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using iText.Layout.Renderer;
using System.IO;
using System.Linq;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. documento and its empresaView are dereferenced
        /// without checks, so a null there throws before any bytes are produced.
        /// </summary>
        public byte[] ReportCajaChica(EntidadViewModel documento)
        {
            // Times-Roman and Times-Bold are standard PDF base fonts, so no font file has to be
            // loaded or embedded.
            PdfFont fontNormal = PdfFontFactory.CreateFont("Times-Roman");
            PdfFont fontBold = PdfFontFactory.CreateFont("Times-Bold");
            using (var stream = new MemoryStream())
            {
                // The writer targets the MemoryStream, and the document's content is flushed into
                // it only when the document is closed.
                var pdfDocument = new PdfDocument(new PdfWriter(stream));
                pdfDocument.SetTagged();
                var doc = new Document(pdfDocument, PageSize.A4);
                // Margins are in points, in the order top 20, right 30, bottom 50, left 30.
                doc.SetMargins(20, 30, 50, 30);
                new PdfWriter(stream).SetCloseStream(false);

                Cell MainCell1 = new Cell();
                Cell MainCell2 = new Cell();
                Cell MainCell3 = new Cell();
                Cell cell4 = new Cell();
                Cell cell5 = new Cell();
                Cell cell6 = new Cell();
                Cell cell7 = new Cell();
                Cell cell8 = new Cell();
                Cell cell9 = new Cell();
                Cell cell10 = new Cell();
                Cell cell11 = new Cell();
                Cell cell12 = new Cell();

                // The relative widths 3.5 : 7.5 : 3.5 add up to 14.5, giving columns of about 24%,
                // 52% and 24% of the page width.
                var TableCabecera = new Table(UnitValue.CreatePercentArray(new float[] { 3.5f, 7.5f, 3.5f }));
                TableCabecera.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
                TableCabecera.SetMarginBottom(8);

                Image imagenempresalogo = new Image(ImageDataFactory.Create(documento.LogoImg));
                // ScaleToFit keeps the aspect ratio, so the logo fits within an 80 by 80 point
                // box.
                imagenempresalogo.ScaleToFit(80f, 80f);
                imagenempresalogo.SetMarginLeft(20);
                imagenempresalogo.SetMarginRight(20);

                // A rowspan of five keeps the logo in the first column for all five header rows,
                // so each later row has only two free slots: middle, then right.
                MainCell1 = new Cell(5, 0).Add(imagenempresalogo).SetFont(fontNormal).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).
                    SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontSize(8);
                TableCabecera.AddCell(MainCell1);


                // Row 1, middle column. Each later middle cell (address, phone, website, email)
                // starts a new row because the logo already fills that row's first slot.
                MainCell2 = new Cell().Add(new Paragraph(documento.empresaView.RazonSocial)).SetFont(fontBold).SetFontColor(DeviceGray.BLACK)
                    .SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER)
                    .SetFontSize(8);
                TableCabecera.AddCell(MainCell2);


                // Top of the right-hand box. This cell keeps its top, left and right borders, the
                // next three drop their top and bottom, and the last one keeps its bottom, so the
                // four cells read as a single framed box.
                cell4 = new Cell().Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento)).SetFont(fontBold).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).
                    SetFontColor(DeviceGray.BLACK).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                TableCabecera.AddCell(cell4);

                MainCell2 = new Cell().Add(new Paragraph(documento.empresaView.Direccion)).SetFont(fontNormal).SetFontColor(DeviceGray.BLACK).SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                TableCabecera.AddCell(MainCell2);


                cell5 = new Cell().Add(new Paragraph("CONTROL DE CAJA")).SetFont(fontBold).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).
                SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                TableCabecera.AddCell(cell5);

                MainCell2 = new Cell().Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono)).SetFont(fontNormal).SetFontColor(DeviceGray.BLACK).SetFontColor(DeviceGray.BLACK).
                SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                TableCabecera.AddCell(MainCell2);

                cell6 = new Cell().Add(new Paragraph("CHICA")).SetFont(fontBold).
                  SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).
                  SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                TableCabecera.AddCell(cell6);

                MainCell2 = new Cell().Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite)).SetFont(fontNormal).SetFontColor(DeviceGray.BLACK).SetFontColor(DeviceGray.BLACK).
                    SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                TableCabecera.AddCell(MainCell2);


                // The empty paragraph still fills the right slot of row 4. Without this cell, the
                // email cell would move into that slot and shift the rest of the layout.
                cell7 = new Cell().Add(new Paragraph("")).SetFont(fontBold).
                    SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).
                    SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                TableCabecera.AddCell(cell7);

                MainCell2 = new Cell().Add(new Paragraph("Correo: " + documento.empresaView.Correo)).SetFont(fontNormal).SetFontColor(DeviceGray.BLACK).
                    SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER)
                    .SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                TableCabecera.AddCell(MainCell2);

                // The last right-hand cell keeps its bottom border and closes the framed box.
                cell8 = new Cell().Add(new Paragraph("-")).SetFont(fontBold).
                   SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).
                   SetFontColor(DeviceGray.BLACK).SetBorderTop(Border.NO_BORDER).SetFontSize(8);
                TableCabecera.AddCell(cell8);

                doc.Add(TableCabecera);

                // Closing the document writes out the PDF and closes the writer and its stream.
                doc.Close();

                // MemoryStream.ToArray still returns the written bytes after the stream has been
                // closed.
                return stream.ToArray();
            }
        }
    }
}
