/*
 * Checks that a ticket item's PLU, price and quantity signs, discount rate, reference fiscal
 * ticket id, voucher number and course number agree with its Type. The PLU must be present and
 * pass TicketItemPluValidator before pluSpecificRules runs. Every other rule sits behind a When on
 * Type or on the value, so a rule that does not match the item is skipped rather than failed.
 */
using FluentValidation;

using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class TicketItemValidator : BaseFluentValidator<TicketItem>
    {
        public TicketItemValidator()
        {
            // Cascade Stop ends the chain at the first failure, so a null PLU never reaches the
            // nested validator. DependentRules runs pluSpecificRules only when the whole chain
            // passed, which is why those rules read m.Plu without a null check.
            RuleFor(m => m.Plu)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(new TicketItemPluValidator())
                .DependentRules(pluSpecificRules);

            // Unit price
            // positive
            RuleFor(m => m.UnitPriceIncludingVat)
                .PositiveOrZeroUnitPrice()
                .When(m => m.Type == TicketItemType.Returned || m.Type == TicketItemType.ReturnedContainer);

            // negative
            RuleFor(m => m.UnitPriceIncludingVat)
                .NegativeOrZeroUnitPrice()
                .When(m => m.Type == TicketItemType.Discount || m.Type == TicketItemType.Advance || m.Type == TicketItemType.Voucher);

            // Discount rate
            // allowed
            RuleFor(m => m.DiscountRate)
                .DiscountRate()
                .When(m => m.Type.IsDiscountAllowed());

            // forbidden
            RuleFor(m => m.DiscountRate)
                .Equal(DiscountRate.Zero)
                .When(m => !m.Type.IsDiscountAllowed());

            // Quantity
            // negative
            RuleFor(m => m.Quantity)
                .NegativeOrZeroQuantity()
                .When(m => m.Type == TicketItemType.Returned || m.Type == TicketItemType.ReturnedContainer);

            // positive
            RuleFor(m => m.Quantity)
                .PositiveOrZeroQuantity()
                .When(m => m.Type == TicketItemType.Credit || m.Type == TicketItemType.Discount || m.Type == TicketItemType.Advance || m.Type == TicketItemType.Voucher);

            // Price
            // positive
            RuleFor(m => m.TotalPriceIncludingVat)
                .PositiveOrZeroPrice()
                .When(m => m.Type == TicketItemType.Positive);

            // negative
            RuleFor(m => m.TotalPriceIncludingVat)
                .NegativeOrZeroPrice()
                .When(m => m.Type == TicketItemType.ReturnedContainer || m.Type == TicketItemType.Returned || m.Type == TicketItemType.Discount ||
                           m.Type == TicketItemType.Advance || m.Type == TicketItemType.Voucher);

            // Reference fiscal ticket id
            RuleFor(m => m.ReferenceFiscalTicketId)
                .NotEmpty()
                .When(m => m.Type.IsReferenceFiscalTicketIdRequired());

            // Types that need no reference must leave it null, so the id is present exactly when
            // the Type requires it.
            RuleFor(m => m.ReferenceFiscalTicketId)
                .Null()
                .When(m => !m.Type.IsReferenceFiscalTicketIdRequired());

            // Voucher number
            RuleFor(m => m.VoucherNumber)
                .NotEmpty()
                .When(m => m.Type == TicketItemType.Voucher);

            // Correction is exempt from both voucher rules, so a Correction item may carry a
            // voucher number or leave it null.
            RuleFor(m => m.VoucherNumber)
                .Null()
                .When(m => m.Type != TicketItemType.Voucher && m.Type != TicketItemType.Correction);

            // Covers any non-null number, whether Voucher or Correction. A Voucher item with an
            // empty string fails both this rule and NotEmpty.
            RuleFor(m => m.VoucherNumber)
                .Length(1, 50)
                .When(m => m.VoucherNumber != null);

            // Course number.
            RuleFor(c => c.CourseNumber)
                .GreaterThan(0)
                .WithMessage(ValidationMessages.PositiveNonZeroNumber)
                .When(c => c.CourseNumber != null);
        }

        /// <summary>
        /// Runs only for items whose PLU is non-null and valid.
        /// </summary>
        private void pluSpecificRules()
        {
            // Credit, Discount and Voucher items need a PLU that is both anonymous and of type
            // Service, and failing either half gives the same message.
            RuleFor(m => m.Plu)
                .Must(m => m.IsAnonymous && m.Type == PluType.Service)
                .When(m => m.Type == TicketItemType.Credit || m.Type == TicketItemType.Discount || m.Type == TicketItemType.Voucher)
                .WithMessage(ValidationMessages.CreditDiscountOrVoucherTicketItemTypeRequiresAnonymousServiceTypePlu);

            RuleFor(m => m.Plu.IsCashbackAllowed)
                .Must(canAffectCustomerCredit => !canAffectCustomerCredit)
                .When(m => m.Type == TicketItemType.Credit);

            // With the last rule in this method, an item Type that forbids discounts also needs a
            // PLU whose IsDiscountAllowed is false.
            RuleFor(m => m.Plu.IsDiscountAllowed)
                .Must(isDiscountAllowed => !isDiscountAllowed)
                .When(m => !m.Type.IsDiscountAllowed());

            // A PLU that is not splittable accepts only whole quantities.
            RuleFor(m => m.Quantity)
                .IntegerQuantity()
                .When(m => !m.Plu.IsSplittable);

            // A non-zero rate fails here when the PLU forbids discounts, even if the item Type
            // allows them.
            RuleFor(m => m.DiscountRate)
                .Equal(DiscountRate.Zero)
                .When(m => !m.Plu.IsDiscountAllowed)
                .WithMessage(ValidationMessages.PLUDiscountForbidden);
        }
    }
}
