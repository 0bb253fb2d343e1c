/*
 * Builds the FluentValidation rules for cash register receipts on top of the shared receipt rules.
 * A customer, items and payments are each checked by their own validators, and only when present.
 * Items must be a non-empty list of fewer than 500 entries. A non-empty payment list must have
 * fewer than 50 entries, and its total must reach the items total.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using IList = System.Collections.Generic.IList<WellaLio.API.DTOs.ReceiptItemDTO>;
using WellaLio.Core.Data;
using WellaLio.Core.Resources;

namespace WellaLio.API.DTOs
{
	internal static class Validators
	{
		internal static IRuleBuilderOptions<T, IList> ItemsCount<T>(this IRuleBuilderInitial<T, IList> ruleBuilder)
		{
			// StopOnFirstFailure ends the chain after a failed NotEmpty, so Must never reads Count
			// on a null or empty list; 499 items pass, 500 fail.
			return ruleBuilder.Cascade(CascadeMode.StopOnFirstFailure).NotEmpty()
			                  .Must(x => x.Count < 500).WithMessage(ValidationMessages.MaxItemsCountExceeded);
		}
	}

	public sealed class CashRegisterReceiptDTOValidator : ReceiptBaseDTOValidator<CashRegisterReceiptDTO>
	{
		public static CashRegisterReceiptDTOValidator Instance { get; } = new CashRegisterReceiptDTOValidator();

		public CashRegisterReceiptDTOValidator()
		{
			RuleFor(m => m.Customer).SetValidator(m => CustomerDTOValidator.Instance)
				.When(m => m.Customer != null, ApplyConditionTo.AllValidators);
			
			RuleFor(m => m.Items).ItemsCount();

			RuleForEach(m => m.Items).SetValidator(ReceiptItemDTOValidator.Instance)
				.When(m => m.Items != null, ApplyConditionTo.AllValidators);
			
			RuleFor(m => m.Payments).Must(m => m.Count < 50).WithMessage(ValidationMessages.MaxItemsCountExceeded)
				.When(m => m.Payments != null && m.Payments.Count > 0, ApplyConditionTo.AllValidators);
				
			RuleForEach(m => m.Payments).SetValidator(API.Validators.ReceiptPaymentDTOValidator.Instance)
				.When(m => m.Payments != null && m.Payments.Count > 0, ApplyConditionTo.AllValidators);
			// For example, items totalling 10.00 with payments of 9.99 fail, and 10.00 or more
			// pass; a null or empty payment list skips this check.
			RuleFor(m => m.Payments).Must((receipt, payments) => payments.GetTotalAmount() >= receipt.Items.GetTotalAmount())
				.WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount)
				.When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0, ApplyConditionTo.AllValidators);
		}
	}
}
