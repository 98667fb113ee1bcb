namespace belriVex.Transport
{
    /// <summary>Valor de "editAction" en los formularios de Campaña ("1" nuevo, "2" edición).</summary>
    public static class FormEditMode
    {
        public const string Insert = "1";
        public const string Modify = "2";
    }

    /// <summary>Valor de "editAction" en los formularios de Bancos y Asientos ("1" nuevo, "2" edición).</summary>
    public static class EditAction
    {
        public const string nuevo = "1";
        public const string editar = "2";
    }

    /// <summary>Estado de una guía frente al servicio de envío (EstadoLetra); A = aceptado.</summary>
    public enum EnumStatusServicio
    {
        A
    }

    /// <summary>Texto mostrado para el estado de un sorteo ("P" pendiente, "C" finalizado).</summary>
    public static class EstadoSorteo
    {
        public const string PENDIENTE = "PENDIENTE";
        public const string FINALIZADO = "FINALIZADO";
    }

    /// <summary>Texto de cada nivel de calificación de un producto (orden 1 a 5).</summary>
    public static class NivelCalificacion
    {
        public const string MUY_BUENO = "MUY BUENO";
        public const string BUENO = "BUENO";
        public const string REGULAR = "REGULAR";
        public const string MALO = "MALO";
        public const string MUY_MALO = "MUY MALO";
    }
}
