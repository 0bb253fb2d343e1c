/*
 * Contract for signing a user in from a name-and-password request, returning an access token, and
 * for signing a claims principal out.
 */
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.Accounts
{
    public interface IAccountService
    {
        Task<SignInResultDto> SignInAsync(SignInRequestDto request, CancellationToken cancellationToken = default);

        Task SignOutAsync(ClaimsPrincipal user, CancellationToken cancellationToken = default);
    }
}
