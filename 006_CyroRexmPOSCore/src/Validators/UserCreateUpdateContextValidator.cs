/*
 * Validates user create or update input: the name and user name must be non-empty, each device is
 * checked, and a supplied password must equal its confirmation.
 */
namespace CyroRex.mPOS.Core.Validators;

using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

public sealed class UserCreateUpdateContextValidator : BaseFluentValidator<UserCreateUpdateContext>
{
    public UserCreateUpdateContextValidator()
    {
        RuleFor(user => user.Name).NotEmpty().WithMessage(ValidationMessages.NotNull);
        RuleFor(user => user.UserName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        RuleForEach(user => user.Devices).SetValidator(new UserDeviceValidator());
        // When Password is null the match check is skipped, so ConfirmPassword alone is never
        // validated.
        RuleFor(user => user.Password).Equal(user => user.ConfirmPassword).When(context => context.Password != null).WithMessage(ValidationMessages.PasswordMatch);
        RuleForEach(user => user.Devices).NotNull().SetValidator(new UserDeviceValidator());
    }
}
