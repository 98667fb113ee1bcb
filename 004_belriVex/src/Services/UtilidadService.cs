/*
 * Declares an empty internal class, UtilidadService, with no members.
 */
namespace belriVex.Services
{
    class UtilidadService
    {
    }
}
