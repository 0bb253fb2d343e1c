/*
 * Models a requested payment with a fixed positive amount, a validity window and the payments
 * received against it. The record is immutable: AddPayment returns a copy with one more entry.
 * Paid, remaining and overpaid amounts, and the status, are recomputed from Payments on every
 * read. Every link path ends in CreatePaymentLink, which supports one scheme and builds a Payme
 * URL for the remaining amount.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using CommunityToolkit.Diagnostics;
using Keys;
using CyroRex.Payme;
using VatRates;


namespace WellaLio
{
	public record QrPayment
	{
		public QrPayment(
			QrPaymentTransactionId transactionId,
			Amount amount,
			QrPaymentCurrencyCode currencyCode,
			QrPaymentMerchant merchant,
			ORPCode cashRegisterCode,
			DateTimeOffset createdAt,
			DateTimeOffset expiresAt,
			QrPaymentRecipientMessage recipientMessage = default,
			IEnumerable<QrPaymentEntry>? payments = null)
		{
			// A zero or negative amount throws before any property is set.
			Guard.IsGreaterThan((decimal)amount, decimal.Zero, ExpressionNames.Strings.dp());

			// Equal timestamps are rejected too, so the validity window is never empty.
			if (expiresAt <= createdAt)
			{
				throw new ArgumentException(ExpressionNames.Strings.gR(), ExpressionNames.Strings.gr());
			}

			TransactionId = transactionId;
			Amount = amount;
			CurrencyCode = currencyCode;
			Merchant = merchant;
			CashRegisterCode = cashRegisterCode;
			CreatedAt = createdAt;
			ExpiresAt = expiresAt;
			// Entries are copied into an immutable list. Null gives an empty list, so the sums
			// then see zero.
			Payments = payments?.ToImmutableList() ?? ImmutableList<QrPaymentEntry>.Empty;
			RecipientMessage = recipientMessage;
		}

		/// <summary>
		/// with copies every property and replaces only Payments. The constructor checks do not
		/// rerun, and the original instance keeps its old list.
		/// </summary>
		public QrPayment AddPayment(QrPaymentEntry qrPaymentEntry) => this with { Payments = Payments.Add(qrPaymentEntry) };

		public QrPaymentTransactionId TransactionId { get; }
		public Amount Amount { get; }
		public QrPaymentCurrencyCode CurrencyCode { get; }
		public QrPaymentMerchant Merchant { get; }
		public ORPCode CashRegisterCode { get; }

		public DateTimeOffset CreatedAt { get; }
		public DateTimeOffset ExpiresAt { get; }

		public QrPaymentRecipientMessage RecipientMessage { get; }
		public ImmutableList<QrPaymentEntry> Payments { get; private init; }

		/// <summary>
		/// The checks run in a fixed order: exact payment, overpayment, expiry, then zero versus
		/// partial. With Amount 100, paying 40 before ExpiresAt gives PartiallyPaid, the same 40
		/// after it gives Expired, and 120 at any time gives Overpaid.
		/// </summary>
		public QrPaymentStatus GetStatus(DateTimeOffset now)
		{
			var paidAmount = PaidAmount;

			if (paidAmount == Amount)
			{
				return QrPaymentStatus.Paid;
			}

			// Overpaid is priority before Expired images paying too much after expiration
			// is still useful and should be shown.

			if (paidAmount > Amount)
			{
				return QrPaymentStatus.Overpaid;
			}

			if (IsExpired(now))
			{
				return QrPaymentStatus.Expired;
			}

			return paidAmount == (Amount)0m ? QrPaymentStatus.Pending : QrPaymentStatus.PartiallyPaid;
		}

		/// <summary>
		/// Inclusive: at exactly ExpiresAt the payment already counts as expired.
		/// </summary>
		public bool IsExpired(DateTimeOffset now) => now >= ExpiresAt;

		public Amount PaidAmount => (Amount)Payments.Sum(static (s) => (decimal)s.Amount);

		/// <summary>
		/// Both are clamped at zero, so with Amount 100 and 120 paid, RemainingAmount is 0 and
		/// OverpaidAmount is 20.
		/// </summary>
		public Amount RemainingAmount => (Amount)(Amount > PaidAmount ? (decimal)Amount - (decimal)PaidAmount : 0m);
		public Amount OverpaidAmount => (Amount)(PaidAmount > Amount ? (decimal)PaidAmount - (decimal)Amount : 0m);

		internal NonEmptyString GetPaymentLink(QrPaymentLinkSchemeProvider provider)
		{
			return new NonEmptyString(CreatePaymentLinkFor(provider, CreatedAt).ToString());
		}

		public Uri CreatePaymentLink(QrPaymentLinkScheme linkScheme)
		{
			if (linkScheme == QrPaymentLinkScheme.PaymeVersion2Point0)
			{
				return CreatePaymentLinkPaymeV2();
			}

			throw new ArgumentOutOfRangeException(nameof(linkScheme));
		}

		internal Uri CreatePaymentLinkAt(DateTimeOffset createdAt) => CreatePaymentLinkFor(QrPaymentLinkSchemeProvider.Payme, createdAt);
		internal Uri CreatePaymentLinkFor(QrPaymentLinkSchemeProvider provider, DateTimeOffset createdAt)
		{
			switch (provider)
			{
				case QrPaymentLinkSchemeProvider.Payme:
					return CreatePaymentLink(QrPaymentLinkScheme.PaymeVersion2Point0);

				default:
					throw new ArgumentOutOfRangeException(nameof(provider));
			}
		}

		private Uri CreatePaymentLinkPaymeV2()
		{
			// The link requests RemainingAmount rather than Amount, so after 40 of 100 has been
			// paid it asks for 60.
			return PaymeV2UrlBuilder.ForMobilePayments(
				iban: (Payme.Iban)(string)Merchant.Iban,
				amount: (Payme.Amount)(decimal)RemainingAmount,
				paymentEndToEndId: (PaymentEndToEndId)(string)TransactionId,
				creditorName: (CreditorName)(string)Merchant.Name)
				.WithMessage(MessageEncoder.A(RecipientMessage))
				.Build();
		}
	}
}
