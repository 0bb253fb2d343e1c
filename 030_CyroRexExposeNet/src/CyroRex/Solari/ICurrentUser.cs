using System.Security.Claims;

namespace CyroRex.Solari.Users;

/// <summary>
/// The user of the current request, read from its claims.
/// </summary>
public interface ICurrentUser
{
    Claim[] FindClaims(string claimType);
}
