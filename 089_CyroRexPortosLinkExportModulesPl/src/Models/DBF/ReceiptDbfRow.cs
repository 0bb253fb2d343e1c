using System.Collections.Generic;
using System.Linq;
using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    /// <summary>
    /// One ingredient of a product's receipt, the quantity in the ingredient's unit.
    /// </summary>
    internal class ReceiptDbfRow
    {
        [StringColumn("KOD", 10)]
        public string PluCode { get; set; }

        [StringColumn("SKLAD", 20)]
        public string PluStockName { get; set; }

        [StringColumn("KODP", 10)]
        public string ReceiptItemPluCode { get; set; }

        [StringColumn("SKLADP", 20)]
        public string ReceiptItemPluStockName { get; set; }

        [NumericColumn("MNO", 12, 4, false)]
        public decimal? Quantity { get; set; }

        /// <summary>
        /// Writes one row per receipt item, with codes as text. A null receipt throws at once. The
        /// rows themselves are built lazily, when the sequence is enumerated.
        /// </summary>
        public static IEnumerable<ReceiptDbfRow> FromPlu(Plu plu)
        {
            return plu.Receipt.Select(item => new ReceiptDbfRow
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
