namespace belriVex.Common
{
    /// <summary>Permiso de lectura/escritura habilitado en RolMenu ("1"; "0" deshabilitado).</summary>
    public static class HabilitadoConstante
    {
        public const string HABILITADO = "1";
    }
}
