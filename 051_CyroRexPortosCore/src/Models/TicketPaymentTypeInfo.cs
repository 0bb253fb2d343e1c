/*
 * Captures the number, changeability, description and category of an active PaymentType as an
 * immutable value. A ticket payment then keeps these values even if the source type changes later.
 * Create is the checked way to build one from a PaymentType; the public constructor takes the raw
 * values without checks. Equality and hashing cover all four fields.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public struct TicketPaymentTypeInfo : IEquatable<TicketPaymentTypeInfo>
    {
        public TicketPaymentTypeInfo(byte number, bool isChangeable, string description, PaymentTypeCategory category)
        {
            Number = number;
            IsChangeable = isChangeable;
            Description = description;
            Category = category;
        }

        public byte Number { get; }

        public string Description { get; }

        public bool IsChangeable { get; }

        public PaymentTypeCategory Category { get; }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentException for a payment type whose
        /// IsActive is false. Only active types can be recorded on a ticket this way.
        /// </summary>
        public static TicketPaymentTypeInfo Create(PaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            if (!paymentType.IsActive)
            {
                throw new ArgumentException($"Unable to create {nameof(TicketPaymentTypeInfo)} from inactive payment type", nameof(paymentType));
            }

            return new TicketPaymentTypeInfo(paymentType.Number, paymentType.IsChangeable, paymentType.Description, paymentType.Category);
        }

        /// <summary>
        /// Hashes the same four fields that Equals compares, so equal values hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Number, IsChangeable, Description, Category);
        }

        public override bool Equals(object obj)
        {
            if (obj is TicketPaymentTypeInfo paymentTypeInfo)
            {
                return Equals(paymentTypeInfo);
            }
            else
            {
                return false;
            }
        }

        public bool Equals(TicketPaymentTypeInfo other)
        {
            return Number == other.Number &&
                    IsChangeable == other.IsChangeable &&
                Description == other.Description &&
                Category == other.Category;
        }

        public static bool operator ==(TicketPaymentTypeInfo a, TicketPaymentTypeInfo b)
        {
            return a.Equals(b);
        }

        public static bool operator != (TicketPaymentTypeInfo a, TicketPaymentTypeInfo b)
        {
            return !(a == b);
        }
    }
}
