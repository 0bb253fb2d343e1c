/*
 * Maps a receipt registration between the API's receipt model and its JSON transfer form, in both
 * directions. The model-taking constructor copies every scalar field, wraps each item and payment
 * in its DTO, and builds a VAT summary from the items. ToReceiptRegistrationRequestReceipt
 * reverses this through a ReceiptRegistrationRequestReceiptData initializer. The VAT summary is
 * computed one way only and is not carried back. Null item and payment collections stay null in
 * both directions.
 */
using FluentValidation;
using FluentValidation.Results;

using Newtonsoft.Json;
using WellaLio;
using WellaLio.API;
using WellaLio.API.DTOs;
using WellaLio.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.API.DTOs
{
	/// <summary>
	/// With opt-in serialization, only members carrying JsonProperty take part in JSON; each
	/// attribute's Required value sets whether the key must appear and whether it may be null.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class ReceiptRegistrationDataDTO : RegistrationDataDTO
	{
		/// <summary>
		/// Public parameterless constructor that Json.NET can use when deserializing; every
		/// property keeps its default until the serializer assigns it.
		/// </summary>
		public ReceiptRegistrationDataDTO()
		{
		}

		/// <summary>
		/// The base constructor receives the same receipt and runs before the body below.
		/// </summary>
		public ReceiptRegistrationDataDTO(ReceiptRegistrationRequestReceipt receipt)
			: base(receipt)
		{
			if (receipt == null)
			{
				throw new ArgumentNullException(nameof(receipt));
			}

			// A null Items collection leaves items null rather than an empty list; otherwise each
			// model item becomes a new ReceiptItemDTO in source order.
			List<ReceiptItemDTO> items = receipt.Items?.Select(i => new ReceiptItemDTO(i)).ToList();

			// The summary is derived from the model's raw items, not from the DTO list above, and
			// only when items exist; a receipt with no Items gets a null summary.
			VatRatesTaxSummaryDTO vatRatesTaxSummary = receipt.Items != null ? new VatRatesTaxSummaryDTO(WellaLio.Core.Data.VatRatesTaxSummary.Create(receipt.Items)) : null;

			List<ReceiptPaymentDTO> payments = receipt.Payments?.Select(i => new ReceiptPaymentDTO(i)).ToList();

			// CreateDate, DIC and CashRegisterCode are assigned here but are not declared in this
			// class, so they are inherited.
			Amount = receipt.Amount;
			RoundingAmount = receipt.RoundingAmount;
			IssueDate = receipt.IssueDate;
			CreateDate = receipt.CreateDate;
			ReceiptNumber = receipt.ReceiptNumber;
			InvoiceNumber = receipt.InvoiceNumber;
			ParagonNumber = receipt.ParagonNumber;
			DIC = receipt.DIC;
			ICDPH = receipt.ICDPH;
			ICO = receipt.ICO;
			CashRegisterCode = receipt.CashRegisterCode;
			BasicVatAmount = receipt.BasicVatAmount;
			ReducedVatAmount = receipt.ReducedVatAmount;
			SecondReducedVatAmount = receipt.SecondReducedVatAmount;
			TaxFreeAmount = receipt.TaxFreeAmount;
			NonTaxableAmount = receipt.NonTaxableAmount;
			ReceiptType = receipt.ReceiptType;
			TaxBaseBasic = receipt.TaxBaseBasic;
			TaxBaseReduced = receipt.TaxBaseReduced;
			TaxBaseSecondReduced = receipt.TaxBaseSecondReduced;
			Items = items;
			VatRatesTaxSummary = vatRatesTaxSummary;
			OKP = receipt.OKP;
			PKP = receipt.PKP;
			Payments = payments;
			HeaderText = receipt.HeaderText;
			FooterText = receipt.FooterText;
		}

		/// <summary>
		/// Required.Always: the key must be present and non-null, or Json.NET rejects the payload.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public ReceiptType ReceiptType { get; set; }

		[JsonProperty(Required = Required.Always)]
		public decimal Amount { get; set; }

		/// <summary>
		/// Required.Default lets the key be omitted; RoundingAmount then stays 0m.
		/// </summary>
		[JsonProperty(Required = Required.Default)]
		public decimal RoundingAmount { get; set; }

		[JsonProperty(Required = Required.Always)]
		public DateTimeOffset IssueDate { get; set; }

		[JsonProperty(Required = Required.Always)]
		public uint ReceiptNumber { get; set; }

		/// <summary>
		/// Required.AllowNull: the key must be present, but its value may be null.
		/// </summary>
		[JsonProperty(Required = Required.AllowNull)]
		public string InvoiceNumber { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public uint? ParagonNumber { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public string ICDPH { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public string ICO { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? BasicVatAmount { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? ReducedVatAmount { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? SecondReducedVatAmount { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? TaxFreeAmount { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? NonTaxableAmount { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? TaxBaseBasic { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? TaxBaseReduced { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public decimal? TaxBaseSecondReduced { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public List<ReceiptItemDTO> Items { get; set; }

		/// <summary>
		/// Filled only by the model-taking constructor; the conversion back to the model never
		/// reads it.
		/// </summary>
		[JsonProperty(Required = Required.AllowNull)]
		public VatRatesTaxSummaryDTO VatRatesTaxSummary { get; set; }

		[JsonProperty(Required = Required.Always)]
		public string OKP { get; set; }

		[JsonProperty(Required = Required.Always)]
		public string PKP { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public List<ReceiptPaymentDTO> Payments { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public string HeaderText { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public string FooterText { get; set; }

		/// <summary>
		/// Builds the model from the current property values, for example after deserialization;
		/// nothing is validated here.
		/// </summary>
		public ReceiptRegistrationRequestReceipt ToReceiptRegistrationRequestReceipt()
		{
			// A null Items list stays null; an empty list becomes an empty ReceiptItems, so the
			// two cases are not merged.
			List<ReceiptItem> items = Items?.Select(itemDto => itemDto.ToReceiptItem()).ToList();

			ReceiptItems receiptItems = items != null ? new ReceiptItems(items) : null;

			// Payments follow the same rule: null stays null, and each DTO converts itself through
			// ToReceiptPayment.
			List<ReceiptPayment> payments = Payments?.Select(paymentDto => paymentDto.ToReceiptPayment())
				.ToList();

			ReceiptPayments receiptPayments = payments != null ? new ReceiptPayments(payments) : null;

			ReceiptRegistrationRequestReceiptData data = new ReceiptRegistrationRequestReceiptData
			{
				Amount = Amount,
				RoundingAmount = RoundingAmount,
				IssueDate = IssueDate,
				CreateDate = CreateDate,
				ReceiptNumber = ReceiptNumber,
				InvoiceNumber = InvoiceNumber,
				ParagonNumber = ParagonNumber,
				DIC = DIC,
				ICDPH = ICDPH,
				ICO = ICO,
				CashRegisterCode = CashRegisterCode,
				BasicVatAmount = BasicVatAmount,
				ReducedVatAmount = ReducedVatAmount,
				SecondReducedVatAmount = SecondReducedVatAmount,
				TaxFreeAmount = TaxFreeAmount,
				NonTaxableAmount = NonTaxableAmount,
				ReceiptType = ReceiptType,
				TaxBaseBasic = TaxBaseBasic,
				TaxBaseReduced = TaxBaseReduced,
				TaxBaseSecondReduced = TaxBaseSecondReduced,
				Items = receiptItems,
				OKP = OKP,
				PKP = PKP,
				Payments = receiptPayments,
				HeaderText = HeaderText,
				FooterText = FooterText
			};

			// The populated data object is wrapped into the request receipt.
			return new ReceiptRegistrationRequestReceipt(data);
		}
	}
}
