/*
 * Receipt of the Paragon type that adds an issue date, a paragon number and an optional Customer
 * to the shared cash register receipt data. Equality and hashing cover the same set of fields.
 * ApplyTo copies these extra fields into a registration request after the base class has filled in
 * the common ones.
 */
namespace WellaLio.Core.Data
{
    using System;
    using Adapters;

    public sealed class ParagonReceipt : CashRegisterReceiptBase
    {
        /// <summary>
        /// Starts with an empty ReceiptItems collection.
        /// </summary>
        public ParagonReceipt(ORPCode cashRegisterCode, DateTimeOffset issueDate, ParagonNumber paragonNumber)
            : this(cashRegisterCode, issueDate, paragonNumber, new ReceiptItems())
        {
        }

        public ParagonReceipt(ORPCode cashRegisterCode, DateTimeOffset issueDate, ParagonNumber paragonNumber, ReceiptItems items)
            : base(cashRegisterCode, items)
        {
            IssueDate = issueDate;
            ParagonNumber = paragonNumber;
        }

        public override ReceiptType ReceiptType => ReceiptType.Paragon;
        public DateTimeOffset IssueDate { get; }
        public ParagonNumber ParagonNumber { get; }

        [Obsolete("V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.")]
        public Customer? Customer { get; set; }

        /// <summary>
        /// Hashes every field that Equals compares, so equal receipts produce the same hash.
        /// </summary>
        public override int GetHashCode() => new HashCodeBuilder(new object[]
        {
            CashRegisterCode,
            Customer,
            FooterText,
            HeaderText,
            IssueDate,
            Items,
            ParagonNumber,
            Payments,
            ReceiptType
        }).ToHashCode();

        /// <summary>
        /// Any receipt of another type compares unequal here.
        /// </summary>
        protected override bool Equals(ReceiptBase other) => other is ParagonReceipt value && Equals(value);
        public bool Equals(ParagonReceipt? other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Items and Payments are compared through their types' static Equals rather than ==.
            return ReceiptType == other.ReceiptType
                && CashRegisterCode == other.CashRegisterCode
                && Customer == other.Customer
                && FooterText == other.FooterText
                && HeaderText == other.HeaderText
                && IssueDate == other.IssueDate
                && ParagonNumber == other.ParagonNumber
                && ReceiptItems.Equals(Items, other.Items)
                && ReceiptPayments.Equals(Payments, other.Payments);
        }

        protected override void ApplyTo(ReceiptRegistrationRequestReceiptData data)
        {
            // The base call runs first, so these assignments replace any value the base may have
            // set on the same properties.
            base.ApplyTo(data);

            data.IssueDate = IssueDate;
            data.Customer = Customer;
            data.ParagonNumber = ParagonNumber;
        }
    }
}
