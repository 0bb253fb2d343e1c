using System;
using CyroRex.DBF.Attributes;

namespace CyroRex.Portos.Link.ExportModules.Sale.Models
{
    /// <summary>
    /// One DBF row; column names, widths and decimal places come from the attributes and define the
    /// file layout, so changing them changes the file format.
    /// </summary>
    public class SaleExportRow
    {
        /// <summary>
        /// Every row starts as a custom record unless a caller overrides the code.
        /// </summary>
        public SaleExportRow()
        {
            KOD = 'u';
        }

        /// <summary>
        /// p, u (sales, custom)
        /// </summary>
        [CharColumn("KOD")]
        public char KOD { get; set; }

        /// <summary>
        /// s,d,s,a (produced, purchased, surrender, add)
        /// </summary>
        [CharColumn("TYP")]
        public char TYP { get; set; }

        /// <summary>
        /// Warehouse
        /// </summary>
        [StringColumn("SKL", 3)]
        public string SKL { get; set; }

        /// <summary>
        /// Product IDs
        /// </summary>
        [StringColumn("OZN", 13)]
        public string OZN { get; set; }

        /// <summary>
        /// Product name.
        /// </summary>
        [StringColumn("NAZ", 20)]
        public string NAZ { get; set; }

        /// <summary>
        /// Untits.
        /// </summary>
        [StringColumn("JED", 3)]
        public string JED { get; set; }

        /// <summary>
        /// Quantity (4 decimal places)
        /// </summary>
        [NumericColumn("MNO", 15, 4)]
        public double MNO { get; set; }

        /// <summary>
        /// Retail value with VAT
        /// </summary>
        [NumericColumn("RES", 14, 2)]
        public double RES { get; set; }

        /// <summary>
        /// Retail selfcost with vat
        /// </summary>
        [NumericColumn("SKS", 14, 2)]
        public double SKS { get; set; }

        /// <summary>
        /// VAT percentage.
        /// </summary>
        [IntegerColumn("DPH", 2)]
        public int DPH { get; set; }

        /// <summary>
        /// VAT type (1, 2)
        /// </summary>
        [IntegerColumn("DPH_T", 1)]
        public int DPH_T { get; set; }

        /// <summary>
        /// Tax without VAT
        /// </summary>
        [NumericColumn("DAN", 14, 2)]
        public double DAN { get; set; }

        /// <summary>
        /// Discount.
        /// </summary>
        [NumericColumn("ZLAVA", 14, 2)]
        public double ZLAVA { get; set; }

        /// <summary>
        /// Second discount column with the same width and precision as the discount above.
        /// </summary>
        [NumericColumn("ZLAVA_P", 14, 2)]
        public double ZLAVA_P { get; set; }

        /// <summary>
        /// Document id.
        /// </summary>
        [StringColumn("DOK", 8)]
        public string DOK { get; set; }

        /// <summary>
        /// Customer Id.
        /// </summary>
        [StringColumn("PRA", 3)]
        public string PRA { get; set; }

        /// <summary>
        /// Terminal Id.
        /// </summary>
        [StringColumn("TER", 2)]
        public string TER { get; set; }

        /// <summary>
        /// Logical flag stored as a DBF true/false field.
        /// </summary>
        [LogicalColumn("ZAP")]
        public bool ZAP { get; set; }

        /// <summary>
        /// Date.
        /// </summary>
        [DateColumn("DEN")]
        public DateTime DEN { get; set; }

        /// <summary>
        /// Time.
        /// </summary>
        [StringColumn("CAS", 5)]
        public string CAS { get; set; }

        /// <summary>
        /// Daily sales log ID
        /// </summary>
        [StringColumn("ZAK", 8)]
        public string ZAK { get; set; }

        /// <summary>
        /// Product category ID
        /// </summary>
        [StringColumn("GRU", 3)]
        public string GRU { get; set; }

        /// <summary>
        /// Logical flag stored as a DBF true/false field.
        /// </summary>
        [LogicalColumn("FAKT")]
        public bool FAKT { get; set; }

        /// <summary>
        /// EPF number
        /// </summary>
        [StringColumn("FNO", 7)]
        public string FNO { get; set; }

        /// <summary>
        /// Logical flag stored as a DBF true/false field.
        /// </summary>
        [LogicalColumn("UZAV")]
        public bool UZAV { get; set; }

        /// <summary>
        /// Fiscal signature
        /// </summary>
        [StringColumn("SIG", 14)]
        public string SIG { get; set; }

        /// <summary>
        /// Discount ratio between product sales price and price excluding Tax
        /// </summary>
        [NumericColumn("REB", 15, 3)]
        public double REB { get; set; }

        /// <summary>
        /// Users.
        /// </summary>
        [StringColumn("DUC", 5)]
        public string DUC { get; set; }

        /// <summary>
        /// Dining table
        /// </summary>
        [StringColumn("STOL", 12)]
        public string STOL { get; set; }

        /// <summary>
        /// Sales type: 11 - cash, 12 - non-cash, 13 - gift voucher, 14 - card counter, 31 - invoice
        /// </summary>
        [StringColumn("STA", 1, false)]
        public string STA { get; set; }
    }
}
