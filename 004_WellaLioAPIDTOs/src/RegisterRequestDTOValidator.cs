/*
 * Validates a registration request of any kind. ExternalId is checked when present, and Data goes
 * to the validator that matches its runtime type. Data is declared as RegistrationRequestDataDTO,
 * so each When block tests for one concrete receipt or location DTO and casts with as before
 * attaching that type's shared Instance validator. The blocks are independent, so every block
 * whose is test succeeds adds its rules.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterRequestDTOValidator : FluentValidator<RegisterRequestDTO>
    {
        public static RegisterRequestDTOValidator Instance { get; } = new RegisterRequestDTOValidator();

        public RegisterRequestDTOValidator()
        {
            // A null ExternalId skips this rule entirely; a non-null value that ID.IsValid rejects
            // fails validation.
            When(m => m.ExternalId != null, () =>
            {
                RuleFor(m => m.ExternalId)
                    .Cascade(CascadeMode.Stop)
                    .NotNull()
                    .Must(ID.IsValid);
            });

            // If Data's runtime type matches none of these tests, or Data is null, this validator
            // adds no nested checks; only Required.Always on the JSON property demands Data during
            // deserialization.
            When(m => m.Data is CashRegisterReceiptDTO, () =>
            {
                RuleFor(m => m.Data as CashRegisterReceiptDTO)
                    .SetValidator(CashRegisterReceiptDTOValidator.Instance);
            });

            When(m => m.Data is InvalidReceiptDTO, () =>
            {
                RuleFor(m => m.Data as InvalidReceiptDTO)
                    .SetValidator(InvalidReceiptDTOValidator.Instance);
            });

            When(m => m.Data is ParagonReceiptDTO, () =>
            {
                RuleFor(m => m.Data as ParagonReceiptDTO)
                    .SetValidator(ParagonReceiptDTOValidator.Instance);
            });

            When(m => m.Data is InvoiceReceiptDTO, () =>
            {
                RuleFor(m => m.Data as InvoiceReceiptDTO)
                    .SetValidator(InvoiceReceiptDTOValidator.Instance);
            });

            When(m => m.Data is InvoiceParagonReceiptDTO, () =>
            {
                RuleFor(m => m.Data as InvoiceParagonReceiptDTO)
                    .SetValidator(InvoiceParagonReceiptDTOValidator.Instance);
            });

            When(m => m.Data is DepositReceiptDTO, () =>
            {
                RuleFor(m => m.Data as DepositReceiptDTO)
                    .SetValidator(DepositReceiptDTOValidator.Instance);
            });

            When(m => m.Data is WithdrawReceiptDTO, () =>
            {
                RuleFor(m => m.Data as WithdrawReceiptDTO)
                    .SetValidator(WithdrawReceiptDTOValidator.Instance);
            });

            // Location DTOs share the same Data slot as the receipt types, so this one validator
            // serves requests carrying either kind.
            When(m => m.Data is CashRegisterGpsLocationDTO, () =>
            {
                RuleFor(m => m.Data as CashRegisterGpsLocationDTO)
                    .SetValidator(CashRegisterGpsLocationDTOValidator.Instance);
            });

            When(m => m.Data is CashRegisterPhysicalAddressLocationDTO, () =>
            {
                RuleFor(m => m.Data as CashRegisterPhysicalAddressLocationDTO)
                    .SetValidator(CashRegisterPhysicalAddressLocationDTOValidator.Instance);
            });

            When(m => m.Data is CashRegisterOtherLocationDTO, () =>
            {
                RuleFor(m => m.Data as CashRegisterOtherLocationDTO)
                    .SetValidator(CashRegisterOtherLocationDTOValidator.Instance);
            });
        }
    }
}
