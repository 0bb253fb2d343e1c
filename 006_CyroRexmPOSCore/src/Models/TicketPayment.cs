/*
 * Represents one payment on a ticket: a snapshot of the payment type's details plus a money
 * amount, compared by value. Create turns a PaymentType into that snapshot and rejects null;
 * through TicketPaymentTypeInfo.Create it also rejects inactive types. CreateStornoPayment
 * produces the reversing entry, with the same type and a negated amount.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using CyroRex.Math;

    public struct TicketPayment : IEquatable<TicketPayment>
    {
        public TicketPayment(TicketPaymentTypeInfo paymentTypeInfo, MoneyInfo amount)
        {
            this.PaymentType = paymentTypeInfo;
            this.Amount = amount;
        }

        public TicketPaymentTypeInfo PaymentType { get; }

        public MoneyInfo Amount { get; }

        /// <summary>
        /// Only the payment type is checked; the amount is taken as given.
        /// </summary>
        public static TicketPayment Create(PaymentType paymentType, MoneyInfo amount)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            var paymentTypeInfo = TicketPaymentTypeInfo.Create(paymentType);
            return new TicketPayment(paymentTypeInfo, amount);
        }

        public TicketPayment CreateStornoPayment()
        {
            var amount = this.Amount;

            // For example, 12.50 becomes -12.50; the currency labels and exchange rate are carried
            // over unchanged, so the storno mirrors the original amount.
            decimal negatedAmount = amount.Amount * -1;

            MoneyInfo stornoMoneyInfo = new MoneyInfo(
                negatedAmount, 
                amount.CurrencyLabel, 
                amount.DomesticCurrencyLabel, 
                amount.ExchangeRate);

            return new TicketPayment(this.PaymentType, stornoMoneyInfo);
        }

        public override bool Equals(object obj)
        {
            return obj is TicketPayment && this.Equals((TicketPayment)obj);
        }

        public bool Equals(TicketPayment other)
        {
            // Both the type snapshot and the money amount must match; the type comparison covers
            // number, changeability, description and category.
            return (this.PaymentType == other.PaymentType) && (this.Amount == other.Amount);
        }

        public static bool operator ==(TicketPayment item1, TicketPayment item2)
        {
            if (ReferenceEquals(item1, item2))
            {
                return true;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(TicketPayment item1, TicketPayment item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            const int p = 16777619;
            int hash = unchecked((int)2166136261).GetHashCode();

            hash = (hash * p) ^ this.PaymentType.GetHashCode();
            hash = (hash * p) ^ this.Amount.GetHashCode();

            return hash;
        }

        public override string ToString()
        {
            // The output has the form "Number (Description): Amount CurrencyLabel".
            return $"{this.PaymentType.Number} ({this.PaymentType.Description}): {this.Amount.Amount} {this.Amount.CurrencyLabel}";
        }
    }
}
