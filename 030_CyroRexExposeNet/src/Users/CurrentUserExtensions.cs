/*
 * Reads the current user's organization identifiers from the values of a fixed claim type, and
 * tests membership by exact comparison with a Guid's default lowercase hyphenated string form.
 */
using CyroRex.Solari.Users;

namespace CyroRex.Expose.Net.Users;

public static class CurrentUserExtensions
{
    public static IReadOnlyCollection<string> GetOrganizationIds(this ICurrentUser self)
    {
        return self.FindClaims("http://www.schemas.cyrorex.sk/ws/2023/03/identity/claims/orgidentifierclaim").Select(i => i.Value).ToList();
    }

    public static bool HasOrganization(this ICurrentUser self, Guid organizationId)
    {
        var orgId = organizationId.ToString();

        return GetOrganizationIds(self).Any(i => i == orgId);
    }
}
