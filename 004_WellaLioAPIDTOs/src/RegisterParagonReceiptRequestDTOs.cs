/*
 * Covers the paragon variant of receipt registration. The context DTO groups a print section with
 * a RegisterParagonReceiptRequestDTO. Its validator checks Print only when present and requires a
 * valid Request. The request DTO validates itself, then maps ExternalId and its ParagonReceiptDTO
 * into a RegisterParagonReceiptRequest.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterParagonReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterParagonReceiptRequestDTO, ParagonReceiptDTO>
    {
    }

    public sealed class RegisterParagonReceiptRequestContextDTOValidator : Validation.FluentValidator<RegisterParagonReceiptRequestContextDTO>
    {
        public static RegisterParagonReceiptRequestContextDTOValidator Intance { get; } = new RegisterParagonReceiptRequestContextDTOValidator();

        public RegisterParagonReceiptRequestContextDTOValidator()
        {
            // A missing Print passes, because the child validator is skipped for null.
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            RuleFor(m => m.Request).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(RegisterParagonReceiptRequestDTOValidator.Instance);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterParagonReceiptRequestDTO : RegisterReceiptRequestDTO<ParagonReceiptDTO>
    {
        public RegisterParagonReceiptRequest ToRequest()
        {
            // The validator runs before mapping, so the receipt passed on comes from data
            // ParagonReceiptDTOValidator accepted.
            Validation.Validator.EnsureValidity<RegisterParagonReceiptRequestDTOValidator, RegisterParagonReceiptRequestDTO>(this);

            var receipt = Data?.ToReceipt();

            return new RegisterParagonReceiptRequest(ExternalId, receipt);
        }
    }

    public sealed class RegisterParagonReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterParagonReceiptRequestDTO>
    {
        public static RegisterParagonReceiptRequestDTOValidator Instance { get; } = new RegisterParagonReceiptRequestDTOValidator();

        public RegisterParagonReceiptRequestDTOValidator()
        {
            // Data is required on top of the base request rules; Stop keeps the paragon receipt
            // validator from running on null.
            RuleFor(m => m.Data).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(ParagonReceiptDTOValidator.Instance);
        }
    }
}
