/*
 * A registration request typed to WithdrawReceipt, so Data returns the receipt without a cast; an
 * external id is optional.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterWithdrawReceiptRequest : RegisterReceiptRequest<WithdrawReceipt>
    {
        public RegisterWithdrawReceiptRequest(WithdrawReceipt receipt)
            : base(receipt)
        {
        }

        public RegisterWithdrawReceiptRequest(ID externalId, WithdrawReceipt receipt)
            : base(externalId, receipt)
        {
        }

        /// <summary>
        /// Lets a WithdrawReceipt be passed as a request. A null receipt converts to null rather
        /// than reaching the base constructor, which throws on null data.
        /// </summary>
        public static implicit operator RegisterWithdrawReceiptRequest(WithdrawReceipt receipt)
        {
            if (receipt == null) return null;
            return new RegisterWithdrawReceiptRequest(receipt);
        }
    }
}
