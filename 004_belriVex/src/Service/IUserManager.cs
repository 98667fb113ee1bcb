/*
 * Asynchronously resolves an ApplicationUser from a user name and a password.
 */
using System.Threading.Tasks;

namespace belriVex.Service
{
    public interface IUserManager
    {
        Task<ApplicationUser> FindAsync(string userName, string password);
    }
}
