using Ganss.Excel;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

/// <summary>
/// One line of the receipts (recipes) sheet: the quantity of an ingredient PLU in one unit of a PLU.
/// </summary>
internal sealed class ReceiptXlsRow
{
    [Column("SKLAD")]
    public string PluStockName { get; set; } = "";

    [Column("CISLO")]
    public int PluCode { get; set; }

    [Column("SUROVINA_SKLAD")]
    public string ItemStockName { get; set; } = "";

    [Column("SUROVINA_CISLO")]
    public int ItemCode { get; set; }

    [Column("MNOZSTVO")]
    public decimal Quantity { get; set; }

    public static IEnumerable<ReceiptXlsRow> FromPlu(Plu plu)
        => plu.Receipt.Select(i => new ReceiptXlsRow
        {
            PluStockName = plu.StockName,
            PluCode = plu.Code,
            ItemStockName = i.PluId.StockName,
            ItemCode = i.PluId.Code,
            Quantity = i.Quantity.Amount,
        });
}

internal static class XlsRowExtensions
{
    /// <summary>
    /// Hands each receipt line to the PLU row of the same stock and code; lines of PLUs not in the
    /// sheet are left out.
    /// </summary>
    public static void BindTo(this IEnumerable<ReceiptXlsRow> receiptRows, IReadOnlyCollection<PluXlsRow> pluRows)
    {
        foreach (var receiptRow in receiptRows)
        {
            var pluRow = pluRows.FirstOrDefault(i => i.Code == receiptRow.PluCode && i.StockName == receiptRow.PluStockName);
            pluRow?.ReceiptRows.Add(receiptRow);
        }
    }

    /// <summary>
    /// The article categories the PLU rows name that have no row of their own.
    /// </summary>
    public static IReadOnlyList<ArticleCategoryXlsRow> GetMissingArticleCategories(this IEnumerable<PluXlsRow> pluRows, IEnumerable<ArticleCategoryXlsRow> articleCategoryRows)
        => pluRows.Select(i => i.ArticleCategoryLabel)
            .Where(i => !string.IsNullOrWhiteSpace(i))
            .Distinct()
            .Where(label => !articleCategoryRows.Any(i => i.Label == label))
            .Select(label => new ArticleCategoryXlsRow { Label = label! })
            .ToList();

    /// <summary>
    /// The order endpoints the PLU rows name that have no row of their own; they are added inactive.
    /// </summary>
    public static IReadOnlyList<OrderEndpointXlsRow> GetMissingOrderEndpoints(this IEnumerable<PluXlsRow> pluRows, IEnumerable<OrderEndpointXlsRow> orderEndpointRows)
        => pluRows.SelectMany(i => (i.OrderEndpointNames ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            .Distinct()
            .Where(name => !orderEndpointRows.Any(i => i.Name == name))
            .Select(name => new OrderEndpointXlsRow { Name = name, IsActive = false })
            .ToList();

    /// <summary>
    /// The stocks the PLU rows name that have no row of their own.
    /// </summary>
    public static IReadOnlyList<StockXlsRow> GetMissingStocks(this IEnumerable<PluXlsRow> pluRows, IEnumerable<StockXlsRow> stockRows)
        => pluRows.Select(i => i.StockName)
            .Where(i => !string.IsNullOrWhiteSpace(i))
            .Distinct()
            .Where(name => !stockRows.Any(i => i.Name == name))
            .Select(name => new StockXlsRow { Name = name })
            .ToList();
}
