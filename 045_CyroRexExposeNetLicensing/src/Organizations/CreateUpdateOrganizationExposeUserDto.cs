/*
 * Holds input for creating or updating an organization's expose user, whose ExposeUserId may be
 * null, and options carrying an optional existing expose user id.
 */
using System;
using FluentValidation;
using CyroRex.Settings;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public class CreateUpdateOrganizationExposeUserDto
{
	public long? ExposeUserId { get; init; }

	public string Name { get; init; }

	public string AuthToken { get; init; }

	public Guid UserId { get; init; }
}

public class CreateUpdateOrganizationExposeUserDtoValidatorOptions
{
	public Optional<long?> ExistingExposeUserId { get; init; }
}
