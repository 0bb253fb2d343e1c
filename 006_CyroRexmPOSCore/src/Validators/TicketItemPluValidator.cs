using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a deribative validator of the <see cref="BaseFluentValidator{T}"/> class that's capable of validating <see cref="TicketItemPlu"/> type entities.
    /// </summary>
    public sealed class TicketItemPluValidator : BaseFluentValidator<TicketItemPlu>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketItemPluValidator"/> class.
        /// </summary>
        public TicketItemPluValidator()
        {
            DefaultValidatorOptions.WithMessage<TicketItemPlu, string>(
                RuleFor(tp => tp.Name).NotEmpty(),
                ValidationMessages.NotEmpty);
            // The category label is required only for items that are not anonymous; anonymous
            // items may leave it empty.
            DefaultValidatorOptions
                .WithMessage<TicketItemPlu, string>(
                    DefaultValidatorOptions.When<TicketItemPlu, string>(
                        RuleFor(tp => tp.ArticleCategoryLabel).NotEmpty(),
                        tp => !tp.IsAnonymous
                    ),
                    ValidationMessages.NotEmpty);
            // VAT details are delegated to the shared VAT validator.
            RuleFor(m => m.VatInfo).SetValidator(new VatInfoValidator());
            // Course number is optional: null passes, but a set value must be at least 1, so 0 or
            // a negative number fails.
            DefaultValidatorOptions.When<TicketItemPlu, int?>(
                DefaultValidatorOptions.WithMessage<TicketItemPlu, int?>(
                    RuleFor(c => c.CourseNumber).GreaterThan(0),
                    ValidationMessages.PositiveNonZeroNumber
                ),
                c => c.CourseNumber.HasValue
            );
        }
    }
}
