/*
 * Builds an A4 transport-guide PDF with iText in memory and returns its bytes. The guide method
 * lays out a header table with the logo beside company details and a framed title box. It then
 * adds recipient, route and carrier lines and a grid of the carried items, and closes the document
 * before copying the stream out. The logo comes from the entity's image bytes or, when those are
 * null, from a default file under the application base directory. A separate helper identifies an
 * image's format by matching its leading bytes against known signatures.
 */
using belriVex.Common;
using belriVex.Transport.ViewModel;
using iText;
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
using System.Text;
using static belriVex.Services.ITextReport.ReportSharp;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// Builds the whole PDF inside a MemoryStream: the header table, three text lines, the
        /// goods table, then Close so iText writes the final bytes, which ToArray copies out. It
        /// reads documento.empresaView, clienteView, listItem and LogoImg, so a null empresaView,
        /// clienteView or listItem throws before any bytes are returned.
        /// </summary>
        public byte[] ReporGuiaRemisionA4(EntidadViewModel documento)
        {
            string iQR = "";
            iQR = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;
            QRCodeTagHelper qRCodeTagHelper = new QRCodeTagHelper();
            // Times-Roman and Times-Bold are standard PDF fonts, so they are referenced by name
            // rather than loaded from a font file.
            PdfFont fonts = PdfFontFactory.CreateFont("Times-Roman");
            PdfFont fontsBlod = PdfFontFactory.CreateFont("Times-Bold");
            byte[] bytes = null;
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {

                PdfDocument pdfDocument = new PdfDocument(new PdfWriter(outputStream));
                // Marks the PDF as tagged, so iText records a logical structure for the elements
                // added through the layout Document.
                pdfDocument.SetTagged();
                Document document = new Document(pdfDocument, PageSize.A4);
                // Margins are in points, in top, right, bottom, left order: 20 at the top, 50 at
                // the bottom and 30 on each side.
                document.SetMargins(20, 30, 50, 30);
                PdfWriter writer = new PdfWriter(outputStream);
                writer.SetCloseStream(false);
                Cell cell, cell1;
                // The three weights total 14.5 and are normalized to 100 percent, so the columns
                // take about 24, 52 and 24 percent of the page width.
                Table table = new Table(UnitValue.CreatePercentArray(new float[] { 3.5f, 7.5f, 3.5f })); // Specify the column widths as a percentage
                table.SetWidth(UnitValue.CreatePercentValue(100));
                table.SetMarginBottom(8);
                
                // Logo picks the entity's logo bytes or the default image file; ScaleToFit then
                // keeps the image's aspect ratio inside an 80 by 80 point box.
                Image imglogo = new Image(Logo(documento.LogoImg));
                imglogo.ScaleToFit(80, 80);
                imglogo.SetMarginLeft(20);
                imglogo.SetMarginRight(20);
                


                // This cell spans five rows of the first column, so the eight cells that follow
                // fill the other two columns row by row. They alternate between a company detail
                // and a title-box cell, and adding them in another order shifts text between the
                // columns.
                cell = new Cell(5, 0).Add(imglogo).SetFont(fonts).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontSize(8);
                table.AddCell(cell);
                cell1 = new Cell().Add(new Paragraph(documento.empresaView.RazonSocial)).SetFont(fontsBlod).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                table.AddCell(cell1);
                // The right-hand cells form one framed box: this cell drops only its bottom
                // border, the middle ones drop top and bottom, and the Codigo cell drops only its
                // top, so only the outer frame is drawn.
                cell = new Cell().Add(new Paragraph("RUC: " + documento.empresaView.NumeroDocumento)).SetFont(fontsBlod).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(ColorConstants.BLACK).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                table.AddCell(cell);
                cell1 = new Cell().Add(new Paragraph(documento.empresaView.Direccion)).SetFont(fonts).SetFontColor(ColorConstants.BLACK).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                table.AddCell(cell1);
                cell = new Cell().Add(new Paragraph("GUIA DE REMISIÓN")).SetFont(fontsBlod).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                table.AddCell(cell);
                cell1 = new Cell().Add(new Paragraph("Teléfono: " + documento.empresaView.Telefono)).SetFont(fonts).SetFontColor(ColorConstants.BLACK).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                table.AddCell(cell1);
                cell = new Cell().Add(new Paragraph("ELECTRONICA")).SetFont(fontsBlod).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                table.AddCell(cell);
                cell1 = new Cell().Add(new Paragraph("Pagina Web: " + documento.empresaView.WebSite)).SetFont(fonts).SetFontColor(ColorConstants.BLACK).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                table.AddCell(cell1);
                // The empty paragraph fills the fourth row of the box, so the Codigo cell lands in
                // the fifth row beside Correo.
                cell = new Cell().Add(new Paragraph("")).SetFont(fontsBlod).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(9);
                table.AddCell(cell);
                cell1 = new Cell().Add(new Paragraph("Correo: " + documento.empresaView.Correo)).SetFont(fonts).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER).SetFontSize(8);
                table.AddCell(cell1);
                cell = new Cell().Add(new Paragraph(documento.Codigo)).SetFont(fontsBlod).SetVerticalAlignment(VerticalAlignment.MIDDLE).SetTextAlignment(TextAlignment.CENTER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetFontColor(ColorConstants.BLACK).SetBorderTop(Border.NO_BORDER).SetFontSize(8);
                table.AddCell(cell);

                document.Add(table);
                // Recipient, route and carrier, then the goods carried.
                document.Add(new Paragraph("DESTINATARIO: " + documento.clienteView.NumeroDocumento + " " + documento.clienteView.RazonSocial + "   FECHA DE EMISIÓN: " + documento.FechaEmision + "   MOTIVO: " + documento.MotivoTraslado).SetFont(fonts).SetFontSize(8));
                document.Add(new Paragraph("PARTIDA: " + documento.LugarPartida + "   LLEGADA: " + documento.LugarLlegaga).SetFont(fonts).SetFontSize(8));
                document.Add(new Paragraph("TRANSPORTISTA: " + documento.RucTransportista + " " + documento.RazonSocialTransportista + "   PLACA: " + documento.NroPlacaVehiculo + "   LICENCIA: " + documento.NumeroLicencia).SetFont(fonts).SetFontSize(8));
                // Five columns weighted 1, 2, 7, 1.5 and 1.5 out of 13, so the description column
                // gets about 54 percent of the width.
                Table bienes = new Table(UnitValue.CreatePercentArray(new float[] { 1f, 2f, 7f, 1.5f, 1.5f })).SetWidth(UnitValue.CreatePercentValue(100));
                // The header texts and, for each item, five strings in the same order are
                // flattened into one sequence. Cells wrap every five, so each item fills exactly
                // one row. Quantity uses the 0.00 format, so 3 prints as 3.00, and an empty
                // listItem leaves only the header row.
                foreach (string texto in new[] { "N°", "CÓDIGO", "DESCRIPCIÓN", "UNID", "CANT" }.Concat(documento.listItem.SelectMany(x => new[] { x.Id.ToString(), x.Codigo, x.Descripcion, x.UnidadMedida, x.Cantidad.ToString("0.00") })))
                {
                    // A null field is printed as an empty cell instead of passing null to
                    // Paragraph.
                    bienes.AddCell(new Cell().Add(new Paragraph(texto ?? string.Empty)).SetFont(fonts).SetFontSize(8));
                }
                document.Add(bienes);
                // Close finishes the PDF and writes it into outputStream. It must come before
                // ToArray, which still works on a closed MemoryStream; otherwise the copied bytes
                // would be incomplete.
                document.Close();
                bytes = outputStream.ToArray();

            }
            return bytes;
        }


        public byte[] ReportInventarioA4(EntidadViewModel documento)
        {
            string iQR = "";
            iQR = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;
            QRCodeTagHelper qRCodeTagHelper = new QRCodeTagHelper();
            byte[] bytes = null;
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {
                bytes = outputStream.ToArray();
            }
            return bytes;
        }
        public byte[] ReportIngresosA4(EntidadViewModel documento)
        {
            string iQR = "";
            iQR = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;
           
            byte[] bytes = null;
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {
                bytes = outputStream.ToArray();
            }
            return bytes;
        }

        public byte[] ReportSalidasA4(EntidadViewModel documento)
        {
            string iQR = "";
            iQR = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;
            QRCodeTagHelper qRCodeTagHelper = new QRCodeTagHelper();
            byte[] bytes = null;
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {



            }
            return bytes;
        }

        public byte[] ReportTransferenciaA4(EntidadViewModel documento)
        {
            string iQR = "";
            iQR = documento.empresaView.NumeroDocumento + "|" + documento.Codigo + "|" + documento.IdDocumento + "|" + documento.MontoImpuesto + "|" + documento.MontoTotal + "|" + documento.FechaEmision;
            QRCodeTagHelper qRCodeTagHelper = new QRCodeTagHelper();
            byte[] bytes = null;
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {



            }
            return bytes;
        }



        /// <summary>
        /// App-relative path of the fallback logo; Logo strips the leading tilde and slash before
        /// joining it to the base directory.
        /// </summary>
        private static string folderPathImg = "~/Content/Image/logo_default.png";

        /// <summary>
        /// The company's logo, or the default logo of the web application when the company has none.
        /// </summary>
        private static ImageData Logo(byte[] logo)
        {
            // For the fallback, TrimStart turns the path into Content/Image/logo_default.png,
            // which is joined to AppDomain's base directory. Any non-null array, even an empty
            // one, goes to ImageDataFactory as raw image bytes.
            return logo != null ? ImageDataFactory.Create(logo) : ImageDataFactory.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folderPathImg.TrimStart('~', '/')));
        }
        /// <summary>
        /// Compares the first bytes of the array with each signature in turn and returns the first
        /// match, or unknown. Take stops at the array's end, so an array shorter than a signature
        /// never matches it, and a null array makes the LINQ calls throw ArgumentNullException.
        /// </summary>
        public ImageFormat GetImageFormat(byte[] bytes)
        {
            var bmp = Encoding.ASCII.GetBytes("BM");     // BMP  
            var gif = Encoding.ASCII.GetBytes("GIF");    // GIF  
            var png = new byte[] { 137, 80, 78, 71 };    // PNG  
            var tiff = new byte[] { 73, 73, 42 };         // TIFF  
            var tiff2 = new byte[] { 77, 77, 42 };         // TIFF  
            var jpeg = new byte[] { 255, 216, 255, 224 }; // jpeg  
            var jpeg2 = new byte[] { 255, 216, 255, 225 }; // jpeg canon  

            // BMP is checked with only two bytes, so any data starting with the ASCII letters BM
            // is reported as bmp before the other signatures are tried.
            if (bmp.SequenceEqual(bytes.Take(bmp.Length)))
                return ImageFormat.bmp;

            if (gif.SequenceEqual(bytes.Take(gif.Length)))
                return ImageFormat.gif;

            if (png.SequenceEqual(bytes.Take(png.Length)))
                return ImageFormat.png;

            if (tiff.SequenceEqual(bytes.Take(tiff.Length)))
                return ImageFormat.tiff;

            if (tiff2.SequenceEqual(bytes.Take(tiff2.Length)))
                return ImageFormat.tiff;

            // Only 255, 216, 255 followed by 224 or 225 counts as JPEG; any other fourth byte
            // falls through to unknown.
            if (jpeg.SequenceEqual(bytes.Take(jpeg.Length)))
                return ImageFormat.jpeg;

            if (jpeg2.SequenceEqual(bytes.Take(jpeg2.Length)))
                return ImageFormat.jpeg;

            return ImageFormat.unknown;
        }
        /// <summary>
        /// bmp is the first member and so the default value of ImageFormat; unknown is what
        /// GetImageFormat returns when no signature matches.
        /// </summary>
        public enum ImageFormat
        {
            bmp,
            jpeg,
            gif,
            tiff,
            png,
            unknown
        }

    }
}
