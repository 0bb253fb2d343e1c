/*
 * Validates a request to create or update a user, with rules fixed when the constructor runs.
 * Passing an existing user switches on update mode, in which the virtual flag, user name and
 * feature name must equal the stored values; leaving it null applies only the create rules.
 * Virtual users fail unless allowVirtualUser is true, and a virtual user must name a feature while
 * a non-virtual one must leave it null.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using System;
namespace CyroRex.Portos.Core.Validators;

public class UserCreateUpdateContextValidator : BaseFluentValidator<UserCreateUpdateContext>
{
    public UserCreateUpdateContextValidator(User user = null, Boolean allowVirtualUser = false)
    {
        RuleFor(user => user.Name)
          .NotEmpty()
              .WithMessage(ValidationMessages.NotNull);

        RuleFor(user => user.UserName)
          .NotEmpty()
              .WithMessage(ValidationMessages.NotEmpty);

        RuleFor(user => user.IsVirtual)
          .Equal(false)
          .When(_ => !allowVirtualUser);

        RuleFor(user => user.FeatureName)
          .NotEmpty()
              .When(user => user.IsVirtual)
              .WithMessage(ValidationMessages.NotEmpty);

        RuleFor(user => user.FeatureName)
          .Null()
              .When(user => !user.IsVirtual)
              .WithMessage(ValidationMessages.MustBeNull);

        RuleForEach(user => user.Devices)
          .SetValidator(new UserDeviceValidator());

        // A null Password skips the match check, so a request without a new password passes
        // whatever ConfirmPassword holds.
        RuleFor(user => user.Password)
          .Equal(user => user.ConfirmPassword)
              .When(context => context.Password != null)
              .WithMessage(ValidationMessages.PasswordMatch);

        RuleForEach(user => user.Devices)
           .NotNull()
            .SetValidator(new UserDeviceValidator());

        if (user != null)
        {
            RuleFor(m => m.IsVirtual)
              .Equal(user.IsVirtual)
                  .WithMessage(ValidationMessages.ReadOnlyProperty);

            RuleFor(m => m.UserName)
              .Equal(user.UserName)
                  .WithMessage(ValidationMessages.ReadOnlyProperty);

            RuleFor(m => m.FeatureName)
              .Equal(user.FeatureName)
                  .WithMessage(ValidationMessages.ReadOnlyProperty);
        }
    }
}
