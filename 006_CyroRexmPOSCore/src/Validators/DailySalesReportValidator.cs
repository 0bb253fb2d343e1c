/*
 * Validates a daily sales report and hands its optional nested parts to their own validators. A
 * null currency label or fiscal info passes.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class DailySalesReportValidator
		: BaseFluentValidator<DailySalesReport>
	{
		/// <summary>
		/// One shared instance, built once, serves callers that need no separate copy.
		/// </summary>
		public static DailySalesReportValidator Instance { get; } = new DailySalesReportValidator();

		public DailySalesReportValidator()
		{
			RuleFor(m => m.FiscalName)
				.NotEmpty()
				.WithMessage(ValidationMessages.NotEmpty);

			RuleFor(m => m.Number)
				.GreaterThan((uint) 0)
				.WithMessage(ValidationMessages.PositiveNonZeroNumber);

			RuleFor(m => m.CurrencyLabel)
				.SetValidator(new CurrencyLabelPropertyValidator())
				.When(m => m.CurrencyLabel != null);

			// DailySalesReportFiscalInfoValidator runs only when FiscalInfo is set, so its errors
			// join this report's result.
			RuleFor(m => m.FiscalInfo)
				.SetValidator(new DailySalesReportFiscalInfoValidator())
				.When(m => m.FiscalInfo != null);

			RuleForEach(m => m.CashTransfers)
				.SetValidator(new CashTransferValidator())
				.When(m => m.CashTransfers != null && m.CashTransfers.Count > 0);
		}
	}
}
