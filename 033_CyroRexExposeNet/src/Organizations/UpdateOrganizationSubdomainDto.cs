/*
 * Update payload for an organization subdomain: environment, optional validity range, note and
 * metadata.
 */
using CyroRex.Metadata;

namespace CyroRex.Expose.Net.Organizations;

public sealed class UpdateOrganizationSubdomainDto
{
    public Environment Environment { get; set; } = default!;

    public DateTimeRangeDto? Validity { get; set; }

    public string? Note { get; set; }

    public ReadOnlyMeta? Meta { get; set; }
}
