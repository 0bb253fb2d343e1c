/*
 * Finds a user by user name asynchronously; the result can be null.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.API.Users
{
    public interface IUserStore
    {
        Task<User?> FindByUserNameAsync(string userName, 
            CancellationToken cancellationToken = default);
    }
}
