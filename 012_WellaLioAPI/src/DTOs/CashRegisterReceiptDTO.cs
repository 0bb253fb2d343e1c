/*
 * Holds a cash register receipt request read from JSON and turns it into the core
 * CashRegisterReceipt model. ToReceipt runs CashRegisterReceiptDTOValidator before building
 * anything. It then converts items, customer and payments only when each is present, and copies
 * the register code, header and footer from the base DTO. ToModel exposes the same conversion
 * through the base type.
 */
using System.Collections.Generic;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.API.Validators;
using WellaLio.Core.Data;
using WellaLio.Core.Resources;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CashRegisterReceiptDTO : ReceiptBaseDTO
	{
		[JsonProperty(Required = Required.Always)]
		public List<ReceiptItemDTO> Items { get; set; }

		// Some receipts don't have a customer
		[JsonProperty]
		public CustomerDTO Customer { get; set; }

		[JsonProperty]
		public List<ReceiptPaymentDTO> Payments { get; set; }


		public CashRegisterReceipt ToReceipt()
		{
			Core.Validation.Helpers.Validator.EnsureValidity<CashRegisterReceiptDTOValidator, CashRegisterReceiptDTO>(this);
			
			// The null-conditional calls pass a missing Customer or Payments on as null rather
			// than an empty model.
			var items = Items?.ToModels();
			var customer = Customer?.ToModel();
			var payments = Payments?.ToModels();
			return new CashRegisterReceipt(CashRegisterCode, items)
			{
				Payments = payments,
				Customer = customer,
				HeaderText = HeaderText,
				FooterText = FooterText
			};
		}

		internal override ReceiptBase ToModel() => ToReceipt();
	}
}
