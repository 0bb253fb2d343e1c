/*
 * Checks the fiscal totals of a daily sales report by running each money amount through a shared
 * money validator, each VAT income through its own validator, and each counter through a
 * lower-bound rule. The rules are independent, so every failing one adds its own error.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class DailySalesReportFiscalInfoValidator
		: BaseFluentValidator<DailySalesReportFiscalInfo>
	{
		public DailySalesReportFiscalInfoValidator()
		{
			// A new validator instance is built per amount, so each rule keeps its own copy.
			RuleFor(m => m.StornoAmount)
				.SetValidator(new PositiveMoneyPropertyValidator());

			RuleFor(m => m.DiscountAmount)
				.SetValidator(new PositiveMoneyPropertyValidator());

			RuleFor(m => m.NegativeAmount)
				.SetValidator(new PositiveMoneyPropertyValidator());

			RuleFor(m => m.InvalidAmount)
				.SetValidator(new PositiveMoneyPropertyValidator());

			RuleFor(m => m.ReturnAmount)
				.SetValidator(new PositiveMoneyPropertyValidator());

			RuleFor(m => m.RoundingUp)
				.SetValidator(new PositiveMoneyPropertyValidator());

			RuleFor(m => m.RoundingDown)
				.SetValidator(new PositiveMoneyPropertyValidator());

			// The When guard means VatIncomeValidator runs only when the list exists and holds at
			// least one entry; a null or empty list adds no error.
			RuleForEach(m => m.VatIncomes)
				.SetValidator(new VatIncomeValidator())
				.When(m => m.VatIncomes != null && m.VatIncomes.Count > 0);

			// The counters are uint, compared against a uint zero to match their type.
			RuleFor(m => m.DiscountCount)
				.GreaterThanOrEqualTo((uint) 0)
				.WithMessage(ValidationMessages.PositiveNumber);

			RuleFor(m => m.InvalidCount)
				.GreaterThanOrEqualTo((uint) 0)
				.WithMessage(ValidationMessages.PositiveNumber);

			RuleFor(m => m.NegativeCount)
				.GreaterThanOrEqualTo((uint) 0)
				.WithMessage(ValidationMessages.PositiveNumber);

			RuleFor(m => m.ReturnCount)
				.GreaterThanOrEqualTo((uint) 0)
				.WithMessage(ValidationMessages.PositiveNumber);

			RuleFor(m => m.StornoCount)
				.GreaterThanOrEqualTo((uint) 0)
				.WithMessage(ValidationMessages.PositiveNumber);

			RuleFor(m => m.TicketsCount)
				.GreaterThanOrEqualTo((uint) 0)
				.WithMessage(ValidationMessages.PositiveNumber);
		}
	}
}
