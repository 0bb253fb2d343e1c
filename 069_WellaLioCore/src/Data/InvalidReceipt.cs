namespace WellaLio.Core.Data
{
    using System;
    using System.Linq;
    using Adapters;

    /// <summary>
    /// Represents a invalid receipt.
    /// </summary>
    public sealed class InvalidReceipt : CashRegisterReceiptBase
    {
        #region Construction and Initialization

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidReceipt"/> class.
        /// </summary>
        public InvalidReceipt(ORPCode cashRegisterCode)
            : this(cashRegisterCode, new ReceiptItems())
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidReceipt"/> class.
        /// </summary>
        /// <param name="cashRegisterCode">Specifies the order receiving point code.</param>
        /// <param name="items">The receipt items.</param>
        public InvalidReceipt(ORPCode cashRegisterCode, ReceiptItems items)
            : base(cashRegisterCode, items)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the receipt type.
        /// </summary>
        public override ReceiptType ReceiptType => ReceiptType.Invalid;

        #endregion

        #region Overrides

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // Covers the same properties that Equals compares, so equal receipts hash alike.
            var values = new object[]
            {
                // BaseType

                this.CashRegisterCode,
                this.FooterText,
                this.HeaderText,
                this.Items,
                this.Payments,
                this.ReceiptType,
            };

            var hashCode = new HashCodeBuilder(values).ToHashCode();

            return hashCode;
        }

        /// <summary>
        /// Compares equality of the current <see cref="InvalidReceipt" /> with another <see cref="Object" />. Two object are considered equal if the both object derived from
        /// the <see cref="ReceiptBase" /> class and their has the equal value of all properties.
        /// </summary>
        /// <param name="other">The other object to compare.</param>
        /// <returns>True if current instance is equal with specfied object, otherwise False.</returns>
        protected override Boolean Equals(ReceiptBase other)
        {
            // An object of any other receipt type is never equal, even with matching fields.
            var asObj = other as InvalidReceipt;
            var result = asObj != null ? this.Equals(asObj) : false;

            return result;
        }

        /// <summary>
        /// Compares equality of the current <see cref="InvalidReceipt" /> with another <see cref="InvalidReceipt" />. Two object are considered equal if their has the equal value of all properties.
        /// </summary>
        /// <param name="other">The other object to compare.</param>
        /// <returns>True if current instance is equal with specfied object, otherwise False.</returns>
        public Boolean Equals(InvalidReceipt other)
        {
            // The reference check comes after the null check, so a null argument always returns
            // false.
            if (other == null)
            {
                return false;
            }
            else if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Items and payments go through the static Equals helpers rather than ==, so they are
            // compared by content.
            var result = true
                // BaseType

                && (ReceiptType == other.ReceiptType)
                && (this.CashRegisterCode == other.CashRegisterCode)
                && (this.FooterText == other.FooterText)
                && (this.HeaderText == other.HeaderText)
                && (ReceiptItems.Equals(this.Items, other.Items))
                && (ReceiptPayments.Equals(this.Payments, other.Payments))
                ;

            return result;
        }

        #endregion
    }
}
