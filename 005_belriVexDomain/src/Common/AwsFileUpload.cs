using System.IO;

namespace belriVex.Common
{
    /// <summary>Archivo a subir o descargar del almacenamiento (AWS S3, Azure o disco).</summary>
    public class AwsFileUpload
    {
        public string Filename { get; set; }
        /// <summary>Carpeta (RutasDocumento).</summary>
        public string Ruta { get; set; }
        /// <summary>RUC de la empresa dueña del archivo.</summary>
        public string NroDocumento { get; set; }
        /// <summary>Si es verdadero el archivo va a la raíz general y no a la carpeta de la empresa.</summary>
        public bool RutaGeneral { get; set; }
        public Stream Stream { get; set; }
        public string ContentType { get; set; }
        /// <summary>Contenido descargado.</summary>
        public byte[] File { get; set; }
    }
}
