/*
 * An immutable value pairing a snapshot of a payment type with an amount. The Create overloads
 * validate the PaymentType and turn it into a TicketPaymentTypeInfo, which rejects null and
 * inactive types. A plain Price is first wrapped as a ForeignPrice. CreateReversal gives the
 * negating counterpart of a payment. Equality and hashing both use the payment type snapshot and
 * the amount.
 */
using System;
using System.Globalization;

namespace CyroRex.Portos.Core.Models
{
    public struct TicketPayment : IEquatable<TicketPayment>
    {
        public TicketPayment(TicketPaymentTypeInfo paymentTypeInfo, ForeignPrice amount)
        {
            PaymentType = paymentTypeInfo;
            Amount = amount;
        }

        public TicketPaymentTypeInfo PaymentType { get; }

        public ForeignPrice Amount { get; }

        public static TicketPayment Create(PaymentType paymentType, ForeignPrice amount)
        {
            if(paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            TicketPaymentTypeInfo paymentTypeInfo = TicketPaymentTypeInfo.Create(paymentType);

            return new TicketPayment(paymentTypeInfo, amount);
        }

        /// <summary>
        /// Wraps the amount in a ForeignPrice and uses the other overload, so the same null and
        /// inactive checks apply.
        /// </summary>
        public static TicketPayment Create(PaymentType paymentType, Price amount)
        {
            var foreignPrice = new ForeignPrice(amount);

            return Create(paymentType, foreignPrice);
        }

        /// <summary>
        /// Keeps the payment type and negates the amount. A payment of 10 therefore reverses as -10
        /// of the same type.
        /// </summary>
        public TicketPayment CreateReversal()
        {
            return new TicketPayment(PaymentType, -Amount);
        }

        public override bool Equals(object obj)
        {
            if(obj is TicketPayment)
            {
                TicketPayment other = (TicketPayment) obj;
                return Equals(other);
            }
            else
            {
                return false;
            }
        }

        public bool Equals(TicketPayment other)
        {
            return PaymentType == other.PaymentType && Amount == other.Amount;
        }

        public static bool operator ==(TicketPayment item1, TicketPayment item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator !=(TicketPayment item1, TicketPayment item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Combines the same two fields that Equals compares, so equal payments hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(PaymentType, Amount);
        }

        /// <summary>
        /// Formatted with the current culture. For example, number 3 and description "Cash" give "3
        /// (Cash): " followed by the amount's text.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0} ({1}): {2}", PaymentType.Number, PaymentType.Description, Amount);
        }
    }

}
