/*
 * Validates a register request by checking its external identifier, if one is given, and then
 * passing the polymorphic Data payload to the validator for its concrete type. Each payload rule
 * pairs an `as` cast with a `When` type test, so only the rule matching Data's runtime type runs.
 * A null Data, or a Data of any unlisted type, gets no payload rule at all. Instance provides a
 * shared validator object that other validators can plug in.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterRequestDTOValidator : FluentValidator<RegisterRequestDTO>
{
    public static RegisterRequestDTOValidator Instance { get; } = new RegisterRequestDTOValidator();

    public RegisterRequestDTOValidator()
    {
        // The When condition covers the whole chain, so a null ExternalId skips the rule and
        // passes. A non-null value must satisfy ID.IsValid, which means NotNull never reports an
        // error here.
        RuleFor(m => m.ExternalId).Cascade(CascadeMode.Stop).NotNull().Must(ID.IsValid).When(m => m.ExternalId != null);

        // Receipt payload types: the `as` cast yields null for any other type, and the matching
        // `is` test keeps each child validator limited to its own payload.
        RuleFor(m => m.Data as CashRegisterReceiptDTO).SetValidator(CashRegisterReceiptDTOValidator.Instance).When(m => m.Data is CashRegisterReceiptDTO);
        RuleFor(m => m.Data as InvalidReceiptDTO).SetValidator(InvalidReceiptDTOValidator.Instance).When(m => m.Data is InvalidReceiptDTO);
        RuleFor(m => m.Data as ParagonReceiptDTO).SetValidator(ParagonReceiptDTOValidator.Instance).When(m => m.Data is ParagonReceiptDTO);
        RuleFor(m => m.Data as InvoiceReceiptDTO).SetValidator(InvoiceReceiptDTOValidator.Instance).When(m => m.Data is InvoiceReceiptDTO);
        RuleFor(m => m.Data as InvoiceParagonReceiptDTO).SetValidator(InvoiceParagonReceiptDTOValidator.Instance).When(m => m.Data is InvoiceParagonReceiptDTO);
        RuleFor(m => m.Data as DepositReceiptDTO).SetValidator(DepositReceiptDTOValidator.Instance).When(m => m.Data is DepositReceiptDTO);
        RuleFor(m => m.Data as WithdrawReceiptDTO).SetValidator(WithdrawReceiptDTOValidator.Instance).When(m => m.Data is WithdrawReceiptDTO);

        // Location payload types follow the same cast-and-guard pattern as the receipt rules
        // above.
        RuleFor(m => m.Data as CashRegisterGpsLocationDTO).SetValidator(CashRegisterGpsLocationDTOValidator.Instance).When(m => m.Data is CashRegisterGpsLocationDTO);
        RuleFor(m => m.Data as CashRegisterPhysicalAddressLocationDTO).SetValidator(CashRegisterPhysicalAddressLocationDTOValidator.Instance).When(m => m.Data is CashRegisterPhysicalAddressLocationDTO);
        RuleFor(m => m.Data as CashRegisterOtherLocationDTO).SetValidator(CashRegisterOtherLocationDTOValidator.Instance).When(m => m.Data is CashRegisterOtherLocationDTO);
    }
}
