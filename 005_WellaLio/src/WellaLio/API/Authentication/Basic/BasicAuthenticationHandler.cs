using System;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using WellaLio.API.Users;

namespace WellaLio.API.Authentication.Basic
{
    /// <summary>
    /// The Basic scheme authenticates whenever the API's scheme selection picks it, which happens
    /// only while authentication is enabled in the settings.
    /// </summary>
    public class BasicAuthenticationOptions : ApiAuthenticationOptions
    {
        public BasicAuthenticationOptions()
        {
            Enabled = true;
        }
    }

    /// <summary>
    /// HTTP Basic authentication (RFC 7617) against the users of the API configuration. A request
    /// without credentials gets no result; a challenge answers 401 as problem details, with the
    /// scheme in WWW-Authenticate.
    /// </summary>
    public sealed class BasicAuthenticationHandler : ApiAuthenticationHandler<BasicAuthenticationOptions>
    {
        private readonly UserManager _userManager;

        public BasicAuthenticationHandler(
            IOptionsMonitor<BasicAuthenticationOptions> optionsMonitor,
            ILoggerFactory loggerFactory,
            UrlEncoder urlEncoder,
            ISystemClock systemClock,
            UserManager userManager)
            : base(optionsMonitor, loggerFactory, urlEncoder, systemClock)
        {
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync(BasicAuthenticationOptions options)
        {
            string authorization = Request.Headers.Authorization;
            // A missing header or another scheme gives no result, so other schemes can still
            // authenticate the request. The scheme name is compared ignoring case.
            if (string.IsNullOrEmpty(authorization) ||
                !AuthenticationHeaderValue.TryParse(authorization, out var header) ||
                !string.Equals(header.Scheme, BasicAuthenticationDefaults.AuthenticationScheme, StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateResult.NoResult();
            }

            string credentials;
            try
            {
                // A missing parameter decodes to empty credentials, which then fail for lacking a
                // colon. Text that is not Base64 lands in the catch below.
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter ?? string.Empty));
            }
            catch (FormatException)
            {
                return AuthenticateResult.Fail("Invalid Basic authentication header.");
            }

            // Splits at the first colon, so the password may contain colons and the user name may
            // not. For example, "bob:a:b" gives user "bob" and password "a:b".
            var separator = credentials.IndexOf(':');
            if (separator < 0)
                return AuthenticateResult.Fail("Invalid Basic authentication header.");

            // The lookup is cancelled when the client aborts the request.
            var user = await _userManager.FindByCredentialsAsync(credentials[..separator], credentials[(separator + 1)..], Context.RequestAborted).ConfigureAwait(false);
            if (user is null)
                return AuthenticateResult.Fail("Invalid user name or password.");

            return AuthenticateResult.Success(new AuthenticationTicket(CreatePrincipal(user), Scheme.Name));
        }

        protected override Task HandleChallengeAsync(AuthenticationProperties properties) =>
            throw new AuthenticationException("Authentication required.", Scheme.Name);
    }
}
