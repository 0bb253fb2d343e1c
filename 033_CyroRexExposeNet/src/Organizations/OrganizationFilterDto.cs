/*
 * Organization filter criteria, each wrapped in Optional so it can be left unset; Id and
 * SubdomainName hold several values.
 */
using System;
using System.Collections.Immutable;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Settings;

namespace CyroRex.Expose.Net.Organizations;

public sealed record OrganizationFilterDto
{
    public Optional<Guid[]> Id { get; set; }

    public Optional<IImmutableSet<SubdomainName>> SubdomainName { get; set; }

    public Optional<bool> IsDefault { get; set; }

    public Optional<string> Search { get; set; }
}
