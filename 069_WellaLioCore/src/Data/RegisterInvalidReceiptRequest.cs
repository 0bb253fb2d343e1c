/*
 * A registration request typed to InvalidReceipt, so Data returns the receipt without a cast; an
 * external id is optional.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterInvalidReceiptRequest : RegisterReceiptRequest<InvalidReceipt>
    {
        public RegisterInvalidReceiptRequest(InvalidReceipt receipt)
            : base(receipt)
        {
        }

        public RegisterInvalidReceiptRequest(ID externalId, InvalidReceipt receipt)
            : base(externalId, receipt)
        {
        }

        /// <summary>
        /// A null receipt converts to null rather than reaching the base constructor, which throws
        /// ArgumentNullException on null data.
        /// </summary>
        public static implicit operator RegisterInvalidReceiptRequest(InvalidReceipt receipt)
        {
            if (receipt == null) return null;
            return new RegisterInvalidReceiptRequest(receipt);
        }
    }
}
