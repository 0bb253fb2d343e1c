/*
 * Carries a user's data, including string metadata pairs and permission names, on top of the
 * full-audited aggregate root DTO keyed by Guid.
 */
using System;
using System.Collections.Generic;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.Licensing.Users;

public class UserDto : FullAuditedAggregateRootDto<Guid>
{
	public string UserName { get; set; }

	public string FirstName { get; set; }

	public string LastName { get; set; }

	public string Email { get; set; }

	public Dictionary<string, string> Meta { get; set; }

	public string[] Permissions { get; set; }
}
