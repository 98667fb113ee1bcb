using System.IO;
using belriVex.Common;
using belriVex.Transport.ViewModel;

namespace belriVex.Services.ITextReport
{
  public partial class  ReportSharp
    {
        /// <summary>
        /// Always returns a non-null byte array; documento is never read.
        /// </summary>
        public byte[] ReportBoletaA5(EntidadViewModel documento)
        {
            var qrtag = new QRCodeTagHelper();
            byte[] fileBytes = null;

            using (MemoryStream memoryStream = new MemoryStream())
            {
            

                // Nothing is written to the stream, so ToArray returns an empty array, not null.
                fileBytes = memoryStream.ToArray();

            }

            return fileBytes;

        }
    }
}
