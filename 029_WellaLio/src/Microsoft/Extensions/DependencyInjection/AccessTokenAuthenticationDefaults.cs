using Microsoft.AspNetCore.Authentication;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Default values for authentication.
/// </summary>
public static class AccessTokenAuthenticationDefaults
{
    /// <summary>
    /// The value of the generated <see cref="AuthenticationScheme.Name"/> property.
    /// </summary>
    public const string AuthenticationScheme = "AccessToken";
}
