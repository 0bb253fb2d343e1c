/*
 * Maps one receipt line between JSON and the domain ReceiptItem: the constructor copies a domain
 * item, including its nested quantity and optional seller, and ToReceiptItem builds a
 * ReceiptItemData back from the DTO.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class ReceiptItemDTO
{
    public ReceiptItemDTO()
    {
    }

    public ReceiptItemDTO(ReceiptItem item)
        : this()
    {
        if (item is null)
        {
            throw new System.ArgumentNullException(nameof(item));
        }

        // A missing seller stays null instead of becoming an empty SellerDTO, and ToReceiptItem
        // keeps that null through Seller?.
        var seller = item.Seller is not null ? new SellerDTO(item.Seller) : null;

        Type = item.Type;
        Name = item.Name;
        Price = item.Price;
        UnitPrice = item.UnitPrice;
        Quantity = new QuantityDTO(item.Quantity);
        ReferenceReceiptId = item.ReferenceReceiptId;
        VatRate = item.VatRate;
        SpecialRegulation = item.SpecialRegulation;
        VoucherNumber = item.VoucherNumber;
        Seller = seller;
        Description = item.Description;
    }

    /// <summary>
    /// Fields marked Required.Always must be present and non-null in incoming JSON, or Json.NET
    /// fails to deserialize.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public ReceiptItemType Type { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty(Required = Required.Always)]
    public decimal Price { get; set; }

    [JsonProperty(Required = Required.Always)]
    public decimal UnitPrice { get; set; }

    [JsonProperty(Required = Required.Always)]
    public QuantityDTO Quantity { get; set; }

    [JsonProperty]
    public string ReferenceReceiptId { get; set; }

    [JsonProperty]
    public decimal? VatRate { get; set; }

    [JsonProperty]
    public TaxFreeReason? SpecialRegulation { get; set; }

    [JsonProperty]
    public string VoucherNumber { get; set; }

    [JsonProperty]
    public SellerDTO? Seller { get; set; }

    [JsonProperty]
    public string Description { get; set; }

    public ReceiptItem ToReceiptItem()
    {
        var seller = Seller?.ToSeller();

        // The ! operators only silence nullable warnings and add no runtime check, so a null
        // Quantity would throw here. A missing VAT rate becomes VatRate.None, written with its
        // full type name because inside this class VatRate names the nullable property.
        return new ReceiptItem(new ReceiptItemData
        {
            Type = Type,
            Name = Name!,
            Price = Price!,
            UnitPrice = UnitPrice!,
            Quantity = Quantity!.ToQuantity(),
            ReferenceReceiptId = ReferenceReceiptId!,
            VatRate = VatRate.HasValue ? VatRate.Value : WellaLio.Core.Data.VatRate.None,
            SpecialRegulation = SpecialRegulation!,
            VoucherNumber = VoucherNumber!,
            Seller = seller!,
            Description = Description!,
        });
    }
}
