/*
 * A registration request typed to ParagonReceipt, so Data returns the receipt without a cast; an
 * external id is optional.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterParagonReceiptRequest : RegisterReceiptRequest<ParagonReceipt>
    {
        public RegisterParagonReceiptRequest(ParagonReceipt receipt)
            : base(receipt)
        {
        }

        public RegisterParagonReceiptRequest(ID externalId, ParagonReceipt receipt)
            : base(externalId, receipt)
        {
        }

        /// <summary>
        /// A null receipt converts to null rather than reaching the base constructor, which throws
        /// ArgumentNullException on null data.
        /// </summary>
        public static implicit operator RegisterParagonReceiptRequest(ParagonReceipt receipt)
        {
            if (receipt == null) return null;
            return new RegisterParagonReceiptRequest(receipt);
        }
    }
}
