/*
 * Flattens a ReceiptItem into primitives: name, price, unit price, VAT rate, voucher number,
 * description and reference receipt id become decimals and strings, while quantity and seller
 * become nested DTOs. ToReceiptItem converts each value back to its wrapper type in a
 * ReceiptItemData and builds the item from it.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class ReceiptItemDTO
{
    public ReceiptItemDTO()
    {
    }
    public ReceiptItemDTO(ReceiptItem model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        Name = (string)model.Name;
        Price = (decimal)model.Price;
        // Quantity is always wrapped, while the seller DTO is made only when a seller is present.
        this.Quantity = new QuantityDTO(model.Quantity);
        this.ReferenceReceiptId = (string?)model.ReferenceReceiptId;

        if (model.Seller is not null)
        {
            this.Seller = new SellerDTO(model.Seller);
        }

        SpecialRegulation = model.SpecialRegulation;
        Type = model.Type;
        UnitPrice = (decimal)model.UnitPrice;
        this.VatRate = (decimal?)model.VatRate;
        this.VoucherNumber = (string?)model.VoucherNumber;
        Description = (string?)model.Description;
    }

    public string Name { get; set; } = null!;
    public decimal Price { get; set; }
    public QuantityDTO Quantity { get; set; } = null!;
    public string? ReferenceReceiptId { get; set; }
    public SellerDTO? Seller { get; set; }
    public TaxFreeReason? SpecialRegulation { get; set; }
    public ReceiptItemType Type { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal? VatRate { get; set; }
    public string? VoucherNumber { get; set; }
    public string? Description { get; set; }

    public ReceiptItem ToReceiptItem()
    {
        // The reference id is trimmed first, so an id of only whitespace becomes empty and is
        // dropped to null below.
        var referenceReceiptId = this.ReferenceReceiptId?.Trim();

        // A missing Quantity DTO falls back to default. A reference id that is null or empty after
        // trimming becomes null. VAT rate, voucher number and description go through explicit
        // conversions even when null.
        var itemData = new ReceiptItemData()
        {
            Name = (ReceiptItemName)Name,
            Price = (Amount)Price,
            Quantity = this.Quantity?.ToQuantity() ?? default,
            ReferenceReceiptId = !string.IsNullOrEmpty(referenceReceiptId) ? new ReferenceReceiptId(referenceReceiptId) : null,
            Seller = this.Seller?.ToSeller(),
            SpecialRegulation = SpecialRegulation,
            Type = Type,
            UnitPrice = (UnitPriceAmount)UnitPrice,
            VatRate = (VatRate)this.VatRate,
            VoucherNumber = (VoucherNumber)this.VoucherNumber,
            Description = (ReceiptText)Description,
        };

        return (new ReceiptItem(itemData));
    }
}
