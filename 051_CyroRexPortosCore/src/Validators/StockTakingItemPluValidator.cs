/*
 * Validates a StockTakingItemPlu: stock name, article category label and item name must be
 * non-empty. Both prices must be present and pass the rules added by PositiveOrZeroUnitPrice and
 * UnitPrice. The static Instance is one shared validator.
 */
using FluentValidation;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class StockTakingItemPluValidator : BaseFluentValidator<StockTakingItemPlu>
	{
		public static readonly StockTakingItemPluValidator Instance = new StockTakingItemPluValidator();

		public StockTakingItemPluValidator()
		{
			RuleFor(m => m.StockName)
				.NotEmpty()
				.WithMessage(Resources.ValidationMessages.NotEmpty);

			RuleFor(m => m.ArticleCategoryLabel)
				.NotEmpty()
				.WithMessage(Resources.ValidationMessages.NotEmpty);

			RuleFor(m => m.Name)
				.NotEmpty()
				.WithMessage(Resources.ValidationMessages.NotEmpty);

			RuleFor(m => m.UnitPurchasePrice)
				.NotNull()
				.PositiveOrZeroUnitPrice();

			RuleFor(m => m.UnitRetailPrice)
				.NotNull()
				.UnitPrice();
		}
	}
}
