/*
 * A registration request typed to InvoiceParagonReceipt, so Data returns the receipt without a
 * cast; an external id is optional.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterInvoiceParagonReceiptRequest : RegisterReceiptRequest<InvoiceParagonReceipt>
    {
        public RegisterInvoiceParagonReceiptRequest(InvoiceParagonReceipt receipt)
            : base(receipt)
        {
        }

        public RegisterInvoiceParagonReceiptRequest(ID externalId, InvoiceParagonReceipt receipt)
            : base(externalId, receipt)
        {
        }

        /// <summary>
        /// Lets an InvoiceParagonReceipt be used directly as a request. A null receipt converts to
        /// null rather than reaching the base constructor, which throws on null data.
        /// </summary>
        public static implicit operator RegisterInvoiceParagonReceiptRequest(InvoiceParagonReceipt receipt)
        {
            if (receipt == null) return null;
            return new RegisterInvoiceParagonReceiptRequest(receipt);
        }
    }
}
