/*
 * Links one user to one organization by their Guid identifiers.
 */
using System;

namespace CyroRex.Expose.Net.Licensing.UsersOrganizations;

public class CreateOrganizationUserDto
{
	public Guid UserId { get; init; }

	public Guid OrganizationId { get; init; }
}
