/*
 * Requires both the user name and the password to be non-empty: null, empty and whitespace-only
 * strings all fail.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class CredentialsDTOValidator : FluentValidator<CredentialsDTO>
    {
        public static CredentialsDTOValidator Instance { get; } = new CredentialsDTOValidator();

        public CredentialsDTOValidator()
        {
            RuleFor(m => m.UserName).NotEmpty();
            RuleFor(m => m.Password).NotEmpty();
        }
    }
}
