/*
 * Provides the invoice variant of receipt registration. The context DTO carries a print section
 * and a RegisterInvoiceReceiptRequestDTO. Its validator checks Print only when present and
 * requires a valid Request. The request DTO validates itself, then maps ExternalId and its
 * InvoiceReceiptDTO into a RegisterInvoiceReceiptRequest.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterInvoiceReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterInvoiceReceiptRequestDTO, InvoiceReceiptDTO>
    {
    }

    public sealed class RegisterInvoiceReceiptRequestContextDTOValidator : Validation.FluentValidator<RegisterInvoiceReceiptRequestContextDTO>
    {
        public static RegisterInvoiceReceiptRequestContextDTOValidator Intance { get; } = new RegisterInvoiceReceiptRequestContextDTOValidator();

        public RegisterInvoiceReceiptRequestContextDTOValidator()
        {
            // A null Print is skipped by the child validator, so only supplied print settings are
            // checked.
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            RuleFor(m => m.Request).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(RegisterInvoiceReceiptRequestDTOValidator.Instance);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterInvoiceReceiptRequestDTO : RegisterReceiptRequestDTO<InvoiceReceiptDTO>
    {
        public RegisterInvoiceReceiptRequest ToRequest()
        {
            // Checks the DTO with its own validator first, so ToReceipt only runs on data
            // InvoiceReceiptDTOValidator has passed.
            Validation.Validator.EnsureValidity<RegisterInvoiceReceiptRequestDTOValidator, RegisterInvoiceReceiptRequestDTO>(this);

            var receipt = Data?.ToReceipt();

            return new RegisterInvoiceReceiptRequest(ExternalId, receipt);
        }
    }

    public sealed class RegisterInvoiceReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvoiceReceiptRequestDTO>
    {
        public static RegisterInvoiceReceiptRequestDTOValidator Instance { get; } = new RegisterInvoiceReceiptRequestDTOValidator();

        public RegisterInvoiceReceiptRequestDTOValidator()
        {
            // Adds a required Data rule to the inherited request rules; Stop prevents the receipt
            // validator from seeing null.
            RuleFor(m => m.Data).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(InvoiceReceiptDTOValidator.Instance);
        }
    }
}
