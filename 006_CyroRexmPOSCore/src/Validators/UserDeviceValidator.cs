/*
 * Declares the rules for a user device in the constructor: Name and EnvName must be non-empty,
 * EnvName must also pass its own format validator, and Roles and Preferences go through the
 * not-null validator.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class UserDeviceValidator 
        : BaseFluentValidator<UserDevice>
    {
        public UserDeviceValidator()
        {
            this.RuleFor(m => m.Name)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            // This chain has no WithMessage, so an empty EnvName reports FluentValidation's
            // default NotEmpty message instead of the project resource.
            this.RuleFor(m => m.EnvName)
                .NotEmpty()
                .SetValidator(new EnvNamePropertyValidator());

            this.RuleFor(m => m.Roles)
                .SetValidator(new NotNullPropertyValidator());

            this.RuleFor(m => m.Preferences)
                .SetValidator(new NotNullPropertyValidator());
        }
    }
}
