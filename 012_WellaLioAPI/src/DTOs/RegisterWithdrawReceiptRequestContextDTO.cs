/*
 * Binds a withdraw receipt registration context, with optional print settings and a required
 * withdraw request, and defines the validator that checks both parts of it.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data.Validation;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterWithdrawReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterWithdrawReceiptRequestDTO, WithdrawReceiptDTO>
    {
    }

    public sealed class RegisterWithdrawReceiptRequestContextDTOValidator : FluentValidator<RegisterWithdrawReceiptRequestContextDTO>
    {
        public static RegisterWithdrawReceiptRequestContextDTOValidator Intance { get; } = new RegisterWithdrawReceiptRequestContextDTOValidator();

        public RegisterWithdrawReceiptRequestContextDTOValidator()
        {
            RuleFor(m => m.Print).SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);
            // With StopOnFirstFailure, a null Request yields only the NotNull error, so the
            // withdraw request validator is never handed null.
            RuleFor(m => m.Request).Cascade(CascadeMode.StopOnFirstFailure).NotNull().SetValidator(RegisterWithdrawReceiptRequestDTOValidator.Instance);
        }
    }
}
