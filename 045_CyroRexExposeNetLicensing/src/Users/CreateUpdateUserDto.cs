/*
 * Defines input for creating or updating a user and a FluentValidation validator for it. The
 * validator always requires a non-empty UserName, checks Email only when one is given, and rejects
 * null or empty permission entries. When options are passed, it can also require UserName to equal
 * a fixed value.
 */
using System.Collections.Generic;
using FluentValidation;
using CyroRex.Settings;

namespace CyroRex.Expose.Net.Licensing.Users;

public class CreateUpdateUserDto
{
	public string UserName { get; init; }

	public string FirstName { get; init; }

	public string LastName { get; init; }

	public string Email { get; init; }

	public Dictionary<string, string> Meta { get; init; }

	public string[] Permissions { get; init; }
}

public class CreateUpdateUserDtoValidatorOptions
{
	public Optional<string> UserName { get; init; }
}

public class CreateUpdateUserDtoValidator : AbstractValidator<CreateUpdateUserDto>
{
	public CreateUpdateUserDtoValidator(CreateUpdateUserDtoValidatorOptions options = null)
	{
		RuleFor(m => m.UserName)
			.NotEmpty();

		RuleFor(m => m.Email)
			.EmailAddress()
			.When(m => m.Email is not null);

		RuleForEach(m => m.Permissions)
			.NotNull()
			.NotEmpty();

		if (options is not null)
		{
			// Applies only when the options carry a user name; for example, options holding
			// "alice" make input "bob" fail.
			RuleFor(m => m.UserName)
				.Equal(options.UserName.Value)
				.When(_ => options.UserName.HasValue);
		}
	}
}
