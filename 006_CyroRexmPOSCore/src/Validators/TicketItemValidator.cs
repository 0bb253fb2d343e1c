/*
 * Checks a ticket item. The PLU-dependent rules run only when a PLU is attached, while the
 * discount rate range check always runs.
 */
namespace CyroRex.mPOS.Core.Validators;

using FluentValidation;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validation;

public sealed class TicketItemValidator : BaseFluentValidator<TicketItem>
{
    public TicketItemValidator()
    {
        When(m => m.Plu != null, () =>
        {
            RuleFor(m => m.Plu).SetValidator(new TicketItemPluValidator());
        });

        RuleFor(m => m.DiscountRate).SetValidator(new DiscountRatePropertyValidator());
        // A PLU that forbids discounts requires a rate of exactly zero. Without a PLU this rule is
        // skipped.
        RuleFor(m => m.DiscountRate).Equal(decimal.Zero).When(m => m.Plu != null && m.Plu.IsDiscountAllowed == false).WithMessage(ValidationMessages.PLUDiscountForbidden);

        When(m => m.Plu != null && !m.Plu.IsSplittable, () =>
        {
            RuleFor(m => m.Quantity).SetValidator(new IntegerQuantityPropertyValidator());
        });
    }
}
