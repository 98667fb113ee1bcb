namespace belriVex.Common
{
    /// <summary>Carpetas donde se guardan los archivos de cada empresa (almacenamiento local, S3 o Azure).</summary>
    public static class RutasDocumento
    {
        public const string ARCHIVOS = "ARCHIVOS";
        public const string CERTIFICADO = "CERTIFICADO";
        public const string LOGO = "LOGO";
        public const string DOCUMENTOS = "DOCUMENTOS";
        public const string CDR = "CDR";
        public const string TRAMA_FIRMADO = "TRAMA_FIRMADO";
        public const string TRAMA_SIN_FIRMA = "TRAMA_SIN_FIRMA";
    }
}
