/*
 * Carries a subdomain's data with audit fields from its Guid-keyed base. Environment can only be
 * set at creation, and every other property stays mutable.
 */
using System;

using CyroRex.Metadata;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.Subdomains;

public sealed class SubdomainDto : LastModificationAuditedEntityDto<Guid>
{
	public Net.Environment Environment { get; init; }

	public SubdomainName Name { get; set; }

	public bool HasCustomName { get; set; }

	public DateTimeRangeDto Validity { get; set; }

	public string? Note { get; set; }

	public ReadOnlyMeta? Meta { get; set; }

	public Guid OrganizationId { get; set; }
}
