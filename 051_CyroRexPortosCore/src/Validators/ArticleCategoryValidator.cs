/*
 * Requires a label that passes the currency-label property validator and a description, and, when
 * a course number is set, requires it to be above zero, reporting the positive-number message
 * otherwise.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Validators;

public sealed class ArticleCategoryValidator : BaseFluentValidator<ArticleCategory>
{
    public ArticleCategoryValidator()
    {
        RuleFor(m => m.Label)
            .NotNull()
            .SetValidator(new CurrencyLabelPropertyValidator<ArticleCategory>());

        RuleFor(m => m.Description)
            .NotNull();

        RuleFor(c => c.CourseNumber)
            .GreaterThan(0)
            .WithMessage(ValidationMessages.PositiveNonZeroNumber)
            .When(c => c.CourseNumber.HasValue);
    }
}
