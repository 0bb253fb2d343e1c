/*
 * Checks one device attached to a user: it needs a non-empty name, a non-empty environment name in
 * the form AsEnvName accepts, and a non-null role collection.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
namespace CyroRex.Portos.Core.Validators;

public sealed class UserDeviceValidator : BaseFluentValidator<UserDevice>
{
    public UserDeviceValidator()
    {
        RuleFor(m => m.Name)
            .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

        RuleFor(m => m.EnvName)
            .NotEmpty()
            .AsEnvName();

        RuleFor(m => m.Roles)
            .NotNull();
    }
}
