using System;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Represents receipt data transfer object for payout cash transfer (cash out) operation.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class WithdrawReceiptDTO : ReceiptBaseDTO
    {
        /// <summary>
        /// Creates new instance of the <see cref="WithdrawReceiptDTO"/> for serialization.
        /// </summary>
        public WithdrawReceiptDTO() { }


        /// <summary>
        /// Creates new instance of the <see cref="WithdrawReceiptDTO"/>.
        /// </summary>
        public WithdrawReceiptDTO(WithdrawReceipt receipt)
            : base(receipt)
        {
            // The base constructors run before this check and already reject a null receipt.
            if (receipt is null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

           // Only the amount is specific to a withdrawal; the shared receipt fields are copied by
           // the base constructors.
           Amount = receipt.Amount;
        }


        /// <summary>
        /// Withdrawan amount.
        /// </summary>
        [JsonProperty("amount", Required = Required.Always)]
        public decimal Amount { get; set; }
    }
}
