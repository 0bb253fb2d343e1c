/*
 * Covers the invalid-receipt variant of receipt registration. The context DTO couples a print
 * section with a RegisterInvalidReceiptRequestDTO. Its validator checks Print only when present
 * and requires a valid Request. The request DTO validates itself and then maps ExternalId and its
 * InvalidReceiptDTO into a RegisterInvalidReceiptRequest.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterInvalidReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterInvalidReceiptRequestDTO, InvalidReceiptDTO>
    {
    }

    public sealed class RegisterInvalidReceiptRequestContextDTOValidator : Validation.FluentValidator<RegisterInvalidReceiptRequestContextDTO>
    {
        public static RegisterInvalidReceiptRequestContextDTOValidator Intance { get; } = new RegisterInvalidReceiptRequestContextDTOValidator();

        public RegisterInvalidReceiptRequestContextDTOValidator()
        {
            // A null Print skips this child validator, so printing settings are optional for this
            // request.
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            RuleFor(m => m.Request).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(RegisterInvalidReceiptRequestDTOValidator.Instance);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterInvalidReceiptRequestDTO : RegisterReceiptRequestDTO<InvalidReceiptDTO>
    {
        public RegisterInvalidReceiptRequest ToRequest()
        {
            // Runs the request's own validator before any mapping, so ToReceipt only sees data
            // that passed InvalidReceiptDTOValidator.
            Validation.Validator.EnsureValidity<RegisterInvalidReceiptRequestDTOValidator, RegisterInvalidReceiptRequestDTO>(this);

            var receipt = Data?.ToReceipt();

            return new RegisterInvalidReceiptRequest(ExternalId, receipt);
        }
    }

    public sealed class RegisterInvalidReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvalidReceiptRequestDTO>
    {
        public static RegisterInvalidReceiptRequestDTOValidator Instance { get; } = new RegisterInvalidReceiptRequestDTOValidator();

        public RegisterInvalidReceiptRequestDTOValidator()
        {
            // Extends the base request rules with a required Data; Stop avoids running
            // InvoiceReceipt-level checks on null.
            RuleFor(m => m.Data).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(InvalidReceiptDTOValidator.Instance);
        }
    }
}
