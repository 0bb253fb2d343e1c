using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="ArticleCategory"/>.
    /// </summary>
    public sealed class ArticleCategoryValidator : BaseFluentValidator<ArticleCategory>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleCategoryValidator"/> class.
        /// </summary>
        public ArticleCategoryValidator()
            : base()
        {
            // The two validators are chained on Label, so the currency-label check also applies to
            // category labels.
            RuleFor(m => m.Label).SetValidator(new NotNullPropertyValidator())
                                 .SetValidator(new CurrencyLabelPropertyValidator());

            RuleFor(m => m.Description).SetValidator(new NotNullPropertyValidator());

            // CourseNumber is optional. A null value passes, and only a present value must be
            // above zero.
            RuleFor(c => c.CourseNumber).GreaterThan(0).WithMessage(ValidationMessages.PositiveNonZeroNumber).When(c => c.CourseNumber.HasValue);
        }
    }
}
