/*
 * A registration request typed to DepositReceipt, so Data returns the receipt without a cast; an
 * external id is optional.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterDepositReceiptRequest : RegisterReceiptRequest<DepositReceipt>
    {
        public RegisterDepositReceiptRequest(DepositReceipt receipt)
            : base(receipt)
        {
        }

        public RegisterDepositReceiptRequest(ID externalId, DepositReceipt receipt)
            : base(externalId, receipt)
        {
        }

        /// <summary>
        /// A null receipt converts to null rather than reaching the base constructor, which throws
        /// ArgumentNullException on null data.
        /// </summary>
        public static implicit operator RegisterDepositReceiptRequest(DepositReceipt receipt)
        {
            if (receipt == null) return null;
            return new RegisterDepositReceiptRequest(receipt);
        }
    }
}
