/*
 * Checks a stored user record: the user name must be non-empty while the name need only be
 * non-null, and UserDeviceValidator checks each device. The feature name is required for virtual
 * users and must be null otherwise.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
namespace CyroRex.Portos.Core.Validators;

public sealed class UserValidator : BaseFluentValidator<User>
{
    public UserValidator()
    {
        RuleFor(user => user.Name)
            .NotNull();

        RuleFor(user => user.UserName)
            .NotEmpty();

        RuleFor(user => user.FeatureName)
            .NotEmpty()
            .When(user => user.IsVirtual);

        RuleFor(user => user.FeatureName)
            .Null()
              .When(user => !user.IsVirtual)
              .WithMessage(ValidationMessages.MustBeNull);


        RuleForEach(user => user.Devices)
            .NotNull()
                .SetValidator(new UserDeviceValidator());

        // Virtual users carry no credentials, so both the password hash and the salt must be null
        // for them.
        RuleFor(user => user.PasswordHash)
            .Null()
                .When(user => user.IsVirtual)
                .WithMessage(ValidationMessages.MustBeNull);

        RuleFor(user => user.Salt)
            .Null()
                .When(user => user.IsVirtual)
                .WithMessage(ValidationMessages.MustBeNull);
    }
}
