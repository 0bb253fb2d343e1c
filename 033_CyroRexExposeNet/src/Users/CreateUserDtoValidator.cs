/*
 * Builds the FluentValidation rules for a CreateUserDto, reached through the shared Instance:
 * UserName is required, FirstName, LastName and Email are checked only when not null, and the
 * password and access key only when their Optional carries a value.
 */
using FluentValidation;
using FluentValidation.Validators;
using CyroRex.Settings;
using CyroRex.Solari.DependencyInjection;

namespace CyroRex.Expose.Net.Users;

/// <summary>
/// Represents a validator for a <see cref="CreateUserDto" />.
/// </summary>
[DisableConventionalRegistration]
public sealed class CreateUserDtoValidator
    : AbstractValidator<CreateUserDto>
{
    /// <summary>
    /// The shared instance of this <see cref="CreateUserDtoValidator" />.
    /// </summary>
    public static readonly CreateUserDtoValidator Instance = new();

    /// <inheritdoc cref="CreateUserDtoValidator" />
    public CreateUserDtoValidator()
    {
        this.RuleFor(m => m.UserName)
            .NotEmpty()
            .MaximumLength(48);

        // When covers both rules above it, so null skips them but an empty string still fails
        // NotEmpty.
        this.RuleFor(m => m.FirstName)
            .NotEmpty()
            .MaximumLength(32)
            .When(m => m.FirstName is not null);

        this.RuleFor(m => m.LastName)
            .NotEmpty()
            .MaximumLength(32)
            .When(m => m.LastName is not null);

        // HasValue gates only the child validator, so an unset key is skipped while an explicitly
        // set null is still validated.
        this.RuleFor(m => m.AccessKey)
            .ForValue(v => v.SetValidator(new UserAccessKeyValidator<Optional<string?>>(minLength: 16, maxLength: 64))
                .When(x => x.HasValue));

        this.RuleFor(m => m.PlainTextPassword)
            .ForValue(v => v.SetValidator(new UserPasswordValidator<Optional<string?>>(minLength: 8, maxLength: 1024))
                .When(x => x.HasValue));

        // AspNetCoreCompatible mode only checks for a single @ that is neither first nor last.
        this.RuleFor(m => m.Email)
            .EmailAddress(EmailValidationMode.AspNetCoreCompatible)
            .When(m => m.Email is not null);

        // A null, default or empty Permissions value fails.
        this.RuleFor(m => m.Permissions)
            .NotEmpty();
    }
}
