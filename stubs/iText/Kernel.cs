// Replacement of iText 7.1's iText.Kernel (colors, fonts, page geometry, PDF writer/document, URI actions, dotted lines)
// for belriVex's ReportSharp reports; the PDF itself is written by iTextSharp.LGPLv2.Core (see Layout.cs).
using System.IO;
using Its = iTextSharp.text;

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal readonly Its.BaseColor Base;
        internal Color(int r, int g, int b) { Base = new Its.BaseColor(r, g, b); }
    }

    public class DeviceGray : Color
    {
        public static readonly DeviceGray BLACK = new DeviceGray(0f);
        private DeviceGray(float gris) : base((int)(gris * 255), (int)(gris * 255), (int)(gris * 255)) { }
    }

    public static class ColorConstants
    {
        public static readonly Color BLACK = new Color(0, 0, 0);
        public static readonly Color WHITE = new Color(255, 255, 255);
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal readonly Its.pdf.BaseFont Base;
        internal PdfFont(Its.pdf.BaseFont baseFont) { Base = baseFont; }
    }

    public static class PdfFontFactory
    {
        /// <summary>A standard-14 font by name ("Times-Roman", "Helvetica-Bold"...) or a TrueType/Type 1 font file path.</summary>
        public static PdfFont CreateFont(string fontProgram)
        {
            return new PdfFont(Its.pdf.BaseFont.CreateFont(fontProgram, Its.pdf.BaseFont.CP1252, Its.pdf.BaseFont.EMBEDDED));
        }
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        internal readonly float Width, Height;
        public Rectangle(float width, float height) { Width = width; Height = height; }
    }

    public class PageSize : Rectangle
    {
        public static readonly PageSize A4 = new PageSize(new Rectangle(595, 842));
        public PageSize(Rectangle box) : base(box.Width, box.Height) { }
    }
}

namespace iText.Kernel.Pdf
{
    public class PdfWriter
    {
        internal readonly Stream Stream;
        internal bool CloseStream = true;
        public PdfWriter(Stream stream) { Stream = stream; }

        /// <summary>Whether closing the document also closes the stream (true by default).</summary>
        public PdfWriter SetCloseStream(bool closeStream)
        {
            CloseStream = closeStream;
            return this;
        }
    }

    public class PdfDocument
    {
        internal readonly PdfWriter Writer;
        public PdfDocument(PdfWriter writer) { Writer = writer; }

        /// <summary>Asks for a tagged (structured) PDF. The writer behind this replacement writes untagged PDF, so this has no effect.</summary>
        public PdfDocument SetTagged() { return this; }
    }
}

namespace iText.Kernel.Pdf.Action
{
    public class PdfAction
    {
        internal readonly string Uri;
        private PdfAction(string uri) { Uri = uri; }
        public static PdfAction CreateURI(string uri) { return new PdfAction(uri); }
    }
}

namespace iText.Kernel.Pdf.Canvas.Draw
{
    public interface ILineDrawer
    {
    }

    public class DottedLine : ILineDrawer
    {
        internal readonly float LineWidth, Gap;
        public DottedLine(float lineWidth, float gap) { LineWidth = lineWidth; Gap = gap; }
    }
}
