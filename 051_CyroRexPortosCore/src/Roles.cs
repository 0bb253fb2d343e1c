/*
 * Permission list in which each member carries a Role attribute holding that permission's string
 * key. No member has an explicit value, so numbering starts at zero with Unknown and follows
 * declaration order. Keys are the member name in camel case, except for Unknown and the
 * DailySalesReport members.
 */
using CyroRex.Portos.Core.Attributes;

namespace CyroRex.Portos.Core
{
    /// <summary>
    /// Because values are implicit, inserting a member anywhere but the end shifts the number of
    /// every member after it, and anything holding roles as numbers instead of keys would then read
    /// a different role. Appending at the end keeps existing numbers.
    /// </summary>
    public enum Roles
    {
        /// <summary>
        /// Unknown is value 0, which is also the default of an uninitialized Roles variable, so a
        /// role never assigned reads as Unknown.
        /// </summary>
        [Role("")] Unknown,

        [Role("admin")] Admin,
        [Role("apiKeyCreate")] ApiKeyCreate,
        [Role("apiKeyUpdate")] ApiKeyUpdate,
        [Role("apiKeyDelete")] ApiKeyDelete,
        [Role("articleCategoryCreate")] ArticleCategoryCreate,
        [Role("articleCategoryUpdate")] ArticleCategoryUpdate,
        [Role("articleCategoryDelete")] ArticleCategoryDelete,
        [Role("currencyCreate")] CurrencyCreate,
        [Role("currencyUpdate")] CurrencyUpdate,
        [Role("currencyDelete")] CurrencyDelete,
        [Role("customerCreate")] CustomerCreate,
        [Role("customerUpdate")] CustomerUpdate,
        [Role("customerDelete")] CustomerDelete,
        [Role("customerSetCredit")] CustomerSetCredit,
        [Role("customerSetDiscount")] CustomerSetDiscount,
        [Role("companyCreate")] CompanyCreate,
        [Role("companyUpdate")] CompanyUpdate,
        [Role("companyDelete")] CompanyDelete,
        /// <summary>
        /// These keys use a dsr prefix while the member names spell out DailySalesReport, so code
        /// matching by key must use the attribute value rather than a conversion of the name.
        /// </summary>
        [Role("dsrCreate")] DailySalesReportCreate,
        [Role("dsrUpdate")] DailySalesReportUpdate,
        [Role("dsrDelete")] DailySalesReportDelete,
        [Role("dsrCloseManually")] DailySalesReportCloseManually,
        [Role("deviceCreate")] DeviceCreate,
        [Role("deviceUpdate")] DeviceUpdate,
        [Role("deviceDelete")] DeviceDelete,
        [Role("fiscalCreate")] FiscalCreate,
        [Role("fiscalUpdate")] FiscalUpdate,
        [Role("fiscalDelete")] FiscalDelete,
        [Role("fiscalOpenDrawer")] FiscalOpenDrawer,
        [Role("fiscalCashTransfer")] FiscalCashTransfer,
        [Role("fiscalPrintRecordCopy")] FiscalPrintRecordCopy,
        /// <summary>
        /// These report keys carry no fiscal prefix, unlike the fiscal print keys on either side of
        /// them.
        /// </summary>
        [Role("summaryIntervalSalesReport")] SummaryIntervalSalesReport,
        [Role("detailedIntervalSalesReport")] DetailedIntervalSalesReport,
        [Role("overviewSalesReport")] OverviewSalesReport,
        [Role("doDailySalesReport")] DoDailySalesReport,
        [Role("fiscalPrintDailySalesReportCopy")] FiscalPrintDailySalesReportCopy,
        [Role("printNonfiscalRecord")] PrintNonfiscalRecord,
        [Role("licenseGet")] LicenseGet,
        [Role("licenseActivate")] LicenseActivate,
        /// <summary>
        /// Orders have update, delete and process roles here but no create role.
        /// </summary>
        [Role("orderUpdate")] OrderUpdate,
        [Role("orderDelete")] OrderDelete,
        [Role("orderProcess")] OrderProcess,
        [Role("paymentTypeCreate")] PaymentTypeCreate,
        [Role("paymentTypeUpdate")] PaymentTypeUpdate,
        [Role("paymentTypeDelete")] PaymentTypeDelete,
        [Role("pluCreate")] PluCreate,
        [Role("pluUpdate")] PluUpdate,
        [Role("pluDelete")] PluDelete,
        /// <summary>
        /// Order endpoint roles are keyed separately from the order roles above.
        /// </summary>
        [Role("orderEndpointCreate")] OrderEndpointCreate,
        [Role("orderEndpointUpdate")] OrderEndpointUpdate,
        [Role("orderEndpointDelete")] OrderEndpointDelete,
        [Role("roleCreate")] RoleCreate,
        [Role("roleUpdate")] RoleUpdate,
        [Role("roleDelete")] RoleDelete,
        [Role("stats")] Stats,
        [Role("statsCurrent")] StatsCurrent,
        [Role("statsPlus")] StatsPlus,
        [Role("statsPrint")] StatsPrint,
        [Role("statsTickets")] StatsTickets,
        [Role("statsTicketsCurrent")] StatsTicketsCurrent,
        [Role("stockCreate")] StockCreate,
        [Role("stockUpdate")] StockUpdate,
        [Role("stockDelete")] StockDelete,
        [Role("stockTransferCreate")] StockTransferCreate,
        [Role("stockTransferUpdate")] StockTransferUpdate,
        /// <summary>
        /// Several entries come in a plain and an Any form, such as stockTransferUpdate and
        /// stockTransferUpdateAny, and each form is its own key.
        /// </summary>
        [Role("stockTransferUpdateAny")] StockTransferUpdateAny,
        [Role("stockTransferDelete")] StockTransferDelete,
        [Role("stockTransferClose")] StockTransferClose,
        [Role("stockTakingCreate")] StockTakingCreate,
        [Role("stockTakingUpdate")] StockTakingUpdate,
        [Role("stockTakingDelete")] StockTakingDelete,
        [Role("stockTakingClose")] StockTakingClose,
        [Role("stockTransferNumberingCreate")] StockTransferNumberingCreate,
        [Role("stockTransferNumberingUpdate")] StockTransferNumberingUpdate,
        [Role("stockTransferNumberingDelete")] StockTransferNumberingDelete,
        [Role("storno")] Storno,
        [Role("ticketCreate")] TicketCreate,
        [Role("ticketUpdate")] TicketUpdate,
        [Role("ticketUpdateAny")] TicketUpdateAny,
        [Role("ticketDelete")] TicketDelete,
        [Role("ticketRename")] TicketRename,
        [Role("ticketSetDiscount")] TicketSetDiscount,
        [Role("ticketSetCustomer")] TicketSetCustomer,
        [Role("ticketClose")] TicketClose,
        [Role("ticketCloseAny")] TicketCloseAny,
        /// <summary>
        /// ticketCloseAs and ticketCloseToAnyFiscal are keys distinct from ticketClose and
        /// ticketCloseAny.
        /// </summary>
        [Role("ticketCloseAs")] TicketCloseAs,
        [Role("ticketCloseToAnyFiscal")] TicketCloseToAnyFiscal,
        [Role("ticketPrintPreliminary")] TicketPrintPreliminary,
        [Role("ticketSplit")] TicketSplit,
        [Role("ticketMerge")] TicketMerge,
        [Role("ticketHandover")] TicketHandover,
        [Role("ticketTakeover")] TicketTakeover,
        [Role("ticketRefund")] TicketRefund,
        [Role("negativeSale")] NegativeSale,
        [Role("userCreate")] UserCreate,
        [Role("userUpdate")] UserUpdate,
        [Role("userDelete")] UserDelete,
        [Role("vatCreate")] VatCreate,
        [Role("vatUpdate")] VatUpdate,
        [Role("vatDelete")] VatDelete,
        [Role("zoneCreate")] ZoneCreate,
        [Role("zoneUpdate")] ZoneUpdate,
        [Role("zoneDelete")] ZoneDelete
    }
}
