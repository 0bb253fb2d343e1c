/*
 * A registration request typed to InvoiceReceipt, so Data returns the receipt without a cast; an
 * external id is optional.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterInvoiceReceiptRequest : RegisterReceiptRequest<InvoiceReceipt>
    {
        public RegisterInvoiceReceiptRequest(InvoiceReceipt receipt)
            : base(receipt)
        {
        }

        public RegisterInvoiceReceiptRequest(ID externalId, InvoiceReceipt receipt)
            : base(externalId, receipt)
        {
        }

        /// <summary>
        /// A null receipt converts to null rather than reaching the base constructor, which throws
        /// ArgumentNullException on null data.
        /// </summary>
        public static implicit operator RegisterInvoiceReceiptRequest(InvoiceReceipt receipt)
        {
            if (receipt == null) return null;
            return new RegisterInvoiceReceiptRequest(receipt);
        }
    }
}
