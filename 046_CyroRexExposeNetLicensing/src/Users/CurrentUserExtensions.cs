/*
 * Reads organization ids from the current user's claims of the organization claim type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Expose.Net.Licensing.Security;
using CyroRex.Solari.Users;

namespace CyroRex.Expose.Net.Licensing.Users;

public static class CurrentUserExtensions
{
    public static IReadOnlyCollection<string> GetOrganizationIds(this ICurrentUser self)
    {
        return self.FindClaims(ClaimTypes.OrganizationIdentifier)
            .Select(i => i.Value)
            .ToList();
    }

    public static bool HasOrganization(this ICurrentUser self, Guid organizationId)
    {
        // Guid.ToString() gives lowercase hyphenated text and the match is ordinal, so a claim
        // written in uppercase or with braces does not match.
        var orgId = organizationId.ToString();

        return self.GetOrganizationIds()
            .Any(i => i == orgId);
    }
}
