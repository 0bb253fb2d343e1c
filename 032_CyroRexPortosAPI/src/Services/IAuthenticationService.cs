/*
 * Authentication contract: logging in from a request to an AuthResult, reading a user's profile,
 * exchanging a refresh request for a new result, and logging a user out, all asynchronous and
 * cancellable.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Services
{
    public interface IAuthenticationService
    {
        Task<AuthResult> LogIn(LogInRequest request, CancellationToken cancellationToken);

        Task<UserProfileContext> GetProfile(UserIdentity user, CancellationToken cancellationToken);

        Task<RefreshTokenResult> Refresh(RefreshTokenRequest request, CancellationToken cancellationToken);

        Task LogOut(UserIdentity user, CancellationToken cancellationToken);
    }
}
