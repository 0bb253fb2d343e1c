/*
 * Validates a receipt request context by handing Print and Request to their own validators.
 * FluentValidation skips each child validator when its property is null.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterReceiptRequestContextDTOValidator : FluentValidator<RegisterReceiptRequestContextDTO>
    {
        public RegisterReceiptRequestContextDTOValidator()
        {
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            // RegisterRequestDTOValidator picks its nested rules from the runtime type of
            // Request.Data.
            RuleFor(m => m.Request)
                .SetValidator(RegisterRequestDTOValidator.Instance);
        }
    }
}
