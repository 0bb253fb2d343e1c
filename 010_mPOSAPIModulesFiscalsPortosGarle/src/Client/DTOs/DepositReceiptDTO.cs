/*
 * Request body for a cash deposit receipt: the common receipt fields from the base DTO plus the
 * cash amount. The client registers it without an external id.
 */
using System;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    internal sealed class DepositReceiptDTO : ReceiptBaseDTO
    {
        public DepositReceiptDTO() : base()
        {
        }

        public DepositReceiptDTO(DepositReceipt receipt) : base(receipt)
        {
            if (receipt == null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            // The amount is required in the JSON, so it is always written, even when it is zero.
            Amount = (Decimal)receipt.Amount;
        }

        /// <summary>
        /// Výška vloženého obnosu v hotovom.
        /// </summary>
        [JsonProperty("amount", Required = Required.Always)]
        public Decimal Amount { get; set; }
    }
}
