/*
 * Declares an empty class with default internal visibility and no members.
 */
namespace belriVex.Repositories.Contracts
{
    class IUtilidadrepository
    {
    }
}
