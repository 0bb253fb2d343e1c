/*
 * Carries a cash-register receipt as received in JSON and converts it to the CashRegisterReceipt
 * model. ToReceipt validates the whole DTO first, then maps items, payments, customer, texts and
 * rounding through their own conversions. ToModel routes base-class callers through the same path.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CashRegisterReceiptDTO : ReceiptBaseDTO
	{
		[JsonProperty(Required = Required.Always)]
		public List<ReceiptItemDTO> Items { get; set; }

		/// <summary>
		/// Optional in JSON, unlike Items, so it may stay null.
		/// </summary>
		[JsonProperty]
		public List<ReceiptPaymentDTO> Payments { get; set; }

		/// <summary>
		/// When absent from JSON it stays 0.
		/// </summary>
		[JsonProperty]
		public decimal RoundingAmount { get; set; }

		/// <summary>
		/// Marked obsolete, yet still read from JSON and still mapped in ToReceipt.
		/// </summary>
		[Obsolete("V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.")]
		[JsonProperty]
		public CustomerDTO Customer { get; set; }

		public CashRegisterReceipt ToReceipt()
		{
			// Validation comes before any conversion below, so the explicit casts and ToModels
			// calls work on a checked DTO.
			Validator.EnsureValidity<CashRegisterReceiptDTOValidator, CashRegisterReceiptDTO>(this);

			// The null-conditional skips ToModels, which throws on null, and passes null on to the
			// model.
			var items = this.Items?.ToModels();
			var payments = this.Payments?.ToModels();

			return new CashRegisterReceipt((ORPCode)this.CashRegisterCode, items)
			{
				Payments = payments,
				Customer = this.Customer?.ToModel(),
				HeaderText = (ReceiptText)this.HeaderText,
				FooterText = (ReceiptText)this.FooterText,
				RoundingAmount = (RoundingAmount)this.RoundingAmount
			};
		}

		/// <summary>
		/// Base-class callers take the same validated path as ToReceipt.
		/// </summary>
		internal override ReceiptBase ToModel()
		{
			return this.ToReceipt();
		}
	}
}
