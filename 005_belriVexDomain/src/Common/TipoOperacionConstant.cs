namespace belriVex.Common
{
    /// <summary>Códigos de TipoOperacion (tabla 12 de SUNAT).</summary>
    public static class TipoOperacionConstant
    {
        public const string TRANSFERENCIA_ALMACENES = "11";
    }
}
