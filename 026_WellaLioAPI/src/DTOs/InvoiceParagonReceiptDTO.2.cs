using System.Collections.Generic;
using System.Globalization;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.API.Validators;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Represents the data transfer object to be used when creating a receipt.
/// </summary>
/// <seealso cref="WellaLio.API.DTOs.ReceiptBaseDTO" />
[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class InvoiceParagonReceiptDTO : ReceiptBaseDTO
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="InvoiceParagonReceiptDTO"/> class.
    /// </summary>
    public InvoiceParagonReceiptDTO() => ReceiptType = ReceiptType.InvoiceParagon;

    /// <summary>
    /// Gets or sets the amount.
    /// </summary>
    /// <value>
    /// The amount.
    /// </value>
    /// <remarks>
    /// The sum of the amount for the individual sales items (positive or negative). 
    /// Precision is for two decimal places. In the case that the receipt type is different from SALE, 
    /// the amount parameter must have a different value from zero. 
    /// In the case of SALE and CASH_DEPOSIT receipts, the amount parameter must have a positive value.
    /// In the case of the EXPENSE  withdrawal, the amount parameter should have a negative sign. 
    /// If the receipt type is PENDING_CASH, the amount parameter must not have a positive value.
    /// </remarks>
    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    /// <summary>
    /// Gets or sets the rounding amount.
    /// </summary>
    /// <value>
    /// The amount.
    /// </value>
    /// <remarks>
    /// The sum of the amount for the individual sales items (positive or negative). 
    /// Precision is for two decimal places. In the case that the receipt type is different from SALE, 
    /// the amount parameter must have a different value from zero. 
    /// In the case of SALE and CASH_DEPOSIT receipts, the amount parameter must have a positive value.
    /// In the case of the EXPENSE  withdrawal, the amount parameter should have a negative sign. 
    /// If the receipt type is PENDING_CASH, the amount parameter must not have a positive value.
    /// </remarks>
    [JsonProperty]
    public decimal RoundingAmount { get; set; }

    /// <summary>
    /// Gets or sets the invoice number of the receipt.
    /// </summary>
    /// <value>
    /// The invoice number.
    /// </value>
    [JsonProperty(Required = Required.Always)]
    public string InvoiceNumber { get; set; }

    /// <summary>
    /// Gets or sets the paragon reading.
    /// </summary>
    /// <value>
    /// The paragon reading, a sequential 13 digit number with range from 0 t0 9 999 999 999 999.
    /// </value>
    [JsonProperty(Required = Required.Always)]
    public uint ParagonNumber { get; set; }

    /// <summary>
    ///   Gets or sets the list of payments.
    /// </summary>
    /// <value>
    ///   The list of payments.
    /// </value>
    [JsonProperty(Required = Required.AllowNull)]
    public List<ReceiptPaymentDTO> Payments { get; set; }
}

/// <summary>
/// Validates an invoice-paragon receipt before it is accepted; rules added by the base validator
/// for the common receipt fields also apply.
/// </summary>
public sealed class InvoiceParagonReceiptDTOValidator : ReceiptBaseDTOValidator<InvoiceParagonReceiptDTO>
{
    /// <summary>
    /// Shared instance so callers need not rebuild the rule set on every validation.
    /// </summary>
    public static readonly InvoiceParagonReceiptDTOValidator Instance = new();

    public InvoiceParagonReceiptDTOValidator()
    {
        // Cascade stop ends the chain at the first failing check, so InvoiceNumber.IsValid is
        // never called with null and the whitespace message only shows for a value that passed the
        // format check.
        RuleFor(m => m.InvoiceNumber)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Must(InvoiceNumber.IsValid)
            .Must(invoiceNumber => !string.IsNullOrWhiteSpace(invoiceNumber))
            .WithMessage(ValidationMessages.InvoiceNumberMustNotBeWhiteSpace);

        // ParagonNumber is a uint, so negative values cannot reach this rule; the range check is
        // left to ParagonNumber.IsValid.
        RuleFor(m => m.ParagonNumber)
            .Must(ParagonNumber.IsValid);

        RuleFor(m => m.Amount)
            .Must(Amount.IsValid);

        // The message is formatted once, when the validator is built, with the current culture at
        // that moment; later culture changes do not alter it.
        RuleFor(m => m.RoundingAmount)
            .Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat,
                RoundingAmount.MinValue, RoundingAmount.MaxValue));

        // Null or empty payment lists skip every payment rule, so a receipt without payments
        // passes here regardless of its amount.
        When(m => m.Payments is { Count: > 0 }, () =>
        {
            // Must be after null check.
            RuleFor(m => m.Payments)
                .Must(m => m.Count < 500)
                .WithMessage(ValidationMessages.MaxPaymentsCountExceeded);

            // Each payment is checked by the shared payment validator; a failing item is reported
            // under its index in the list.
            RuleForEach(m => m.Payments)
                .SetValidator(ReceiptPaymentDTOValidator.Instance);

            // Must be after the "for each" validation rule because only then is the payments list
            // already validated for individual payments.
            RuleFor(m => m.Payments)
                .Must((receipt, payments) => payments.GetTotalAmount() >= (receipt.Amount + receipt.RoundingAmount))
                .WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount);
        });
    }
}
