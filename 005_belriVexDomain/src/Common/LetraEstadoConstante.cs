namespace belriVex.Common
{
    /// <summary>Texto mostrado para cada EstadoConstante.</summary>
    public static class LetraEstadoConstante
    {
        public const string ACTIVO = "ACTIVO";
        public const string INACTIVO = "INACTIVO";
    }
}
