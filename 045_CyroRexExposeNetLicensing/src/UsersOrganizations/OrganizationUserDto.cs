/*
 * Represents a user-to-organization link, inheriting the creation-audited entity DTO keyed by
 * Guid.
 */
using System;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.Licensing.UsersOrganizations;

public class OrganizationUserDto : CreationAuditedEntityDto<Guid>
{
	public Guid UserId { get; set; }

	public Guid OrganizationId { get; set; }
}
