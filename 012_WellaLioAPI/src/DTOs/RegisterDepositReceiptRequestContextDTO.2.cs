/*
 * Binds a withdraw-free deposit receipt registration context, with optional print settings and a
 * required deposit request, and defines the validator that checks both parts of it.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterDepositReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterDepositReceiptRequestDTO, DepositReceiptDTO>
    {
    }

    public sealed class RegisterDepositReceiptRequestContextDTOValidator : FluentValidator<RegisterDepositReceiptRequestContextDTO>
    {
        public static RegisterDepositReceiptRequestContextDTOValidator Intance { get; } = new RegisterDepositReceiptRequestContextDTOValidator();

        public RegisterDepositReceiptRequestContextDTOValidator()
        {
            RuleFor(m => m.Print).SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);
            // With StopOnFirstFailure, a null Request yields only the NotNull error, so the
            // deposit request validator is never handed null.
            RuleFor(m => m.Request).Cascade(CascadeMode.StopOnFirstFailure).NotNull().SetValidator(RegisterDepositReceiptRequestDTOValidator.Instance);
        }
    }
}
