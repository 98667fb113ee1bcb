
/*
 * Declares an empty internal class, with no members, in the contracts namespace.
 */
namespace belriVex.Services.Contratos
{
    internal class IUtilidadService
    {
    }
}
