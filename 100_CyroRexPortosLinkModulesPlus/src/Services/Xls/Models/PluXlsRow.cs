using Ganss.Excel;
using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Models;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

/// <summary>
/// One row of the PLUs sheet (also one line of the PLUs CSV file). A PLU is identified by its stock
/// and code. The price is given with VAT (CENA) or without it (CENA_BEZ_DPH, turned into the retail
/// price with the rate of the PLU's VAT category); PRIJEM is a stock quantity to receive (positive)
/// or to issue (negative). Blank cells leave the PLU's values as they are.
/// </summary>
internal sealed class PluXlsRow : IPartialPlu
{
    [Column("SKLAD")]
    public string StockName { get; set; } = "";

    [Column("CISLO")]
    public int? Code { get; set; }

    [Column("NAZOV")]
    public string Name { get; set; } = "";

    [Column("POPIS")]
    public string? Description { get; set; }

    [Column("SKUPINA")]
    public string? ArticleCategoryLabel { get; set; }

    [Column("TLACIARNE")]
    public string? OrderEndpointNames { get; set; }

    [Column("JEDNOTKA")]
    public string? Unit { get; set; }

    [Column("DPH")]
    public int? VatCategoryNumber { get; set; }

    [Column("CENA")]
    public decimal? RetailPrice { get; set; }

    [Column("CENA_BEZ_DPH")]
    public decimal? RetailPriceExcludingVat { get; set; }

    [Column("TYP")]
    public string? Type { get; set; }

    [Column("AKTIVNY")]
    public bool? IsActive { get; set; }

    [Column("ZASOBA")]
    public decimal? StockQuantity { get; set; }

    [Column("PRIJEM")]
    public decimal? StockQuantityDelta { get; set; }

    /// <summary>
    /// The receipt (recipe) lines of this PLU, from the receipts sheet.
    /// </summary>
    internal List<ReceiptXlsRow> ReceiptRows { get; } = new();

    /// <summary>
    /// A code of zero or below, or a blank stock name, means the row has no id.
    /// </summary>
    public bool TryGetPluId(out PluId pluId)
    {
        if (Code.HasValue && Code.Value > 0 && !string.IsNullOrWhiteSpace(StockName))
        {
            pluId = new PluId(Code.Value, StockName);
            return true;
        }

        pluId = default;
        return false;
    }

    /// <summary>
    /// A zero quantity still counts as given.
    /// </summary>
    public bool TryGetStockQuantityDelta([NotNullWhen(true)] out decimal? stockQuantityDelta)
    {
        stockQuantityDelta = StockQuantityDelta;
        return stockQuantityDelta.HasValue;
    }

    /// <summary>
    /// Uses the row's own DPH category, not the PLU's. For example, 10.00 without VAT at a 20 %
    /// rate gives 10.00 × 1.2 = 12.00. Returns false when either cell is blank or the category has
    /// no known rate.
    /// </summary>
    public bool TryGetRetailPriceExcludingVat(IVatRateProvider vatRateProvider, string currencyLabel, [NotNullWhen(true)] out UnitPrice? retailPrice)
    {
        if (vatRateProvider is null) throw new ArgumentNullException(nameof(vatRateProvider));

        if (RetailPriceExcludingVat.HasValue
            && VatCategoryNumber.HasValue
            && vatRateProvider.TryGetVatRate(VatCategoryNumber.Value, out var vatRate))
        {
            retailPrice = new UnitPrice(RetailPriceExcludingVat.Value * (1 + (decimal)vatRate / 100m), currencyLabel);
            return true;
        }

        retailPrice = null;
        return false;
    }

