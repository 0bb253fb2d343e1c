/*
 * Carries an invalid receipt in JSON and converts it to the InvalidReceipt model. ToReceipt runs
 * the paired validator before building the model. The validator checks the item count, each item,
 * the rounding amount and, when there are payments, their count, each payment, and that their
 * total covers the items plus rounding.
 */
using Newtonsoft.Json;
using FluentValidation;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class InvalidReceiptDTO : ReceiptBaseDTO
{
	public InvalidReceiptDTO()
	{
		// The parameterless constructor used by deserialization fixes the receipt type, so the
		// base type field always matches this class.
		ReceiptType = ReceiptType.Invalid;
	}

	public InvalidReceiptDTO(InvalidReceipt receipt)
		: base(receipt)
	{
		Items = receipt.Items.Select(static item => new ReceiptItemDTO(item)).ToList();
		// Null payments stay null rather than becoming an empty list.
		Payments = receipt.Payments?.Select(static payment => new ReceiptPaymentDTO(payment)).ToList();
		RoundingAmount = receipt.RoundingAmount;
	}

	[JsonProperty(Required = Required.Always)]
	public List<ReceiptItemDTO> Items
	{
		get;
		set;
	}

	[JsonProperty]
	public List<ReceiptPaymentDTO> Payments
	{
		get;
		set;
	}

	[JsonProperty]
	public decimal RoundingAmount
	{
		get;
		set;
	}

	public InvalidReceipt ToReceipt()
	{
		// Validation runs first, so the model is only built from a DTO that passed every rule
		// below.
		Validator.EnsureValidity<InvalidReceiptDTOValidator, InvalidReceiptDTO>(this);

		var items = this.Items?.ToModels();
		var payments = this.Payments?.ToModels();

		var receipt = new InvalidReceipt(CashRegisterCode, items)
		{
			Payments = payments,
			HeaderText = this.HeaderText,
			FooterText = this.FooterText,
			RoundingAmount = this.RoundingAmount
		};

		return receipt;
	}

	/// <summary>
	/// Lets base-class callers get the typed model through the same validated path.
	/// </summary>
	internal override ReceiptBase ToReceiptBase()
	{
		return ToReceipt();
	}
}

public sealed class InvalidReceiptDTOValidator : ReceiptBaseDTOValidator<InvalidReceiptDTO>
{
	public static InvalidReceiptDTOValidator Instance { get; } = new InvalidReceiptDTOValidator();

	public InvalidReceiptDTOValidator()
	{
		Validators.ItemsCount(RuleFor(static m => m.Items));

		When(m => m.Items != null, () =>
		{
			RuleForEach(static m => m.Items!)
				.SetValidator(ReceiptItemDTOValidator.Instance);
		});

		// The error message reports the allowed range as −0.04 to 0.04.
		RuleFor(static m => m.RoundingAmount)
			.Must(RoundingAmount.IsValid)
			.WithMessage($"{string.Format(System.Globalization.CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat, -0.04m, 0.04m)}");

		// The count must be below 500, so at most 499 payments are accepted.
		When(m => m.Payments != null && m.Payments.Count > 0, () =>
		{
			RuleFor(static m => m.Payments)
				.Must(static m => m!.Count < 500)
				.WithMessage($"{ValidationMessages.MaxPaymentsCountExceeded}");
		});

		When(m => m.Payments != null && m.Payments.Count > 0, () =>
		{
			RuleForEach(static m => m.Payments!)
				.SetValidator(WellaLio.API.Validators.ReceiptPaymentDTOValidator.Instance);
		});
		// For example, items totalling 100.00 with a rounding of −0.03 require payments totalling
		// at least 99.97.
		When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0, () =>
		{
			RuleFor(static m => m.Payments)
				.Must(static (receipt, payments) => payments!.GetTotalAmount() >= receipt.Items.GetTotalAmount() + receipt.RoundingAmount)
				.WithMessage($"{ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount}");
		});
	}
}
