namespace belriVex.Common
{
    /// <summary>Valores de las columnas Estado / EstadoBaja.</summary>
    public static class EstadoConstante
    {
        public const string ACTIVO = "A";
        public const string INACTIVO = "I";
    }
}
