/*
 * Carries an invoice paragon receipt in JSON, with the issue date, invoice and paragon numbers,
 * amount, optional rounding and payments, and converts it to the InvoiceParagonReceipt model.
 * ToReceipt validates with InvoiceParagonReceiptDTOValidator before building.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class InvoiceParagonReceiptDTO : ReceiptBaseDTO
{
	public InvoiceParagonReceiptDTO()
	{
		// Deserialization goes through this constructor, so the receipt type always matches the
		// class.
		ReceiptType = ReceiptType.InvoiceParagon;
	}

	public InvoiceParagonReceiptDTO(InvoiceParagonReceipt receipt)
		: base(receipt)
	{
		IssueDate = receipt.IssueDate;
		InvoiceNumber = receipt.InvoiceNumber;
		ParagonNumber = receipt.ParagonNumber;
		Amount = receipt.Amount;
		RoundingAmount = receipt.RoundingAmount;
		// Null payments stay null rather than becoming an empty list.
		Payments = receipt.Payments?.Select(static payment => new ReceiptPaymentDTO(payment)).ToList();
	}

	[JsonProperty(Required = Required.Always)]
	public DateTimeOffset IssueDate
	{
		get;
		set;
	}

	[JsonProperty(Required = Required.Always)]
	public string InvoiceNumber
	{
		get;
		set;
	}

	[JsonProperty(Required = Required.Always)]
	public uint ParagonNumber
	{
		get;
		set;
	}

	[JsonProperty(Required = Required.Always)]
	public decimal Amount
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

	[JsonProperty]
	public List<ReceiptPaymentDTO> Payments
	{
		get;
		set;
	}

	public InvoiceParagonReceipt ToReceipt()
	{
		// Validation runs before conversion, so only a DTO that passed the validator reaches the
		// model constructor.
		Validator.EnsureValidity<InvoiceParagonReceiptDTOValidator, InvoiceParagonReceiptDTO>(this);

		var payments = this.Payments?.ToModels();

		// The required fields go through the constructor; the optional ones and the header and
		// footer texts are set afterwards.
		var receipt = new InvoiceParagonReceipt(this.CashRegisterCode, this.IssueDate, this.InvoiceNumber, this.ParagonNumber, this.Amount)
		{
			Payments = payments,
			HeaderText = this.HeaderText,
			FooterText = this.FooterText,
			RoundingAmount = this.RoundingAmount
		};

		return receipt;
	}

	internal override ReceiptBase ToReceiptBase()
	{
		return ToReceipt();
	}
}
