/*
 * Holds one stock card's fields along with its retail price, supplier and derived-unit lists, and
 * converts between that model and two other formats. Create builds an instance from a
 * T201_SkladovaKarta record. AsDocumentNode turns an instance into a DocumentNode tree, with the
 * item at the given level and each list entry as a child one level deeper. The three lists are
 * created once in the constructor and handed out by reference, so callers fill them in place
 * before export.
 */
using System;
using System.Collections.Generic;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    /// <summary>
    /// Represents a stock item (skladová karta).
    /// </summary>
    public class StockItem
    {
        /// <summary>
        /// Readonly and created in the constructor, so this list is never null and
        /// DerivedUnitOfMeasurements always returns this same instance.
        /// </summary>
        private readonly List<StockItemDerivedUnitOfMeasurement> derivedUnitOfMeasurements;

        private readonly List<StockItemRetailPriceInfo> retailPrices;

        private readonly List<StockItemSupplierInfo> suppliers;

        /// <summary>
        /// Initializes a new instance of the <see cref="StockItem"/> class.
        /// </summary>
        public StockItem()
        {
            // Creating all three lists here lets the loops in AsDocumentNode run on a fresh item
            // without null checks; an item with empty lists exports as a node with no children.
            derivedUnitOfMeasurements = new List<StockItemDerivedUnitOfMeasurement>();
            retailPrices = new List<StockItemRetailPriceInfo>();
            suppliers = new List<StockItemSupplierInfo>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string MeasurementUnit { get; set; }

        public string EAN { get; set; }

        /// <summary>
        /// Nullable, so a PLU that Create finds missing stays null and reaches the export as null
        /// rather than zero.
        /// </summary>
        public long? PLU { get; set; }

        public string JKPOV { get; set; }

        public decimal? Min { get; set; }

        public decimal? Max { get; set; }

        public string ForeignTitle { get; set; }

        /// <summary>
        /// Exported through ToExportString rather than as the raw enum value, as are WarrantyPeriod
        /// and Type.
        /// </summary>
        public VATRate? VATRate { get; set; }

        public string SyntheticAccount { get; set; }

        public string AnalyticalAccount { get; set; }

        public string SyntheticInvoicingAccount { get; set; }

        public string AnalyticalInvoicingAccount { get; set; }

        public string FreeItem { get; set; }

        public string Note { get; set; }

        public string AbbreviatedName { get; set; }

        public decimal? UnitOfMeasurementMass { get; set; }

        /// <summary>
        /// Maximálna dĺžka záručnej doby vyjadrená v celých rokoch
        /// </summary>
        public decimal? WarrantyLength { get; set; }

        /// <summary>
        /// Záručná doba mesiaceC, roky, dní
        /// </summary>
        public WarrantyPeriod? WarrantyPeriod { get; set; }

        /// <summary>
        /// Celní sadzebník pre jednotnú dokladovú evidenciu dovozu
        /// </summary>
        public string CSN { get; set; }

        /// <summary>
        /// Číselník veličín a hodnôt pre jednotnú dokladovú evidenciu dovozu
        /// </summary>
        public string DIN { get; set; }

        /// <summary>
        /// Banner pre jednotnú dokladovú evidenciu dovozu
        /// </summary>
        public string BN { get; set; }

        public decimal? ImportSurchage { get; set; }

        public decimal? Toll { get; set; }

        /// <summary>
        /// Colný sadzobník (EN 82010000)
        /// 
        /// Toto pole sa používa len pri spolupráci so systémom KROS Colný sadzobník
        /// </summary>
        public string TollTariff { get; set; }

        public decimal? StandardQuantity { get; set; }

        public long? LinkedCardId { get; set; }

        public StockItemType? Type { get; set; }

        public int? CommodityGroup { get; set; }

        public decimal? DefaultRetailPrice { get; set; }

        public decimal? DefaultRetailPriceWithVAT { get; set; }

        public string SyntheticAcquisitionAccount { get; set; }

        public string AnalyticalAcquisitionAccount { get; set; }

        public string OriginCountry { get; set; }

        public string Description { get; set; }

        public string ISTCode { get; set; }

        public decimal? ISTCoefficientKG { get; set; }

        public decimal? ISTAdditionalUnitOfMeasurementCoefficient { get; set; }

        /// <summary>
        /// Kept as a nullable int rather than a bool and passed to the export unchanged, like
        /// SendToEshop.
        /// </summary>
        public int? Inactive { get; set; }

        public string UnitOfMeasurementForUnitPrice { get; set; }

        public decimal? UnitOfMeasurementForUnitPriceCoefficient { get; set; }

        public decimal? RecyclationFundCoefficient { get; set; }

        public string EvidenceCode { get; set; }

        public string SequenceCode { get; set; }

        public string SyntheticCostsAccount { get; set; }

        public string AnalyticalCostsAccount { get; set; }

        public decimal? UnitOfMeasurementVolume { get; set; }

        public int? SendToEshop { get; set; }

        /// <summary>
        /// Private setter, so only Create assigns it, from C109_Mnozstvo. AsDocumentNode does not
        /// export it, and it does not export Id either.
        /// </summary>
        public decimal? StockQuantity { get; private set; }

        /// <summary>
        /// No setter: callers add entries to the returned list itself, and those entries become
        /// child nodes in AsDocumentNode.
        /// </summary>
        public List<StockItemRetailPriceInfo> RetailPrices
        {
            get { return retailPrices; }
        }

        public List<StockItemSupplierInfo> Suppliers
        {
            get { return suppliers; }
        }

        public List<StockItemDerivedUnitOfMeasurement> DerivedUnitOfMeasurements
        {
            get { return derivedUnitOfMeasurements; }
        }

        /// <summary>
        /// Builds the export node for this item at the level the caller gives, and places all of
        /// its list entries one level below it.
        /// </summary>
        internal IDocumentNode AsDocumentNode(byte level)
        {
            // Values reach DocumentNode positionally, so this argument order is what the node
            // receives. Strings go through Crop with a per-field number, such as Name 200, Code 20
            // and OriginCountry 2. The ?. operator keeps a null string null instead of calling
            // Crop, and enums are converted with ToExportString.
            var node = new DocumentNode(level, Name?.Crop(200), Code?.Crop(20), MeasurementUnit?.Crop(5), EAN?.Crop(18), PLU, JKPOV?.Crop(12), Min, Max, ForeignTitle?.Crop(50), VATRate?.ToExportString(), SyntheticAccount?.Crop(3), AnalyticalAccount?.Crop(6), SyntheticInvoicingAccount?.Crop(3), AnalyticalInvoicingAccount?.Crop(6), FreeItem?.Crop(50), Note?.Crop(100), AbbreviatedName?.Crop(100), UnitOfMeasurementMass, WarrantyLength, WarrantyPeriod?.ToExportString(), CSN?.Crop(12), DIN?.Crop(12), BN?.Crop(12), ImportSurchage, Toll, TollTariff?.Crop(10), StandardQuantity, LinkedCardId, Type?.ToExportString(), CommodityGroup, DefaultRetailPrice, DefaultRetailPriceWithVAT, SyntheticAcquisitionAccount?.Crop(3), AnalyticalAcquisitionAccount?.Crop(6), OriginCountry?.Crop(2), Description?.Crop(100), ISTCode?.Crop(10), ISTCoefficientKG, ISTAdditionalUnitOfMeasurementCoefficient, Inactive, UnitOfMeasurementForUnitPrice?.Crop(5), UnitOfMeasurementForUnitPriceCoefficient, RecyclationFundCoefficient, EvidenceCode?.Crop(5), SequenceCode?.Crop(5), SyntheticCostsAccount?.Crop(3), AnalyticalCostsAccount?.Crop(6), UnitOfMeasurementVolume, SendToEshop);

            // Children sit one level deeper, so an item exported at level 1 gets children at level
            // 2. The cast is needed because adding an int to a byte yields an int.
            var currentLevel = (byte) (level + 1);

            // Children are appended in a fixed order: all retail prices, then suppliers, then
            // derived units. An empty list adds nothing.
            foreach (var item in retailPrices)
            {
                var child = item.AsDocumentNode(currentLevel);
                node.AddChild(child);
            }

            foreach (var supplier in suppliers)
            {
                var child = supplier.AsDocumentNode(currentLevel);
                node.AddChild(child);
            }

            // Reads through the property, which returns the same list as the field the loops above
            // use.
            foreach (var item in DerivedUnitOfMeasurements)
            {
                var child = item.AsDocumentNode(currentLevel);
                node.AddChild(child);
            }

            return node;
        }

        /// <summary>
        /// Maps a T201_SkladovaKarta record onto a new StockItem. Only scalar fields are copied, so
        /// the three lists come back empty and must be filled separately before AsDocumentNode can
        /// emit children.
        /// </summary>
        internal static StockItem Create(T201_SkladovaKarta value)
        {
            var item = new StockItem();
            // Id takes .Value directly, while the other nullable source fields below are checked
            // with HasValue first.
            item.Id = value.C000_ID.Value;
            item.Name = value.C100_Nazov;
            item.Code = value.C030_CisloKarty;
            item.MeasurementUnit = value.C107_Jednotka;
            item.EAN = value.C102_EAN;
            // Each HasValue ? cast : null line keeps a missing source value as null and otherwise
            // casts it to the model's type. For example, a present C111_SadzbaDPH becomes a
            // VATRate and a present C120_TypKarty becomes a StockItemType.
            item.PLU = value.C103_PLU.HasValue ? (long?) value.C103_PLU : null;
            item.JKPOV = value.C104_JKPOV;
            item.Min = value.C105_Min.HasValue ? (decimal?) value.C105_Min : null;
            item.Max = value.C106_Max.HasValue ? (decimal?) value.C106_Max : null;
            item.ForeignTitle = value.C101_Nazov2;
            item.VATRate = value.C111_SadzbaDPH.HasValue ? (VATRate?) value.C111_SadzbaDPH : null;
            item.SyntheticAccount = value.C225_SyntetickyUcet;
            item.AnalyticalAccount = value.C226_AnalytickyUcet;
            item.SyntheticInvoicingAccount = value.C227_SyntetickyUcetFakt;
            item.AnalyticalInvoicingAccount = value.C228_AnalytickyUcetFakt;
            item.FreeItem = value.C115_Volne;
            item.Note = value.C097_Poznamka;
            item.AbbreviatedName = value.C121_SkratenyNazov;
            item.UnitOfMeasurementMass = value.C128_HmotnostMJ.HasValue ? (decimal?) value.C128_HmotnostMJ : null;
            item.WarrantyLength = value.C116_ZarucnaDoba.HasValue ? (decimal?) value.C116_ZarucnaDoba : null;
            item.WarrantyPeriod = value.C117_ZarucnaDobaTyp.HasValue ? (WarrantyPeriod?) value.C117_ZarucnaDobaTyp : null;
            item.CSN = value.C122_CSN;
            item.DIN = value.C123_DIN;
            item.BN = value.C124_BN;
            item.ImportSurchage = value.C113_DovoznaPrirazka.HasValue ? (decimal?) value.C113_DovoznaPrirazka : null;
            item.Toll = value.C114_Clo.HasValue ? (decimal?) value.C114_Clo : null;
            item.TollTariff = value.C129_ColnySadzobnik;
            item.StandardQuantity = value.C125_BezneMnozstvo.HasValue ? (decimal?) value.C125_BezneMnozstvo : null;
            item.LinkedCardId = value.C011_IDLinkKarta.HasValue ? (long?) value.C011_IDLinkKarta : null;
            item.Type = value.C120_TypKarty.HasValue ? (StockItemType?) value.C120_TypKarty : null;
            item.CommodityGroup = value.C132_TovarovaSkupina.HasValue ? (int?) value.C132_TovarovaSkupina : null;
            // These two prices are assigned directly, without the HasValue pattern the
            // neighbouring numeric fields use.
            item.DefaultRetailPrice = value.C136_PredvolenaPredajnaCena;
            item.DefaultRetailPriceWithVAT = value.C137_PredvolenaPredajnaCenaSDPH;
            item.SyntheticAcquisitionAccount = value.C229_SyntetickyUcetObst;
            item.AnalyticalAcquisitionAccount = value.C230_AnalytickyUcetObst;
            item.OriginCountry = value.C026_KodKrajinyPovodu_IST;
            item.Description = value.C098_OpisTovaru_IST;
            item.ISTCode = value.C027_KodTovaru_IST;
            item.ISTCoefficientKG = value.C138_KoeficientPreKG_IST.HasValue ? (decimal?) value.C138_KoeficientPreKG_IST : null;
            item.ISTAdditionalUnitOfMeasurementCoefficient = value.C139_KoeficientPreDMJ_IST.HasValue ? (decimal?) value.C139_KoeficientPreDMJ_IST : null;
            item.Inactive = value.C090_Neaktivny.HasValue ? (int?) value.C090_Neaktivny : null;
            item.UnitOfMeasurementForUnitPrice = value.C140_MJPreJC;
            item.UnitOfMeasurementForUnitPriceCoefficient = value.C141_MJPreJCKoef.HasValue ? (decimal?) value.C141_MJPreJCKoef : null;
            item.RecyclationFundCoefficient = value.C142_KoefRecFond.HasValue ? (decimal?) value.C142_KoefRecFond : null;
            item.EvidenceCode = value.C025_KodEvidencia;
            item.SequenceCode = value.C021_KodCiselnaRada;
            item.SyntheticCostsAccount = value.C231_SyntetickyUcetNakl;
            item.AnalyticalCostsAccount = value.C232_AnalytickyUcetNakl;
            item.UnitOfMeasurementVolume = value.C143_ObjemMJ.HasValue ? (decimal?) value.C143_ObjemMJ : null;
            item.SendToEshop = value.C155_DoEshopu.HasValue ? (int?) value.C155_DoEshopu : null;
            item.StockQuantity = value.C109_Mnozstvo.HasValue ? (decimal?) value.C109_Mnozstvo : null;

            return item;
        }

        /// <summary>
        /// Returns RetailPriceWithVAT of the first entry in RetailPrices, or null when the list is
        /// empty. If entries were added with 12.00 and then 9.50, it returns 12.00, the first one,
        /// not the lowest.
        /// </summary>
        public decimal? GetFirstRetailPriceWithVATOrDefault()
        {
            decimal? firstPriceWithVAT = null;
            var priceInfos = RetailPrices;
            // Index 0 is read only after the count check, so an empty list yields null instead of
            // throwing.
            if (priceInfos != null && priceInfos.Count > 0)
            {
                var initialPriceInfo = priceInfos[0];
                firstPriceWithVAT = initialPriceInfo.RetailPriceWithVAT;
            }
            return firstPriceWithVAT;
        }
    }
}
