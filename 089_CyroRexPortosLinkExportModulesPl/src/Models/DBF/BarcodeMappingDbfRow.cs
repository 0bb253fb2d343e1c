using CyroRex.DBF.Attributes;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    /// <summary>
    /// A barcode of a product, the product named by its code and stock.
    /// </summary>
    internal class BarcodeMappingDbfRow
    {
        [StringColumn("CK", 20)]
        public string Barcode { get; set; }

        [StringColumn("KOD", 10)]
        public string PluCode { get; set; }

        [StringColumn("SKLAD", 20)]
        public string PluStockName { get; set; }
    }
}
