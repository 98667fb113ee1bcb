using System.IO;
using belriVex.Common;
using belriVex.Transport.ViewModel;

namespace belriVex.Services.ITextReport
{
  public partial class  ReportSharp
    {
        /// <summary>
        /// The boleta of ReportBoletaA4 laid out on an A5 page (420 x 595 points).
        /// </summary>
        public byte[] ReportBoletaA5(EntidadViewModel documento)
        {
            return ReportBoletaA4(documento, new iText.Kernel.Geom.PageSize(new iText.Kernel.Geom.Rectangle(420, 595)));
        }
    }
}
