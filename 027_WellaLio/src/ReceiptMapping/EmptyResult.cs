/*
 * Validates credential DTOs: a supplied user name must be non-empty, and Password must agree with
 * the HasPassword flag.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace ReceiptMapping {
    internal sealed class EmptyResult : FluentValidator<CredentialsDTO> {
        private static readonly EmptyResult _instance = new EmptyResult();

        public EmptyResult() {
            RuleFor(s => s.UserName)
                .NotEmpty()
                .When(s => s.UserName != null);
            // If HasPassword is true, the password must be non-empty; if it is false, the next
            // rule requires null; if it is null, neither rule applies.
            RuleFor(s => s.Password)
                .NotEmpty()
                .When(s => s.HasPassword ?? false);
            RuleFor(s => s.Password)
                .Null()
                .When(s => s.HasPassword == false);
        }

        public static EmptyResult Instance => _instance;

    }
}
