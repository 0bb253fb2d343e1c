/*
 * Extends the shared receipt rules with one check: Amount must pass Core.Data.Amount.IsValid. It
 * also exposes a reusable Instance.
 */
using System.Collections.Generic;
using FluentValidation;
using IList = System.Collections.Generic.IList<WellaLio.API.DTOs.ReceiptItemDTO>;
using WellaLio.Core.Data;
using WellaLio.Core.Resources;

namespace WellaLio.API.DTOs
{
	public sealed class DepositReceiptDTOValidator : ReceiptBaseDTOValidator<DepositReceiptDTO>
	{
		public static DepositReceiptDTOValidator Instance { get; } = new DepositReceiptDTOValidator();

		public DepositReceiptDTOValidator()
		{
			RuleFor(m => m.Amount).Must(Core.Data.Amount.IsValid);
		}
	}
}
