/*
 * Defines the cash-register receipt variant of receipt registration. A context DTO pairs a print
 * section with the request. The request DTO converts itself into a
 * RegisterCashRegisterReceiptRequest, and there is a validator for each DTO. The context validator
 * delegates to the print and request validators, and ToRequest runs the request validator before
 * mapping.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterCashRegisterReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterCashRegisterReceiptRequestDTO, CashRegisterReceiptDTO>
    {
    }

    public sealed class RegisterCashRegisterReceiptRequestContextDTOValidator : Validation.FluentValidator<RegisterCashRegisterReceiptRequestContextDTO>
    {
        public static RegisterCashRegisterReceiptRequestContextDTOValidator Intance { get; } = new RegisterCashRegisterReceiptRequestContextDTOValidator();

        public RegisterCashRegisterReceiptRequestContextDTOValidator()
        {
            // There is no NotNull here: FluentValidation skips a child validator for a null
            // property, so Print may be omitted while Request may not.
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            RuleFor(m => m.Request).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(RegisterCashRegisterReceiptRequestDTOValidator.Instance);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterCashRegisterReceiptRequestDTO : RegisterReceiptRequestDTO<CashRegisterReceiptDTO>
    {
        public RegisterCashRegisterReceiptRequest ToRequest()
        {
            // Validation runs first, so Data has already been checked by
            // CashRegisterReceiptDTOValidator when ToReceipt is called.
            Validation.Validator.EnsureValidity<RegisterCashRegisterReceiptRequestDTOValidator, RegisterCashRegisterReceiptRequestDTO>(this);

            var receipt = Data?.ToReceipt();

            return new RegisterCashRegisterReceiptRequest(ExternalId, receipt);
        }
    }

    public sealed class RegisterCashRegisterReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterCashRegisterReceiptRequestDTO>
    {
        public static RegisterCashRegisterReceiptRequestDTOValidator Instance { get; } = new RegisterCashRegisterReceiptRequestDTOValidator();

        public RegisterCashRegisterReceiptRequestDTOValidator()
        {
            // Adds the Data rule to the shared base rules; Stop keeps the child validator from
            // running on a null Data.
            RuleFor(m => m.Data).Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(CashRegisterReceiptDTOValidator.Instance);
        }
    }
}
