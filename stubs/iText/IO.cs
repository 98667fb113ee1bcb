// Replacement of iText 7.1's iText.IO (font name constants, image loading) for belriVex's ReportSharp reports;
// images (PNG, JPEG, GIF, BMP, TIFF) are read by iTextSharp.LGPLv2.Core.
using System;
using Its = iTextSharp.text;

namespace iText.IO.Font
{
    /// <summary>Older names of the standard fonts (obsolete in iText 7.1, still used by ReportSharp.BoletaA4).</summary>
    public static class FontConstants
    {
        public const string TIMES_ROMAN = "Times-Roman";
        public const string TIMES_BOLD = "Times-Bold";
    }
}

namespace iText.IO.Font.Constants
{
    public static class StandardFonts
    {
        public const string TIMES_ROMAN = "Times-Roman";
        public const string TIMES_BOLD = "Times-Bold";
    }
}

namespace iText.IO.Image
{
    public class ImageData
    {
        internal readonly Its.Image Image;
        internal ImageData(Its.Image image) { Image = image; }
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(byte[] bytes) { return new ImageData(Its.Image.GetInstance(bytes)); }

        public static ImageData Create(string filename) { return new ImageData(Its.Image.GetInstance(filename)); }

        /// <summary>Reads the image from the URL (an HTTP GET for http/https).</summary>
        public static ImageData Create(Uri url) { return new ImageData(Its.Image.GetInstance(url)); }
    }
}
