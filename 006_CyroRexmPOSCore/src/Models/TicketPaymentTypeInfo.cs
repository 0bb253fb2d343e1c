/*
 * Immutable copy of the payment type fields that a ticket payment keeps: number, description,
 * whether it is changeable, and category. Create is the path from a live PaymentType and accepts
 * only active types. It throws ArgumentNullException for null and ArgumentException for an
 * inactive type, while the public constructor skips both checks. Equality and hashing use all four
 * fields, so two snapshots of the same type taken at different times are equal as long as none of
 * those fields changed.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;

    public struct TicketPaymentTypeInfo : IEquatable<TicketPaymentTypeInfo>
    {
        public TicketPaymentTypeInfo(byte number, bool isChangeable, string description, PaymentTypeCategory category)
        {
            this.Number = number;
            this.IsChangeable = isChangeable;
            this.Description = description;
            this.Category = category;
        }

        public byte Number { get; }

        public string Description { get; }

        public bool IsChangeable { get; }

        public PaymentTypeCategory Category { get; }

        public static TicketPaymentTypeInfo Create(PaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // Because this check runs here, an inactive type cannot reach a TicketPayment through
            // TicketPayment.Create.
            if (paymentType.IsActive == false)
            {
                throw new ArgumentException("Unable to create TicketPaymentTypeInfo from inactive payment type", nameof(paymentType));
            }

            return new TicketPaymentTypeInfo(paymentType.Number, paymentType.IsChangeable, paymentType.Description, paymentType.Category);
        }

        public override int GetHashCode()
        {
            const int p = 16777619;
            int hash = unchecked((int)2166136261).GetHashCode();

            // Folds the four fields in a fixed order using the FNV prime and offset basis.
            hash = (hash * p) ^ this.Number.GetHashCode();
            hash = (hash * p) ^ this.IsChangeable.GetHashCode();
            hash = (hash * p) ^ this.Description?.GetHashCode() ?? 0;
            hash = (hash * p) ^ this.Category.GetHashCode();

            return hash;
        }

        public override bool Equals(object other)
        {
            // A value of any other type, or null, compares unequal.
            if (other is TicketPaymentTypeInfo)
            {
                TicketPaymentTypeInfo _other = (TicketPaymentTypeInfo)other;
                return this.Equals(_other);
            }

            return false;
        }

        public bool Equals(TicketPaymentTypeInfo other)
        {
            // Description uses ordinary case-sensitive string equality, so a change in letter case
            // alone makes two snapshots unequal.
            return ((this.Number == other.Number) &&
                    (this.IsChangeable == other.IsChangeable) &&
                    (this.Description == other.Description) &&
                    (this.Category == other.Category));
        }

        public static bool operator ==(TicketPaymentTypeInfo a, TicketPaymentTypeInfo b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(TicketPaymentTypeInfo a, TicketPaymentTypeInfo b)
        {
            return !(a == b);
        }
    }
}
