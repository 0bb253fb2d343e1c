/*
 * Holds the editable fields of a subdomain, where Name and Meta start empty instead of null, while
 * the validity dates and Note may stay unset.
 */
namespace CyroRex.Expose.Net.Licensing.Organizations;

public sealed class CreateUpdateOrganizationSubdomainDto
{
    public bool IsCustom { get; init; }

    public string Name { get; init; } = string.Empty;

    public DateTime? ValidFrom { get; init; }

    public DateTime? ValidTo { get; init; }

    public string? Note { get; init; }

    public Dictionary<string, string> Meta { get; init; } = new();
}
