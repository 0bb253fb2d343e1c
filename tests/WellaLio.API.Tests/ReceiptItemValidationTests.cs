using WellaLio.API.DTOs;
using WellaLio.Core.Data;

namespace WellaLio.API.Tests;

/// <summary>
/// The rules the receipt registration job checks on each item before the receipt reaches the core (026's item
/// validator). The program itself can't start here (see the README), so the rules are checked directly.
/// </summary>
public sealed class ReceiptItemValidationTests
{
    private static ReceiptItemDTO Item(Action<ReceiptItemDTO>? change = null)
    {
        var item = new ReceiptItemDTO
        {
            Type = ReceiptItemType.Positive,
            Name = "Rozok",
            UnitPrice = 0.15m,
            Quantity = new QuantityDTO { Amount = 2m, Unit = "ks" },
            Price = 0.30m,
            VatRate = 20m,
        };
        change?.Invoke(item);
        return item;
    }

    [Fact]
    public void ASaleItem_Passes()
    {
        Assert.True(ReceiptItemDTOValidator.Instance.Validate(Item()).IsValid);
    }

    [Fact]
    public void ANonTaxableSaleItem_Passes()
    {
        // A sale item may leave out the VAT rate.
        Assert.True(ReceiptItemDTOValidator.Instance.Validate(Item(i => i.VatRate = null)).IsValid);
    }

    [Theory]
    [InlineData("price", nameof(ReceiptItemDTO.Price))]
    [InlineData("sign", nameof(ReceiptItemDTO.UnitPrice))]
    [InlineData("container", nameof(ReceiptItemDTO.VatRate))]
    [InlineData("correction", nameof(ReceiptItemDTO.ReferenceReceiptId))]
    [InlineData("voucher", nameof(ReceiptItemDTO.VoucherNumber))]
    public void AnItemBreakingARule_FailsOnThatMember(string rule, string member)
    {
        var item = Item(rule switch
        {
            // The price must be the unit price times the quantity.
            "price" => i => i.Price = 0.31m,
            // A sale item can't have a negative unit price.
            "sign" => i => { i.UnitPrice = -0.15m; i.Price = -0.30m; },
            // A returned container is non-taxable.
            "container" => i => i.Type = ReceiptItemType.ReturnedContainer,
            // A correction refers to the receipt it corrects.
            "correction" => i => i.Type = ReceiptItemType.Correction,
            // A voucher number only on a voucher item.
            "voucher" => i => i.VoucherNumber = "V-1",
            _ => throw new ArgumentOutOfRangeException(nameof(rule)),
        });

        var result = ReceiptItemDTOValidator.Instance.Validate(item);

        Assert.False(result.IsValid);
        Assert.Contains(result.Errors, e => e.MemberName == member);
    }
}
