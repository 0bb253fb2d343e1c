using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace WellaLio.API.Authentication
{
    /// <summary>
    /// The scheme used while authentication is off: it authenticates nobody and fails nobody, so the
    /// request goes on anonymously and the authorization handler decides.
    /// </summary>
    public sealed class NoResultAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public NoResultAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
            : base(options, logger, encoder)
        {
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync() => Task.FromResult(AuthenticateResult.NoResult());
    }
}
