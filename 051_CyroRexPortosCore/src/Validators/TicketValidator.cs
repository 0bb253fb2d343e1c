/*
 * Validates a Ticket through FluentValidation rules declared in the constructor, delegating nested
 * parts to other validators. Many rules depend on Type, State or IsParagon, so invoice, open and
 * closed tickets get opposite requirements for the same field. Three static predicates, reached
 * through Must only when their collection is non-null, check that item prices and payment amounts
 * use the ticket's currency label.
 */
namespace CyroRex.Portos.Core.Validators
{
	using System;
	using System.Linq;
	using FluentValidation;
	using FluentValidation.Validators;
	using CyroRex.Collections.Extensions;
	using CyroRex.Portos.Core.Models;
	using CyroRex.Portos.Core.Resources;
	using CyroRex.Calrevo.Core.Validation;

	public sealed class TicketValidator : BaseFluentValidator<Ticket>
	{
		public TicketValidator()
		{
			RuleFor(t => t.Name)
				.NotEmpty()
				.WithErrorCode(ValidationConstraint.Required)
				.WithMessage(ValidationMessages.NotEmpty);

			RuleFor(t => t.CurrencyLabel)
				.SetValidator(new CurrencyLabelPropertyValidator<Ticket>());

			RuleFor(t => t.Customer)
				.SetValidator(new CustomerInfoValidator())
				.When(t => t.Customer != null);

			RuleFor(t => t.DiscountRate)
				.DiscountRate();

			// Invoices must also carry a zero discount, in addition to the general DiscountRate
			// rule above.
			RuleFor(m => m.DiscountRate)
				.Equal(DiscountRate.Zero)
				.When(m => m.Type == TicketType.Invoice);

			RuleFor(t => t.Employee)
				.NotNull()
				.SetValidator(new UserInfoValidator());

			RuleFor(t => t.Payments)
				.Must(PaymentsDomesticCurrencyLabelMustMatchTicketCurrencyLabel)
				.When(t => t.Payments != null)
				.WithMessage(ValidationMessages.TicketPaymentDomesticCurrencyMismatch);

			RuleForEach(t => t.Payments)
				.SetValidator(new TicketPaymentValidator())
				.When(t => t.Payments != null);

			RuleForEach(t => t.Items)
				.SetValidator(new TicketItemValidator())
				.When(t => t.Items != null)
				.WithMessage(ValidationMessages.NotNull);

			// Requiring a non-null CurrencyLabel means a ticket without one skips this check
			// instead of failing on every item.
			RuleFor(t => t.Items)
				.Must(CurrencyLabelOfItemsMustMatchTicketCurrencyLabel)
				.When(t => t.CurrencyLabel != null && t.Items != null)
				.WithMessage(ValidationMessages.TicketItemsMoneyError);

			RuleFor(t => t.Location)
				.SetValidator(new TicketLocationValidator<Ticket>())
				.When(t => t.Location.HasValue);

			// The When clause covers both NotNull and the date comparison, so open tickets are
			// held only to the Null rule below.
			RuleFor(m => m.CloseDate)
				.NotNull()
				.GreaterThanOrEqualTo(m => m.OpenDate)
				.When(m => m.State == TicketStatus.Closed);

			RuleFor(m => m.CloseDate)
				.Null()
				.When(m => m.State == TicketStatus.Open);

			RuleFor(t => t.CloseInfo)
				.NotNull()
				.SetValidator(new TicketCloseInfoValidator())
				.When(t => t.State == TicketStatus.Closed);

			RuleFor(m => m.CloseInfo)
				.Null()
				.When(m => m.State == TicketStatus.Open);

			RuleFor(m => m.IssueDate)
				.NotNull()
				.When(m => m.IsParagon);

			// IssueDate may also be set on non-paragon tickets; whenever present, it must not be
			// later than OpenDate.
			RuleFor(m => m.IssueDate)
				.LessThanOrEqualTo(m => m.OpenDate)
				.When(m => m.IssueDate.HasValue);

			// Length passes a null value, so a missing invoice number is rejected by the NotNull
			// rule below, not here.
			RuleFor(t => t.InvoiceNumber)
				.Length(1, 50)
				.When(t => t.Type == TicketType.Invoice);

			RuleFor(t => t.InvoiceNumber)
				.NotNull()
				.WithMessage(ValidationMessages.NotNull)
				.When(t => t.Type == TicketType.Invoice);

			RuleFor(t => t.InvoiceNumber)
				.Null()
				.WithMessage(ValidationMessages.MustBeNull)
				.When(t => t.Type != TicketType.Invoice);

			// The range 1 to uint.MaxValue rejects only zero.
			RuleFor(t => t.ParagonNumber)
				.NotNull()
				.InclusiveBetween((uint)1, uint.MaxValue)
				.When(t => t.IsParagon)
				.WithMessage(ValidationMessages.NotNull);

			RuleFor(t => t.ParagonNumber)
				.Null()
				.When(t => !t.IsParagon)
				.WithMessage(ValidationMessages.MustBeNull);

			// Invoices must have no items, so the item rules above find nothing to check on them.
			RuleFor(m => m.Items)
				.Empty()
				.When(m => m.Type == TicketType.Invoice);
		}

		private static bool CurrencyLabelOfItemsMustMatchTicketCurrencyLabel(Ticket ticket, TicketItems items)
		{
			if (ticket == null)
			{
				throw new ArgumentNullException(nameof(ticket));
			}

			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}

			// All returns true for an empty collection, so a ticket with no items passes.
			return items.All(item => CurrencyLabelOfItemMustMatchTicketCurrencyLabel(ticket, item));
		}

		private static bool CurrencyLabelOfItemMustMatchTicketCurrencyLabel(Ticket ticket, TicketItem item)
		{
			if (ticket == null)
			{
				throw new ArgumentNullException(nameof(ticket));
			}

			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			return item.UnitPriceIncludingVat.CurrencyLabel == ticket.CurrencyLabel;
		}

		private static bool PaymentsDomesticCurrencyLabelMustMatchTicketCurrencyLabel(Ticket ticket, TicketPayments ticketPayments)
		{
			if (ticket == null)
			{
				throw new ArgumentNullException(nameof(ticket));
			}

			if (ticketPayments == null)
			{
				throw new ArgumentNullException(nameof(ticketPayments));
			}

			// The null check above throws first, so only the empty case reaches IsNullOrEmpty, and
			// All would also return true there.
			return ticketPayments.IsNullOrEmpty() || ticketPayments.All(p => p.Amount.CurrencyLabel == ticket.CurrencyLabel);
		}
	}
}
