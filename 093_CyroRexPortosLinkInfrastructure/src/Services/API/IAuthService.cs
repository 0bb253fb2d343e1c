/*
 * Authentication contract: AuthenticateAsync signs in with a name and password and returns the
 * profile. User exposes the current profile, and LogoutAsync signs out.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface IAuthService
    {
        UserProfileContext User { get; }

        Task<UserProfileContext> AuthenticateAsync(string userName, string password, CancellationToken cancellationToken);

        Task LogoutAsync(CancellationToken cancellationToken);
    }
}
