/*
 * Requires both Name and UserName to be non-empty. Null, empty and whitespace-only strings each
 * fail with the NotEmpty resource message.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class UserInfoValidator 
        : BaseFluentValidator<UserInfo>
    {
        public UserInfoValidator()
        {
            this.RuleFor(m => m.Name)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            this.RuleFor(m => m.UserName)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
