using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class ParagonReceiptDTO : ReceiptBaseDTO
{
	public ParagonReceiptDTO()
	{
		// Fixes the type for deserialized instances; the mapping constructor takes the type from
		// the base.
		this.ReceiptType = ReceiptType.Paragon;
	}

	public ParagonReceiptDTO(ParagonReceipt receipt)
		: base(receipt)
	{
		this.IssueDate = receipt.IssueDate;
		// Narrowed to uint for the wire; the validator later applies ParagonNumber.IsValid.
		this.ParagonNumber = (uint)receipt.ParagonNumber;
		this.Items = receipt.Items.Select(item => new ReceiptItemDTO(item)).ToList();
		// Payments are optional, so a null list stays null.
		this.Payments = receipt.Payments?.Select(payment => new ReceiptPaymentDTO(payment)).ToList();
		this.RoundingAmount = (decimal)receipt.RoundingAmount;
	}

	/// <summary>
	/// Dátum vystavenia bločku
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public DateTimeOffset IssueDate { get; set; }

	/// <summary>
	/// Poradové číslo dokladu
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public uint ParagonNumber { get; set; }

	/// <summary>
	/// Položky bločku
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public List<ReceiptItemDTO>? Items { get; set; }

	/// <summary>
	/// Platby bločku
	/// </summary>
	[JsonProperty]
	public List<ReceiptPaymentDTO>? Payments { get; set; }

	/// <summary>
	/// Suma zaokrúhlenia na bločku
	/// <para>
	/// Používa sa len pri bločkoch evidovaných v Registračnej pokladnici
	/// (v prípade Elektronickej pokladnice sa môže uviesť len sumarizácia hodnôt v položkách, pričom výsledok musí byť v Celých centoch, teda položky zaokrúhli a položky sùmarizuje).
	/// </para>
	/// </summary>
	[JsonProperty]
	public decimal RoundingAmount { get; set; }

	public ParagonReceipt ToReceipt()
	{
		// Validates before mapping, so an invalid receipt never reaches the domain model.
		this.EnsureValidity<ParagonReceiptDTOValidator, ParagonReceiptDTO>();

		// Items are required, but the null-conditional keeps a missing list from throwing here.
		ReceiptItems? items = this.Items?.ToModels();
		ReceiptPayments? payments = this.Payments?.ToModels();

		return new ParagonReceipt(this.CashRegisterCode, this.IssueDate, this.ParagonNumber, items)
		{
			Payments = payments,
			HeaderText = this.HeaderText,
			FooterText = this.FooterText,
			RoundingAmount = this.RoundingAmount,
		};
	}

	/// <summary>
	/// Lets code holding only the base DTO get a validated paragon receipt.
	/// </summary>
	internal override ReceiptBase ToReceiptBase()
	{
		return ToReceipt();
	}
}
