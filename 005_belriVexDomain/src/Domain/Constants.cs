namespace belriVex.Domain
{
    /// <summary>Texto del estado de envío de un comprobante a SUNAT.</summary>
    public static class EstadoTextoSunat
    {
        public const string PENDIENTE = "PENDIENTE";
        public const string ENVIADO = "ENVIADO";
        public const string RECHAZADO = "RECHAZADO";
        public const string ACEPTADO = "ACEPTADO";
        public const string ANULADO = "ANULADO";
        public const string ERRADO = "ERRADO";
    }

    /// <summary>Texto del estado de vencimiento de un producto (BienControl).</summary>
    public static class EstadoProducto
    {
        public const string EXPIRADO = "EXPIRADO";
        public const string VIGENTE = "VIGENTE";
        public const string POR_VENCER = "POR VENCER";
    }

    /// <summary>Importado con "using static" por BienAlmacenService; ningún miembro se usa.</summary>
    public static class CommonConstants
    {
    }
}
