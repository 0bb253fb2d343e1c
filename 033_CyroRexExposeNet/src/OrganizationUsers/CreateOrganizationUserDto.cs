/*
 * Request that pairs a user id with a set of subdomain ids, so a repeated subdomain id collapses.
 */
using System;
using System.Collections.Immutable;

namespace CyroRex.Expose.Net.OrganizationUsers
{
    public class CreateOrganizationUserDto
    {
        public Guid UserId { get; init; } = default!;

        public IImmutableSet<Guid> SubdomainIds { get; init; } = default!;
    }
}
