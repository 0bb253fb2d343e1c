/*
 * Transfer shape for an organization subdomain: name, custom flag, optional validity window, note,
 * string metadata and owning organization id, with last-modification audit fields from the base
 * type.
 */
using System;
using System.Collections.Generic;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public sealed class OrganizationSubdomainDto : LastModificationAuditedEntityDto<Guid>
{
    public bool IsCustom { get; set; }

    public DateTime? ValidFrom { get; set; }

    public DateTime? ValidTo { get; set; }

    public string? Note { get; set; }
    
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Starts as an empty dictionary rather than null, so callers can add entries directly.
    /// </summary>
    public Dictionary<string, string> Meta { get; set; } = new();

    public Guid OrganizationId { get; set; }
}
