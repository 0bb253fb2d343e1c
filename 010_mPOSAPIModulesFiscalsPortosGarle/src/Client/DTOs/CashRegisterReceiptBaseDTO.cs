/*
 * Maps a receipt model with items, payments and rounding into the JSON body that the cash-register
 * and invalid receipt DTOs share. Each item and payment is wrapped in its own DTO, and the
 * rounding amount is copied as a decimal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    internal abstract class CashRegisterReceiptBaseDTO : ReceiptBaseDTO
    {
        public CashRegisterReceiptBaseDTO() : base()
        {
        }

        public CashRegisterReceiptBaseDTO(CashRegisterReceiptBase receipt) : base(receipt)
        {
            // This check runs only after the base constructor has already been given the receipt,
            // so it guards the mapping below.
            if (receipt == null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            Items = receipt.Items
                           .Select(i => new ReceiptItemDTO(i))
                           .ToList();
            // A null payment list stays null, and NullValueHandling.Ignore then leaves it out of
            // the JSON.
            Payments = receipt.Payments?
                              .Select(i => new ReceiptPaymentDTO(i))
                              .ToList();
            RoundingAmount = (Decimal)receipt.RoundingAmount;
        }

        /// <summary>
        /// Required.Always makes Json.NET reject a body where items is missing or null when reading
        /// it.
        /// </summary>
        [JsonProperty("items", Required = Required.Always)]
        public List<ReceiptItemDTO> Items { get; set; }

        [JsonProperty("payments", NullValueHandling = NullValueHandling.Ignore)]
        public List<ReceiptPaymentDTO> Payments { get; set; }

        [JsonProperty("roundingAmount", NullValueHandling = NullValueHandling.Ignore)]
        public Decimal? RoundingAmount { get; set; }
    }
}
