/*
 * Fluent validation rules for UserCredentialsDto, rejecting an empty or missing user name or
 * device name with the shared NotEmpty message.
 */
using FluentValidation;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.API.Core.Validators
{
    internal class UserCredentialsDtoValidator : BaseFluentValidator<UserCredentialsDto>
    {
        /// <summary>
        /// One shared validator that each UserCredentialsDto passes to its ValidationObject base
        /// constructor.
        /// </summary>
        public static UserCredentialsDtoValidator Instance { get; } = new UserCredentialsDtoValidator();

        public UserCredentialsDtoValidator()
        {
            RuleFor(m => m.UserName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
            RuleFor(m => m.DeviceName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