    public bool BindTo(Plu model)
    {
        if (model is null) throw new ArgumentNullException(nameof(model));

        var result = false;
        if (!string.IsNullOrWhiteSpace(StockName) && model.StockName != StockName)
        {
            model.StockName = StockName;
            result = true;
        }

        if (Code.HasValue && Code.Value > 0 && model.Code != Code.Value)
        {
            model.Code = Code.Value;
            result = true;
        }

        if (!string.IsNullOrEmpty(Name) && model.Name != Name)
        {
            model.Name = Name;
            result = true;
        }

        if (!string.IsNullOrEmpty(Description) && model.Description != Description)
        {
            model.Description = Description;
            result = true;
        }

        if (!string.IsNullOrEmpty(ArticleCategoryLabel) && model.ArticleCategoryLabel != ArticleCategoryLabel)
        {
            model.ArticleCategoryLabel = ArticleCategoryLabel;
            result = true;
        }

        // Entries are split on commas and trimmed, and empty ones are dropped: " A, B,,C" gives A,
        // B, C. The comparison is order-sensitive, so the same names in another order replace the
        // list. An empty string yields no names and clears the list; only null leaves it.
        if (OrderEndpointNames is not null)
        {
            var names = OrderEndpointNames.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (!names.SequenceEqual(model.OrderEndpointNames ?? Enumerable.Empty<string>()))
            {
                model.OrderEndpointNames = new OrderEndpointNames(names.ToList());
                result = true;
            }
        }

        if (!string.IsNullOrEmpty(Unit) && model.Unit != Unit)
        {
            model.Unit = Unit;
            result = true;
        }

        if (VatCategoryNumber.HasValue && model.VatCategory != VatCategoryNumber.Value)
        {
            model.VatCategory = VatCategoryNumber.Value;
            result = true;
        }

        // The price keeps the PLU's currency label. CENA_BEZ_DPH is not applied here; it is read
        // through TryGetRetailPriceExcludingVat.
        if (RetailPrice.HasValue && model.RetailPrice.Amount != RetailPrice.Value)
        {
            model.RetailPrice = new UnitPrice(RetailPrice.Value, model.RetailPrice.CurrencyLabel);
            result = true;
        }

        // The name is matched without regard to case, and text that parses to no PluType is
        // ignored.
        if (!string.IsNullOrWhiteSpace(Type) && Enum.TryParse<PluType>(Type, true, out var type) && model.Type != type)
        {
            model.Type = type;
            result = true;
        }

        if (IsActive.HasValue && model.IsActive != IsActive.Value)
        {
            model.IsActive = IsActive.Value;
            result = true;
        }

        // The receipt is replaced only when the receipts sheet gave lines for this PLU; with none,
        // the existing receipt stays. Line order matters in the comparison.
        if (ReceiptRows.Count > 0)
        {
            var receiptItems = ReceiptRows
                .Select(i => new PluReceiptItem(new PluId(i.ItemCode, i.ItemStockName), new Quantity(i.Quantity)))
                .ToList();
            if (model.Receipt is null || !receiptItems.SequenceEqual(model.Receipt, new PluReceiptItemEqualityComparer()))
            {
                model.Receipt = new PluReceipt(receiptItems);
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// The price without VAT is derived and rounded to six places: 10.00 at 20 % gives 8.333333. It
    /// is null when the PLU's category has no VAT in the list. PRIJEM is left blank.
    /// </summary>
    public static PluXlsRow FromPlu(Plu plu, IReadOnlyList<VatModel> vats)
    {
        if (plu is null) throw new ArgumentNullException(nameof(plu));

        var vat = vats.FirstOrDefault(i => i.Category == plu.VatCategory);
        return new PluXlsRow
        {
            StockName = plu.StockName,
            Code = plu.Code,
            Name = plu.Name,
            Description = plu.Description,
            ArticleCategoryLabel = plu.ArticleCategoryLabel,
            OrderEndpointNames = plu.OrderEndpointNames is null ? null : string.Join(",", plu.OrderEndpointNames),
            Unit = plu.Unit,
            VatCategoryNumber = plu.VatCategory,
            RetailPrice = plu.RetailPrice.Amount,
            RetailPriceExcludingVat = vat is null ? null : System.Math.Round(plu.RetailPrice.Amount / (1 + (decimal)vat.Rate / 100m), 6),
            Type = plu.Type.ToString(),
            IsActive = plu.IsActive,
            StockQuantity = plu.StockQuantity?.Amount,
        };
    }
}
