/*
 * Defines VENTA as a constant that always equals ConceptoConstant.VENTAS.
 */
namespace belriVex.Common
{
    public static class OperacionConstant
    {
        public const string VENTA = ConceptoConstant.VENTAS;
    }
}
