/*
 * Holds a deposit receipt request that carries only an amount besides the base receipt fields.
 * ToReceipt validates with DepositReceiptDTOValidator and then builds a DepositReceipt from the
 * register code, amount, header and footer. ToModel forwards to it.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Resources;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class DepositReceiptDTO : ReceiptBaseDTO
	{
		[JsonProperty(Required = Required.Always)]
		public decimal Amount { get; set; }


		public DepositReceipt ToReceipt()
		{
			Core.Validation.Helpers.Validator.EnsureValidity<DepositReceiptDTOValidator, DepositReceiptDTO>(this);

			return new DepositReceipt(CashRegisterCode, Amount)
			{
				HeaderText = HeaderText,
				FooterText = FooterText
			};
		}

		internal override ReceiptBase ToModel() => ToReceipt();
	}
}
