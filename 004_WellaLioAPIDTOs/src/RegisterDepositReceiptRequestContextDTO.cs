/*
 * Wires the deposit receipt request into the shared context shape and validates it. The print
 * section is checked only when present, and the request must be non-null and pass
 * RegisterDepositReceiptRequestDTOValidator.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterDepositReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterDepositReceiptRequestDTO, DepositReceiptDTO>
    {
    }

    public sealed class RegisterDepositReceiptRequestContextDTOValidator : Validation.FluentValidator<RegisterDepositReceiptRequestContextDTO>
    {
        public static RegisterDepositReceiptRequestContextDTOValidator Intance { get; } = new RegisterDepositReceiptRequestContextDTOValidator();

        public RegisterDepositReceiptRequestContextDTOValidator()
        {
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            // Stop lets the nested validator run only once Request is known to be non-null.
            RuleFor(m => m.Request).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(RegisterDepositReceiptRequestDTOValidator.Instance);
        }
    }
}
