using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS
{
    /// <summary>
    /// One row of the stocks sheet.
    /// </summary>
    internal class StockXlsRow
    {
        [StringColumn("NAZOV", Constants.MaxOleDbColumnContentLength)]
        public string Name { get; set; }

        [StringColumn("POPIS", Constants.MaxOleDbColumnContentLength, false)]
        public string Description { get; set; }

        /// <summary>
        /// An empty or missing description takes the name. For example, a row "Bar" with no POPIS
        /// gives a stock described as "Bar".
        /// </summary>
        public Stock AsStock()
        {
            return new Stock
            {
                Name = Name,
                Description = string.IsNullOrEmpty(Description) ? Name : Description,
            };
        }

        /// <summary>
        /// The description is copied as stored, so an empty one stays empty in the sheet.
        /// </summary>
        public static StockXlsRow FromStock(Stock stock)
        {
            return new StockXlsRow
            {
                Name = stock.Name,
                Description = stock.Description,
            };
        }
    }
}
