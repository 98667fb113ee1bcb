// Stands for belriVex.Common.QRCodeTagHelper (missing from the repository): the QR code printed on the electronic
// documents (QRCoder, PNG) and the product bar code of BienAlmacenController.BarCode (ZXing.Net, CODE 128, JPEG).
using System.Drawing.Imaging;
using System.IO;
using QRCoder;
using ZXing;
using ZXing.Common;

namespace belriVex.Common
{
    public class QRCodeTagHelper
    {
        /// <summary>
        /// PNG of the QR code of the text: error correction level Q, 2 pixels per module with the 4-module quiet zone,
        /// so a PDF report shows it at about 2 points per module.
        /// </summary>
        public byte[] GenerateQRCodeImageBinary(string texto)
        {
            using (var generador = new QRCodeGenerator())
            using (var datos = generador.CreateQrCode(texto ?? string.Empty, QRCodeGenerator.ECCLevel.Q))
            {
                return new PngByteQRCode(datos).GetGraphic(2);
            }
        }

        /// <summary>JPEG of the CODE 128 bar code of the code, with the code printed under the bars.</summary>
        public byte[] GenerateBarCodeImage(string codigo)
        {
            var escritor = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = 300, Height = 100, Margin = 10 }
            };
            using (var imagen = escritor.Write(codigo))
            using (var salida = new MemoryStream())
            {
                imagen.Save(salida, ImageFormat.Jpeg);
                return salida.ToArray();
            }
        }
    }
}
