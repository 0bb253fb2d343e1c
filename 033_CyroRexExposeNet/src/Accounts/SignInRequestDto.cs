/*
 * Sign-in request payload and its validator; the validator rejects a null or empty user name or
 * password, while IsPersistent is not checked.
 */
using FluentValidation;

namespace CyroRex.Expose.Net.Accounts
{
    public sealed record SignInRequestDto
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsPersistent { get; set; }
    }

    public sealed class SignInRequestValidator : AbstractValidator<SignInRequestDto>
    {
        /// <summary>
        /// Shared instance, so callers need not construct a new validator per request.
        /// </summary>
        public static readonly SignInRequestValidator Instance = new();

        public SignInRequestValidator()
        {
            RuleFor(m => m.UserName)
                .NotEmpty();

            RuleFor(m => m.Password)
                .NotEmpty();
        }
    }
}
