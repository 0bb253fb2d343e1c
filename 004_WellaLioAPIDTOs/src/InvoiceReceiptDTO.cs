/*
 * Carries an invoice receipt as JSON and turns it into an InvoiceReceipt model after checking it
 * with the validator declared alongside it. Json.NET reads only the members marked JsonProperty.
 * ToReceipt validates first and then copies the fields, converting payments and customer. ToModel
 * sends base-typed callers down the same path. The validator has the same rules as the
 * invoice-paragon one, minus the paragon number check.
 */
using FluentValidation;
using WellaLio.API.Validators;
using WellaLio.StatusCodes;
using WellaLio.Validation;
using WellaLio.Validation.Extensions;
using Newtonsoft.Json;
using Resources = WellaLio.Resources.ValidationMessages;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class InvoiceReceiptDTO : ReceiptBaseDTO
{
    /// <summary>
    /// Required.Always makes Json.NET reject input where Amount is absent; InvoiceNumber is handled
    /// the same way and also may not be null.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    [JsonProperty]
    public decimal RoundingAmount { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string InvoiceNumber { get; set; }

    [JsonProperty]
    public List<ReceiptPaymentDTO> Payments { get; set; }

    [JsonProperty]
    [Obsolete("V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.")]
    public CustomerDTO Customer { get; set; }

    /// <summary>
    /// Creates an instance of <see cref="InvoiceReceipt"/> from the current instance of 
    /// the <see cref="InvoiceReceiptDTO"/> class.
    /// </summary>
    /// <returns>An object of type <see cref="InvoiceReceipt"/> that encapsulates all receipt data.</returns>
    /// <exception cref="ValidationException">If the <see cref="InvoiceReceiptDTO"/> is not valid.</exception>
    public InvoiceReceipt ToReceipt()
    {
        // Validation runs before any conversion, so an invalid DTO throws here and no model is
        // built from it.
        Validator.EnsureValidity<InvoiceReceiptDTOValidator, InvoiceReceiptDTO>(this);

        var payments = Payments?.ToModels();

        var receipt = new InvoiceReceipt(CashRegisterCode, InvoiceNumber, Amount)
        {
            Payments = payments,
            Customer = Customer?.ToModel(),
            HeaderText = HeaderText,
            FooterText = FooterText,
            RoundingAmount = RoundingAmount
        };

        return receipt;
    }

    internal override ReceiptBase ToModel()
    {
        return ToReceipt();
    }
}

public sealed class InvoiceReceiptDTOValidator : ReceiptBaseDTOValidator<InvoiceReceiptDTO>
{
    public static readonly InvoiceReceiptDTOValidator Instance = new();

    public InvoiceReceiptDTOValidator()
    {
        // Cascade Stop ends the chain after a NotNull failure, so InvoiceNumber.IsValid is never
        // handed null.
        RuleFor(m => m.InvoiceNumber).Cascade(CascadeMode.Stop).NotNull()
            .Must(InvoiceNumber.IsValid);

        RuleFor(m => m.Amount).Must(Amount.IsValid);
        RuleFor(m => m.RoundingAmount).Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(
                Resources.RoundingAmountRangeFormat, -0.04m, 0.04m));

        RuleFor(m => m.Customer).SetValidator(_ => CustomerDTOValidator.Instance).When(m => m.Customer != null);

        // Count < 500 caps the list at 499 payments; this rule and the two payment rules below are
        // skipped when Payments is null or empty.
        RuleFor(m => m.Payments).Must(m => m.Count < 500)
            .WithMessage(Resources.MaxPaymentsCountExceeded)
            .When(m => m.Payments != null && m.Payments.Count > 0);

        RuleForEach(m => m.Payments).SetValidator(ReceiptPaymentDTOValidator.Instance)
            .When(m => m.Payments != null && m.Payments.Count > 0);

        // The payments must cover the amount adjusted by rounding. With Amount 10.00 and
        // RoundingAmount -0.02, payments totalling 9.98 or more pass and 9.97 fails.
        RuleFor(m => m.Payments)
            .Must((receipt, payments) => payments.GetTotalAmount() >= receipt.Amount + receipt.RoundingAmount)
            .WithMessage(Resources.PaymentsTotalAmountMustBeAboveReceiptAmount)
            .When(m => m.Payments != null && m.Payments.Count > 0);
    }
}
