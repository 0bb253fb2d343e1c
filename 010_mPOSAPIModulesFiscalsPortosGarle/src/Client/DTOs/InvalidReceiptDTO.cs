/*
 * Request body for an invalid receipt. It adds nothing to the shared cash-register mapping and
 * gives the client a distinct type for the invalid receipt overloads.
 */
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    internal sealed class InvalidReceiptDTO : CashRegisterReceiptBaseDTO
    {
        public InvalidReceiptDTO() : base()
        {
        }

        public InvalidReceiptDTO(InvalidReceipt receipt) : base(receipt)
        {
        }
    }
}
