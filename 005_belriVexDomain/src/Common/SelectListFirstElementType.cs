namespace belriVex.Common
{
    /// <summary>
    /// Primer elemento que WebHelper.ToSelectListItem antepone a la lista: un "--Seleccione--",
    /// un "--Todos--" o un espacio en blanco (todos con valor vacío), o ninguno.
    /// </summary>
    public enum SelectListFirstElementType
    {
        // Sin primer elemento
        None,
        NONE,
        Nothing,
        Ninguno,
        First,
        // "--Seleccione--"
        Select,
        _SELECT,
        Seleccione,
        SELECCIONE,
        Seleccionar,
        Selecionar,
        SeleccioneValueEmpty,
        Mostrar_Seleccionar,
        GeneralSelecione,
        DefaultSelect,
        SingleSelection,
        COMBO,
        Message,
        Name,
        Text,
        Texto,
        Any,
        SelectAny,
        // "--Todos--"
        Todos,
        ALL,
        // Elemento en blanco
        BlankSpace
    }
}
