using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    /// <summary>
    /// A stock: its name and description.
    /// </summary>
    internal class StockDbfRow
    {
        [StringColumn("SKLAD", 20)]
        public string Name { get; set; }

        [StringColumn("NAZ", 40, false)]
        public string Description { get; set; }

        /// <summary>
        /// A blank description falls back to the trimmed name. Import trims the values, but export
        /// writes them as stored.
        /// </summary>
        public Stock AsStock() => new Stock
        {
            Name = Name?.Trim(),
            Description = string.IsNullOrWhiteSpace(Description) ? Name?.Trim() : Description.Trim(),
        };

        public static StockDbfRow FromStock(Stock stock) => new StockDbfRow
        {
            Name = stock.Name,
            Description = stock.Description,
        };
    }
}
