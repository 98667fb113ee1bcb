namespace belriVex.Common
{
    /// <summary>Códigos de la tabla EstadoOperacion.</summary>
    public static class EstadoOperacionConstant
    {
        public const string APROBADO = "A";
        public const string PENDIENTE = "P";
    }
}
