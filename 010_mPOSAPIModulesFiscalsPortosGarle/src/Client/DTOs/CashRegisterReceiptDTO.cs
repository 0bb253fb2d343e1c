/*
 * Builds the request body for a regular cash-register receipt: the shared item, payment and
 * rounding mapping plus an optional customer, with the receipt type fixed to CashRegister so the
 * client picks the cash_register path.
 */
using System;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    internal sealed class CashRegisterReceiptDTO : CashRegisterReceiptBaseDTO
    {
        public CashRegisterReceiptDTO() : base()
        {
        }

        public CashRegisterReceiptDTO(CashRegisterReceipt receipt) : base(receipt)
        {
            if (receipt == null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            ReceiptType = ReceiptType.CashRegister;
            // No customer gives a null property, which NullValueHandling.Ignore drops from the
            // JSON.
            Customer = receipt.Customer != null ? new CustomerDTO(receipt.Customer) : null;
        }

        [JsonProperty("customer", NullValueHandling = NullValueHandling.Ignore)]
        public CustomerDTO Customer { get; set; }
    }
}
