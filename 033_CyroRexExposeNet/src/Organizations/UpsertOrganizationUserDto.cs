/*
 * Pairs a user id with a set of subdomain ids, which is empty unless given.
 */
using System;
using System.Collections.Immutable;

namespace CyroRex.Expose.Net.Organizations;

public sealed class UpsertOrganizationUserDto
{
    public Guid UserId { get; init; } = default!;

    public IImmutableSet<Guid> SubdomainIds { get; init; } = ImmutableHashSet<Guid>.Empty;
}
