/*
 * Requires a non-empty name and user name on user info.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
namespace CyroRex.Portos.Core.Validators;

public sealed class UserInfoValidator : BaseFluentValidator<UserInfo>
{
    /// <summary>
    /// A shared ready-built instance, so callers need not rebuild the two rules each time.
    /// </summary>
    public static readonly UserInfoValidator Instance = new();


    public UserInfoValidator()
    {
        RuleFor(m => m.Name)
          .NotEmpty()
              .WithMessage(ValidationMessages.NotEmpty);

        RuleFor(m => m.UserName)
           .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);
    }
}
