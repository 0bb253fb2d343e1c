namespace WellaLio.Core.Data
{
    using System;

    /// <summary>
    /// Represents a base invoice receipt.
    /// </summary>
    public abstract class InvoiceReceiptBase : ReceiptBase
    {
        #region Private Fields

        private readonly InvoiceNumber rc;
        private readonly Amount rd;
        private RoundingAmount re;
        private ReceiptPayments rf;
        private Customer rg;

        #endregion

        #region Construction and Initalization

        /// <summary>
        /// Initializes a new instance of <see cref="InvoiceReceiptBase" /> class.
        /// </summary>
        /// <param name="cashRegisterCode"></param>
        /// <param name="invoiceNumber"></param>
        /// <param name="amount"></param>
        protected InvoiceReceiptBase(ORPCode cashRegisterCode, InvoiceNumber invoiceNumber, Amount amount)
            : base(cashRegisterCode)
        {
            // The invoice number is required; the amount is a value passed as given.
            this.rc = invoiceNumber ?? throw new ArgumentNullException(nameof(invoiceNumber));
            this.rd = amount;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the invoice number.
        /// </summary>
        public InvoiceNumber InvoiceNumber => this.rc;

        /// <summary>
        /// Gets the amoung of transaction.
        /// </summary>
        public Amount Amount => this.rd;

        /// <summary>
        /// Gets/Sets the rounding amount.
        /// </summary>
        public RoundingAmount RoundingAmount { get => this.re; set => this.re = value; }

        /// <summary>
        /// Gets/Sets the payments.
        /// </summary>
        public ReceiptPayments Payments { get => this.rf; set => this.rf = value; }

        /// <summary>
        /// Gets/Sets the customer.
        /// </summary>
        /// <remarks>V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.</remarks>
        [Obsolete("V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.")]
        public Customer Customer { get => this.rg; set => this.rg = value; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Applies the receipt to specfied request.
        /// </summary>
        /// <param name="data">The request which receipt will be applied.</param>
        protected override void ApplyTo(ReceiptRegistrationRequestReceiptData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // The payments are copied so the request does not share the list with the receipt.
            var payments = this.Payments?.Clone();

            // The amount sent includes the rounding, for example 10.00 with -0.02 rounding gives
            // 9.98; the rounding is also sent on its own.
            data.Amount = (Amount)((decimal)this.Amount + (decimal)this.RoundingAmount);
            data.RoundingAmount = this.RoundingAmount;

            data.InvoiceNumber = this.InvoiceNumber;
            data.Payments = payments;
            data.Customer = this.Customer;
        }

        #endregion
    }
}
