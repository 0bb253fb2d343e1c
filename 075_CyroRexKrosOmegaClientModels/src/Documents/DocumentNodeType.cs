/*
 * Lists the kinds of document node, each tagged through ExportValue with a code string whose
 * digits always equal the member's integer value, so PriceList = 10 carries "T10".
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models.Documents
{
    internal enum DocumentNodeType
    {
        /// <summary>
        /// Zero is the default for an unset field of this enum type, so an uninitialized node type
        /// reads as AccountingDocumentsEvidence.
        /// </summary>
        [ExportValue("T00")]
        AccountingDocumentsEvidence = 0,

        [ExportValue("T01")]
        Invoicing = 1,

        [ExportValue("T02")]
        StockTransfers = 2,

        [ExportValue("T03")]
        StorageCards = 3,

        [ExportValue("T04")]
        Partners = 4,

        [ExportValue("T05")]
        IncomingOrders = 5,

        /// <summary>
        /// Values 6 and 14 have no member, so casting either number to this enum yields an unnamed
        /// value.
        /// </summary>
        [ExportValue("T07")]
        Turnovers = 7,

        [ExportValue("T08")]
        Payments = 8,

        [ExportValue("T09")]
        ExchangeRates = 9,

        [ExportValue("T10")]
        PriceList = 10,

        [ExportValue("T11")]
        RetailPrices = 11,

        [ExportValue("T12")]
        Suppliers = 12,

        [ExportValue("T13")]
        DerivedMeasurementUnits = 13,

        [ExportValue("T15")]
        ShortTermAssets = 15,

        [ExportValue("T16")]
        ShortTermAssetsSelfEmployed = 16,

        [ExportValue("T17")]
        LongTermAssets = 17,

        [ExportValue("T18")]
        LongTermAssetsSelfEmployed = 18,

        [ExportValue("T19")]
        LongtermAssetsMovement = 19,

        [ExportValue("T20")]
        DialCOWA = 20
    }
}
