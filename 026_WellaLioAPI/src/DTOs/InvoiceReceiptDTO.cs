using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.API.Validators;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
///   Represents the data transfer object to be used when creating an invoice receipt.
/// </summary>
/// <seealso cref="WellaLio.API.DTOs.ReceiptBaseDTO" />
[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class InvoiceReceiptDTO : ReceiptBaseDTO
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="InvoiceReceiptDTO" /> class.
    /// </summary>
    public InvoiceReceiptDTO() => ReceiptType = ReceiptType.Invoice;

    /// <summary>
    ///   Initializes a new instance of the <see cref="InvoiceReceiptDTO" /> class.
    /// </summary>
    /// <param name="receipt">The receipt.</param>
    public InvoiceReceiptDTO(InvoiceReceipt receipt) : base(receipt)
    {
        // Copies only the fields of this type; the base constructor has already taken the common
        // receipt fields.
        Amount = receipt.Amount;
        RoundingAmount = receipt.RoundingAmount;
        InvoiceNumber = receipt.InvoiceNumber;
        // A null payment list stays null rather than becoming an empty list, so the validator
        // skips payment rules on a round trip.
        Payments = receipt.Payments?.Select(payment => new ReceiptPaymentDTO(payment)).ToList();
    }

    /// <summary>
    ///   Gets or sets the amount.
    /// </summary>
    /// <value>
    ///   The amount.
    /// </value>
    /// <remarks>
    ///   The sum of the amount for the individual sales items (positive or negative).
    ///   Precision is for two decimal places.
    /// </remarks>
    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    /// <summary>
    ///   Gets or sets the rounding amount.
    /// </summary>
    /// <value>
    ///   The amount.
    /// </value>
    /// <remarks>
    ///   The sum of the amount for the individual sales items (positive or negative).
    ///   Precision is for two decimal places.
    /// </remarks>
    [JsonProperty]
    public decimal RoundingAmount { get; set; }

    /// <summary>
    ///   Gets or sets the invoice number of the receipt.
    /// </summary>
    /// <value>
    ///   The invoice number.
    /// </value>
    [JsonProperty(Required = Required.Always)]
    public string InvoiceNumber { get; set; }

    /// <summary>
    ///   Gets or sets the list of payments.
    /// </summary>
    /// <value>
    ///   The list of payments.
    /// </value>
    [JsonProperty]
    public List<ReceiptPaymentDTO> Payments { get; set; }

    /// <summary>
    ///   Converts this instance to a <see cref="InvoiceReceipt" />.
    /// </summary>
    /// <returns>The <see cref="InvoiceReceipt" />.</returns>
    /// <exception cref="ValidationException">
    ///   Thrown when the model could not pass the validation.
    /// </exception>
    public InvoiceReceipt ToReceipt()
    {
        // Validation runs before any conversion; an invalid instance throws and no receipt is
        // built.
        Validator.EnsureValidity<InvoiceReceiptDTOValidator, InvoiceReceiptDTO>(this);

        // Null payments stay null on the domain receipt.
        var payments = Payments?.ToModels();

        // Number and amount go through the constructor; the optional values are set afterwards by
        // the initializer.
        var receipt = new InvoiceReceipt(CashRegisterCode, InvoiceNumber,
            Amount)
        {
            Payments = payments,
            HeaderText = HeaderText,
            FooterText = FooterText,
            RoundingAmount = RoundingAmount,
        };

        return receipt;
    }

    internal override ReceiptBase ToReceiptBase() => ToReceipt();
}

/// <summary>
/// Validates an invoice receipt; it holds the same rules as the paragon validator except for the
/// paragon number.
/// </summary>
public sealed class InvoiceReceiptDTOValidator : ReceiptBaseDTOValidator<InvoiceReceiptDTO>
{
    /// <summary>
    /// Shared instance so callers need not rebuild the rule set on every validation.
    /// </summary>
    public static readonly InvoiceReceiptDTOValidator Instance = new();

    public InvoiceReceiptDTOValidator()
    {
        // Cascade stop ends the chain at the first failing check, so the later checks never see
        // null and only the whitespace check carries the custom message.
        RuleFor(m => m.InvoiceNumber)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Must(InvoiceNumber.IsValid)
            .Must(invoiceNumber => !string.IsNullOrWhiteSpace(invoiceNumber))
            .WithMessage(ValidationMessages.InvoiceNumberMustNotBeWhiteSpace);

        RuleFor(m => m.Amount)
            .Must(Amount.IsValid);

        // The range message is built once with the culture current when the validator is
        // constructed.
        RuleFor(m => m.RoundingAmount)
            .Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat,
                RoundingAmount.MinValue, RoundingAmount.MaxValue));

        // An absent or empty payments list skips all payment rules, including the total check
        // below.
        When(m => m.Payments is { Count: > 0 }, () =>
        {
            // Must be after null check.
            RuleFor(m => m.Payments)
                .Must(m => m.Count < 500)
                .WithMessage(ValidationMessages.MaxPaymentsCountExceeded);

            // Individual payments are validated by the shared payment validator and errors are
            // reported per index.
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
