/*
 * Declares an empty public class, with no members, in the repository contracts namespace.
 */
namespace belriVex.Repositories.Contracts
{
    public class IBancosRepository
    {
    }
}
