/*
 * Converts a single receipt line between the core model and its JSON form. The constructor copies
 * every field from a core ReceiptItem and wraps quantity and seller in their own DTOs. ToModel
 * reverses this by filling a ReceiptItemData and building a ReceiptItem from it. Type, name,
 * price, unit price, quantity and VAT rate are required on the wire; description, reference
 * receipt, special regulation, voucher number and seller are omitted when null.
 */
using System;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class ReceiptItemDTO
    {
        public ReceiptItemDTO()
        { }

        public ReceiptItemDTO(WellaLio.Core.Data.ReceiptItem item)
        {
            if(item is null)
                throw new ArgumentNullException(nameof(item));

            // Seller is optional, so a missing seller stays null and the seller key is left out of
            // the JSON instead of holding an empty object.
            var seller = (item.Seller != null) ? new SellerDTO(item.Seller) : null;

            this.Type = item.Type;
            this.Name = item.Name;
            this.Description = item.Description;
            this.Price = item.Price;
            this.UnitPrice = item.UnitPrice;
            // Quantity is wrapped unconditionally, so the required quantity key always has an
            // object when this DTO is written.
            this.Quantity = new QuantityDTO(item.Quantity);
            this.ReferenceReceiptId = item.ReferenceReceiptId;
            this.VatRate = item.VatRate;
            this.SpecialRegulation = item.SpecialRegulation;
            this.VoucherNumber = item.VoucherNumber;
            this.Seller = seller;
        }

        [JsonProperty("type", Required = Required.Always)]
        public WellaLio.Core.Data.ReceiptItemType Type { get; set; }
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }
        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }
        [JsonProperty("price", Required = Required.Always)]
        public decimal Price { get; set; }
        [JsonProperty("unitPrice", Required = Required.Always)]
        public decimal UnitPrice { get; set; }
        [JsonProperty("quantity", Required = Required.Always)]
        public QuantityDTO Quantity { get; set; }
        [JsonProperty("referenceReceiptId", NullValueHandling = NullValueHandling.Ignore)]
        public string ReferenceReceiptId { get; set; }
        [JsonProperty("vatRate", Required = Required.Always)]
        public decimal VatRate { get; set; }
        [JsonProperty("specialRegulation", NullValueHandling = NullValueHandling.Ignore)]
        public WellaLio.Core.Data.TaxFreeReason? SpecialRegulation { get; set; }
        [JsonProperty("voucherNumber", NullValueHandling = NullValueHandling.Ignore)]
        public string VoucherNumber { get; set; }
        [JsonProperty("seller", NullValueHandling = NullValueHandling.Ignore)]
        public SellerDTO Seller { get; set; }


        internal WellaLio.Core.Data.ReceiptItem ToModel()
        {
            // ToModel can also run on a DTO built in code, where Quantity may be null; in that
            // case the model gets the default value of its quantity type.
            var quantity = (this.Quantity != null) ? this.Quantity.ToModel() : default;
            // A null seller converts to null through the conditional call instead of throwing.
            var seller = this.Seller?.ToModel();

            var data = new WellaLio.Core.Data.ReceiptItemData
                {
                    Type = this.Type,
                    Name = this.Name,
                    Description = this.Description,
                    Price = this.Price,
                    UnitPrice = this.UnitPrice,
                    Quantity = quantity,
                    ReferenceReceiptId = this.ReferenceReceiptId,
                    VatRate = this.VatRate,
                    SpecialRegulation = this.SpecialRegulation,
                    VoucherNumber = this.VoucherNumber,
                    Seller = seller,
                };

            return new WellaLio.Core.Data.ReceiptItem(data);
        }
    }
}
