namespace WellaLio.Core.Data
{
    using System;
    using Adapters;

    /// <summary>
    /// Represents a invoice receipt.
    /// </summary>
    public sealed class InvoiceReceipt : InvoiceReceiptBase
    {
        #region Construction and Initialization

        /// <summary>
        /// Initializes a new instance of <see cref="InvoiceReceipt"/> class.
        /// </summary>
        /// <param name="cashRegisterCode"></param>
        /// <param name="invoiceNumber"></param>
        /// <param name="amount"></param>
        public InvoiceReceipt(ORPCode cashRegisterCode, InvoiceNumber invoiceNumber, Amount amount)
            : base(cashRegisterCode, invoiceNumber, amount)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the receipt type.
        /// </summary>
        public override ReceiptType ReceiptType => ReceiptType.Invoice;

        #endregion

        #region Overrides

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // Hashes the same properties as the paragon receipt, without IssueDate and
            // ParagonNumber.
            var values = new Object[]
            {
                // InvoiceReceiptBase

                this.Amount,
                this.CashRegisterCode,
                this.Customer,
                this.FooterText,
                this.HeaderText,
                this.InvoiceNumber,
                this.Payments,
                this.ReceiptType,
            };

            var hashCode = new HashCodeBuilder(values).ToHashCode();

            return hashCode;
        }

        /// <summary>
        /// Compares equality of the current <see cref="InvoiceReceipt" /> with another <see cref="Object" />. Two object are considered equal if the both object derived from
        /// the <see cref="ReceiptBase" /> class and their has the equal value of all properties.
        /// </summary>
        /// <param name="obj">The other object to compare.</param>
        /// <returns>True if current instance is equal with specfied object, otherwise False.</returns>
        protected override Boolean Equals(ReceiptBase obj)
        {
            // A paragon receipt never equals a plain invoice receipt, because the type test is
            // exact.
            var asObj = obj as InvoiceReceipt;
            var result = asObj != null ? this.Equals(asObj) : false;

            return result;
        }

        /// <summary>
        /// Compares equality of the current <see cref="InvoiceReceipt" /> with another <see cref="InvoiceReceipt" />. Two object are considered equal if their has the equal value of all properties.
        /// </summary>
        /// <param name="other">The other object to compare.</param>
        /// <returns>True if current instance is equal with specfied object, otherwise False.</returns>
        public Boolean Equals(InvoiceReceipt other)
        {
            if (other == null)
            {
                return false;
            }
            else if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Customer is compared even though it is obsolete, so old data that still sets it
            // changes equality.
            var result = true

                // InvoiceReceiptBase

                && (ReceiptType == other.ReceiptType)
                && (this.Amount == other.Amount)
                && (this.RoundingAmount == other.RoundingAmount)
                && (this.CashRegisterCode == other.CashRegisterCode)
                && (this.Customer == other.Customer)
                && (this.FooterText == other.FooterText)
                && (this.HeaderText == other.HeaderText)
                && (this.InvoiceNumber == other.InvoiceNumber)
                && (ReceiptPayments.Equals(this.Payments, other.Payments))
                ;

            return result;
        }

        #endregion
    }
}
