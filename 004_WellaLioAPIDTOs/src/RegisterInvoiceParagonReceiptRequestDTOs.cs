/*
 * Handles the invoice-paragon variant of receipt registration. The context DTO joins an optional
 * print section with a RegisterInvoiceParagonReceiptRequestDTO, and its validator chains the
 * shared print validator with the request validator. The request DTO checks itself through
 * RegisterInvoiceParagonReceiptRequestDTOValidator and then maps ExternalId and its
 * InvoiceParagonReceiptDTO into a RegisterInvoiceParagonReceiptRequest.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterInvoiceParagonReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterInvoiceParagonReceiptRequestDTO, InvoiceParagonReceiptDTO>
    {
    }

    public sealed class RegisterInvoiceParagonReceiptRequestContextDTOValidator : Validation.FluentValidator<RegisterInvoiceParagonReceiptRequestContextDTO>
    {
        public static RegisterInvoiceParagonReceiptRequestContextDTOValidator Intance { get; } = new RegisterInvoiceParagonReceiptRequestContextDTOValidator();

        public RegisterInvoiceParagonReceiptRequestContextDTOValidator()
        {
            // Print has no NotNull rule, so omitting it passes; when present, the printer name
            // must be Pos, Pdf or Email.
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            // Request is mandatory; Stop keeps a null Request from reaching the nested validator.
            RuleFor(m => m.Request).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(RegisterInvoiceParagonReceiptRequestDTOValidator.Instance);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterInvoiceParagonReceiptRequestDTO : RegisterReceiptRequestDTO<InvoiceParagonReceiptDTO>
    {
        public RegisterInvoiceParagonReceiptRequest ToRequest()
        {
            // Validation precedes conversion, so the receipt built below comes only from checked
            // data.
            Validation.Validator.EnsureValidity<RegisterInvoiceParagonReceiptRequestDTOValidator, RegisterInvoiceParagonReceiptRequestDTO>(this);

            var receipt = Data?.ToReceipt();

            return new RegisterInvoiceParagonReceiptRequest(ExternalId, receipt);
        }
    }

    public sealed class RegisterInvoiceParagonReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvoiceParagonReceiptRequestDTO>
    {
        public static RegisterInvoiceParagonReceiptRequestDTOValidator Instance { get; } = new RegisterInvoiceParagonReceiptRequestDTOValidator();

        public RegisterInvoiceParagonReceiptRequestDTOValidator()
        {
            // On top of the base request rules, Data must be present and pass
            // InvoiceParagonReceiptDTOValidator.
            RuleFor(m => m.Data).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(InvoiceParagonReceiptDTOValidator.Instance);
        }
    }
}
