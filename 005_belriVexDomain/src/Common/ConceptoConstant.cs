namespace belriVex.Common
{
    /// <summary>Concepto de operación de una orden de venta o nota.</summary>
    public static class ConceptoConstant
    {
        public const string VENTAS = "V";
        public const string NOTA_CREDITO = "NC";
        public const string NOTA_DEBITO = "ND";
    }
}
