/*
 * A registration request typed to CashRegisterReceipt, so Data returns the receipt without a cast;
 * an external id is optional.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterCashRegisterReceiptRequest : RegisterReceiptRequest<CashRegisterReceipt>
    {
        public RegisterCashRegisterReceiptRequest(CashRegisterReceipt receipt)
            : base(receipt)
        {
        }

        public RegisterCashRegisterReceiptRequest(ID externalId, CashRegisterReceipt receipt)
            : base(externalId, receipt)
        {
        }

        /// <summary>
        /// Lets a CashRegisterReceipt be passed where this request is expected. A null receipt
        /// converts to null instead of reaching the base constructor, which throws on null data.
        /// </summary>
        public static implicit operator RegisterCashRegisterReceiptRequest(CashRegisterReceipt receipt)
        {
            if (receipt == null) return null;
            return new RegisterCashRegisterReceiptRequest(receipt);
        }
    }
}
