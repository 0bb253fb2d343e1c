using System.Collections.Generic;
using System.Linq;
using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS
{
    /// <summary>
    /// One ingredient of a product's receipt: the product, the ingredient product and its quantity
    /// in the ingredient's unit.
    /// </summary>
    internal class ReceiptXlsRow
    {
        [StringColumn("CISLO", 20)]
        public string PluCode { get; set; }

        [StringColumn("SKLAD", Constants.MaxOleDbColumnContentLength)]
        public string PluStockName { get; set; }

        [StringColumn("SUROVINA_CISLO", 20)]
        public string ReceiptItemPluCode { get; set; }

        [StringColumn("SUROVINA_SKLAD", Constants.MaxOleDbColumnContentLength)]
        public string ReceiptItemPluStockName { get; set; }

        [NumericColumn("MNOZSTVO", 15, 4, false)]
        public decimal? Quantity { get; set; }

        /// <summary>
        /// Builds one row per receipt item, each repeating the product's own code and stock name. A
        /// product with an empty receipt gives no rows.
        /// </summary>
        public static IEnumerable<ReceiptXlsRow> FromPlu(Plu plu)
        {
            // Select is lazy, so the rows are built only when enumerated and reflect plu.Receipt
            // at that time.
            return plu.Receipt.Select(item => new ReceiptXlsRow
            {
                PluCode = plu.Code.ToString(),
                PluStockName = plu.StockName,
                ReceiptItemPluCode = item.PluId.Code.ToString(),
                ReceiptItemPluStockName = item.PluId.StockName,
                Quantity = item.Quantity.Amount,
            });
        }
    }
}
