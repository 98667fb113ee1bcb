using System.IO;
using belriVex.Common;
using belriVex.Transport.ViewModel;

namespace belriVex.Services.ITextReport
{
    public partial class ReportSharp
    {
        /// <summary>
        /// A5 invoice, written like ReportBoletaA5: always returns a non-null byte array and
        /// documento is never read.
        /// </summary>
        public byte[] ReportFacturaA5(EntidadViewModel documento)
        {
            var qrtag = new QRCodeTagHelper();
            byte[] fileBytes = null;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                fileBytes = memoryStream.ToArray();
            }

            return fileBytes;
        }
    }
}
