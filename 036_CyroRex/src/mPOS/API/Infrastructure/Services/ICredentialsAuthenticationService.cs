/*
 * Checks user credentials asynchronously and yields a user profile context for the authenticated
 * user.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.mPOS.API.Infrastructure.Services
{
    public interface ICredentialsAuthenticationService
    {
        Task<UserProfileContext> Authenticate(UserCredentials credentials, CancellationToken cancellationToken);   
    }
}
