/*
 * Validates a whole ticket by combining field rules with nested validators for close info,
 * customer, employee, payments, items and location. Nested rules for optional parts run only when
 * that part is present. Two cross-field checks compare the ticket currency label with each payment
 * amount and each item unit price, so a mixed-currency ticket fails even when every part is valid
 * on its own.
 */
namespace CyroRex.mPOS.Core.Validators;

using System;
using System.Linq;
using FluentValidation;
using CyroRex.Collections.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validation;

public sealed class TicketValidator : BaseFluentValidator<Ticket>
{
    public TicketValidator()
    {
        RuleFor(t => t.Name).NotEmpty().WithErrorCode(ValidationConstraints.Required).WithMessage(ValidationMessages.NotEmpty);
        RuleFor(t => t.CurrencyLabel).SetValidator(new CurrencyLabelPropertyValidator());
        RuleFor(t => t.CloseInfo).SetValidator(new TicketCloseInfoValidator()).When(t => t.CloseInfo != null);
        RuleFor(t => t.Customer).SetValidator(new CustomerInfoValidator()).When(t => t.Customer != null);
        RuleFor(t => t.DiscountRate).SetValidator(new DiscountRatePropertyValidator());
        RuleFor(t => t.Employee).SetValidator(new NotNullPropertyValidator()).SetValidator(new UserInfoValidator());
        // Uses the two-argument Must overload, so the predicate sees the whole ticket alongside
        // the payments list.
        RuleFor(t => t.Payments).Must(PaymentsDomesticCurrencyLabelMustMatchTicketCurrencyLabel).WithMessage(ValidationMessages.TicketPaymentDomesticCurrencyMismatch).When(t => t.Payments != null);
        RuleForEach(t => t.Payments).SetValidator(new TicketPaymentValidator()).When(t => t.Payments != null);
        RuleForEach(t => t.Items).SetValidator(new TicketItemValidator()).WithMessage(ValidationMessages.NotNull).When(t => t.Items != null);
        // Skipped when the ticket has no currency label, so items are never compared against a
        // null label.
        RuleFor(t => t.Items).Must(CurrencyLabelOfItemsMustMatchTicketCurrencyLabel).WithMessage(ValidationMessages.TicketItemsMoneyError).When(t => t.CurrencyLabel != null && t.Items != null);
        // Location is nullable, and this rule runs only when HasValue is true.
        RuleFor(t => t.Location).SetValidator(new TicketLocationValidator()).When(t => t.Location.HasValue);
        RuleFor(t => t.OriginDeviceName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
    }

    private static bool CurrencyLabelOfItemsMustMatchTicketCurrencyLabel(Ticket ticket, TicketItems items)
    {
        if (ticket == null)
            throw new ArgumentNullException(nameof(ticket));
        if (items == null)
            throw new ArgumentNullException(nameof(items));

        // All returns true for an empty list, so a ticket with no items passes.
        return items.All(item => CurrencyLabelOfItemMustMatchTicketCurrencyLabel(ticket, item));
    }

    private static bool CurrencyLabelOfItemMustMatchTicketCurrencyLabel(Ticket ticket, TicketItem item)
    {
        if (ticket == null)
            throw new ArgumentNullException(nameof(ticket));
        if (item == null)
            throw new ArgumentNullException(nameof(item));

        _ = item.UnitPriceBrutto;

        return item.UnitPriceBrutto.CurrencyLabel == ticket.CurrencyLabel;
    }

    private static bool PaymentsDomesticCurrencyLabelMustMatchTicketCurrencyLabel(Ticket ticket, TicketPayments ticketPayments)
    {
        if (ticket == null)
            throw new ArgumentNullException(nameof(ticket));
        if (ticketPayments == null)
            throw new ArgumentNullException(nameof(ticketPayments));

        // Empty payments count as matching. Otherwise every payment amount must use the ticket's
        // currency label, so a ticket in one label with a single payment in another label fails.
        return ticketPayments.IsNullOrEmpty() || ticketPayments.All(p => p.Amount.CurrencyLabel == ticket.CurrencyLabel);
    }
}
