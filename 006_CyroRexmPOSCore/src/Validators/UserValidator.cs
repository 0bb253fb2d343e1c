/*
 * Validates a user and, through RuleForEach, each entry of its Devices collection with a
 * UserDeviceValidator. Device failures are reported alongside the user's own Name and UserName
 * checks.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class UserValidator 
        : BaseFluentValidator<User>
    {
        public UserValidator()
        {
            // NotNull, unlike UserName's NotEmpty, lets an empty Name pass.
            this.RuleFor(user => user.Name)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull);

            this.RuleFor(user => user.UserName)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            this.RuleForEach(user => user.Devices)
                .SetValidator(new UserDeviceValidator());
        }
    }
}
