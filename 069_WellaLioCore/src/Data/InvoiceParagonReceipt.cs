namespace WellaLio.Core.Data
{
    using System;
    using Adapters;

    /// <summary>
    /// Represents a invoice paragon receipt.
    /// </summary>
    public sealed class InvoiceParagonReceipt : InvoiceReceiptBase
    {
        #region Private Fields

        private readonly System.DateTimeOffset ra;
        private readonly ParagonNumber rb;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Initializes a new instance of <see cref="InvoiceParagonReceipt"/> class.
        /// </summary>
        /// <param name="cashRegisterCode"></param>
        /// <param name="issueDate"></param>
        /// <param name="invoiceNumber"></param>
        /// <param name="paragonNumber"></param>
        /// <param name="amount"></param>
        public InvoiceParagonReceipt(ORPCode cashRegisterCode, System.DateTimeOffset issueDate, InvoiceNumber invoiceNumber, ParagonNumber paragonNumber, Amount amount)
            : base(cashRegisterCode, invoiceNumber, amount)
        {
            this.ra = issueDate;
            this.rb = paragonNumber;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the receipt type.
        /// </summary>
        public override ReceiptType ReceiptType => ReceiptType.InvoiceParagon;

        /// <summary>
        /// Gets the issue date.
        /// </summary>
        public System.DateTimeOffset IssueDate => this.ra;

        /// <summary>
        /// Gets the paragon number.
        /// </summary>
        public ParagonNumber ParagonNumber => this.rb;

        #endregion

        #region Overrides

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // RoundingAmount is left out of the hash while Equals compares it; equal objects still
            // hash alike, they just clash more often.
            var values = new Object[]
            {
                // InvoiceReceiptBase

                this.Amount,
                this.CashRegisterCode,
                this.Customer,
                this.FooterText,
                this.HeaderText,
                this.InvoiceNumber,
                this.IssueDate,
                this.ParagonNumber,
                this.Payments,
                this.ReceiptType,
            };

            var hashCode = new HashCodeBuilder(values).ToHashCode();

            return hashCode;
        }

        /// <summary>
        /// Compares equality of the current <see cref="InvoiceParagonReceipt" /> with another <see cref="Object" />. Two object are considered equal if the both object derived from
        /// the <see cref="ReceiptBase" /> class and their has the equal value of all properties.
        /// </summary>
        /// <param name="obj">The other object to compare.</param>
        /// <returns>True if current instance is equal with specfied object, otherwise False.</returns>
        protected override Boolean Equals(ReceiptBase obj)
        {
            // Only another InvoiceParagonReceipt can be equal; an InvoiceReceipt with the same
            // fields is not.
            var asObj = obj as InvoiceParagonReceipt;
            var result = asObj != null ? this.Equals(asObj) : false;

            return result;
        }

        /// <summary>
        /// Compares equality of the current <see cref="InvoiceParagonReceipt" /> with another <see cref="InvoiceParagonReceipt" />. Two object are considered equal if their has the equal value of all properties.
        /// </summary>
        /// <param name="other">The other object to compare.</param>
        /// <returns>True if current instance is equal with specfied object, otherwise False.</returns>
        public Boolean Equals(InvoiceParagonReceipt other)
        {
            if (other == null)
            {
                return false;
            }
            else if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // IssueDate is compared with == on DateTimeOffset, so two points in time match even
            // when their offsets differ.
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
                && (this.IssueDate == other.IssueDate)
                && (this.ParagonNumber == other.ParagonNumber)
                && (ReceiptPayments.Equals(this.Payments, other.Payments))
                ;

            return result;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Applies the receipt to specfied request.
        /// </summary>
        /// <param name="data">The request which receipt will be applied.</param>
        protected override void ApplyTo(ReceiptRegistrationRequestReceiptData data)
        {
            // The base fills the amount, invoice, payments and customer first; this override then
            // adds the paragon fields.
            base.ApplyTo(data);

            data.IssueDate = this.IssueDate;
            data.ParagonNumber = this.ParagonNumber;
        }

        #endregion
    }
}
