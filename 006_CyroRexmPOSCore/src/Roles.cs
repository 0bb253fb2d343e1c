/*
 * Lists the permission roles. Each member carries a Role attribute holding its string name, mostly
 * the member name in camel case. Most resources get a create, update and delete group, with action
 * roles such as closing, printing copies, splitting or transferring placed beside them. No member
 * sets an explicit value, so the numbers follow declaration order from 0 for Unknown to 102 for
 * ZoneDelete. Inserting or reordering members shifts every later number.
 */
using CyroRex.mPOS.Core.Attributes;

namespace CyroRex.mPOS.Core
{
    /// <summary>
    /// There are 103 members. The string text comes from the Role attribute, not the member name,
    /// so renaming a member leaves its attribute string as it was.
    /// </summary>
    public enum Roles
    {
        /// <summary>
        /// Unknown comes first, so its value is 0, the default for an unassigned Roles value. It is
        /// the only member whose attribute passes a second argument, null.
        /// </summary>
        [Role("", null)]
        Unknown,
        /// <summary>
        /// Admin takes the value 1 by position, right after Unknown.
        /// </summary>
        [Role("admin")]
        Admin,
        [Role("apiKeyCreate")]
        ApiKeyCreate,
        [Role("apiKeyUpdate")]
        ApiKeyUpdate,
        [Role("apiKeyDelete")]
        ApiKeyDelete,
        [Role("articleCategoryCreate")]
        ArticleCategoryCreate,
        [Role("articleCategoryUpdate")]
        ArticleCategoryUpdate,
        [Role("articleCategoryDelete")]
        ArticleCategoryDelete,
        [Role("currencyCreate")]
        CurrencyCreate,
        [Role("currencyUpdate")]
        CurrencyUpdate,
        [Role("currencyDelete")]
        CurrencyDelete,
        [Role("customerCreate")]
        CustomerCreate,
        [Role("customerUpdate")]
        CustomerUpdate,
        [Role("customerDelete")]
        CustomerDelete,
        [Role("customerSetCredit")]
        CustomerSetCredit,
        [Role("customerSetDiscount")]
        CustomerSetDiscount,
        [Role("companyCreate")]
        CompanyCreate,
        [Role("companyUpdate")]
        CompanyUpdate,
        [Role("companyDelete")]
        CompanyDelete,
        /// <summary>
        /// The three daily sales report roles use the dsr prefix in their strings instead of the
        /// camel-cased member name; for example, DailySalesReportCreate maps to dsrCreate.
        /// </summary>
        [Role("dsrCreate")]
        DailySalesReportCreate,
        [Role("dsrUpdate")]
        DailySalesReportUpdate,
        [Role("dsrDelete")]
        DailySalesReportDelete,
        [Role("deviceCreate")]
        DeviceCreate,
        [Role("deviceUpdate")]
        DeviceUpdate,
        [Role("deviceDelete")]
        DeviceDelete,
        [Role("fiscalCreate")]
        FiscalCreate,
        [Role("fiscalUpdate")]
        FiscalUpdate,
        [Role("fiscalDelete")]
        FiscalDelete,
        [Role("fiscalOpenDrawer")]
        FiscalOpenDrawer,
        [Role("fiscalCashTransfer")]
        FiscalCashTransfer,
        [Role("fiscalPrintRecordCopy")]
        FiscalPrintRecordCopy,
        /// <summary>
        /// The summary, detailed and overview report roles have no fiscal prefix in their strings,
        /// even though they sit among the fiscal roles.
        /// </summary>
        [Role("summaryIntervalSalesReport")]
        SummaryIntervalSalesReport,
        [Role("detailedIntervalSalesReport")]
        DetailedIntervalSalesReport,
        [Role("overviewSalesReport")]
        OverviewSalesReport,
        /// <summary>
        /// DoDailySalesReport keeps the full spelling doDailySalesReport, unlike the dsr-prefixed
        /// roles, so the two spellings are different strings.
        /// </summary>
        [Role("doDailySalesReport")]
        DoDailySalesReport,
        [Role("fiscalPrintDailySalesReportCopy")]
        FiscalPrintDailySalesReportCopy,
        [Role("printNonfiscalRecord")]
        PrintNonfiscalRecord,
        [Role("licenceGet")]
        LicenceGet,
        [Role("licenceActivate")]
        LicenceActivate,
        [Role("orderUpdate")]
        OrderUpdate,
        [Role("orderDelete")]
        OrderDelete,
        [Role("orderProcess")]
        OrderProcess,
        [Role("paymentTypeCreate")]
        PaymentTypeCreate,
        [Role("paymentTypeUpdate")]
        PaymentTypeUpdate,
        [Role("paymentTypeDelete")]
        PaymentTypeDelete,
        [Role("pluCreate")]
        PluCreate,
        [Role("pluUpdate")]
        PluUpdate,
        [Role("pluDelete")]
        PluDelete,
        [Role("orderEndpointCreate")]
        OrderEndpointCreate,
        [Role("orderEndpointUpdate")]
        OrderEndpointUpdate,
        [Role("orderEndpointDelete")]
        OrderEndpointDelete,
        [Role("roleCreate")]
        RoleCreate,
        [Role("roleUpdate")]
        RoleUpdate,
        [Role("roleDelete")]
        RoleDelete,
        /// <summary>
        /// The six stats roles take the values 54 to 59 by position, and each has its own string.
        /// </summary>
        [Role("stats")]
        Stats,
        [Role("statsCurrent")]
        StatsCurrent,
        [Role("statsPlus")]
        StatsPlus,
        [Role("statsPrint")]
        StatsPrint,
        [Role("statsTickets")]
        StatsTickets,
        [Role("statsTicketsCurrent")]
        StatsTicketsCurrent,
        [Role("stockCreate")]
        StockCreate,
        [Role("stockUpdate")]
        StockUpdate,
        [Role("stockDelete")]
        StockDelete,
        [Role("stockTransferCreate")]
        StockTransferCreate,
        [Role("stockTransferUpdate")]
        StockTransferUpdate,
        /// <summary>
        /// StockTransferUpdateAny is a role separate from StockTransferUpdate, with its own string.
        /// Tickets use the same Any pattern for update and close.
        /// </summary>
        [Role("stockTransferUpdateAny")]
        StockTransferUpdateAny,
        [Role("stockTransferDelete")]
        StockTransferDelete,
        [Role("stockTransferClose")]
        StockTransferClose,
        [Role("stockTakingCreate")]
        StockTakingCreate,
        [Role("stockTakingUpdate")]
        StockTakingUpdate,
        [Role("stockTakingDelete")]
        StockTakingDelete,
        [Role("stockTakingClose")]
        StockTakingClose,
        /// <summary>
        /// The stock transfer numbering roles form their own create, update and delete group,
        /// values 72 to 74, apart from the stock transfer roles.
        /// </summary>
        [Role("stockTransferNumberingCreate")]
        StockTransferNumberingCreate,
        [Role("stockTransferNumberingUpdate")]
        StockTransferNumberingUpdate,
        [Role("stockTransferNumberingDelete")]
        StockTransferNumberingDelete,
        [Role("storno")]
        Storno,
        /// <summary>
        /// The ticket roles are the largest group, values 76 to 92. They cover editing, discount
        /// and customer, closing, preliminary printing, split, merge, handover, takeover and
        /// refund.
        /// </summary>
        [Role("ticketCreate")]
        TicketCreate,
        [Role("ticketUpdate")]
        TicketUpdate,
        [Role("ticketUpdateAny")]
        TicketUpdateAny,
        [Role("ticketDelete")]
        TicketDelete,
        [Role("ticketRename")]
        TicketRename,
        [Role("ticketSetDiscount")]
        TicketSetDiscount,
        [Role("ticketSetCustomer")]
        TicketSetCustomer,
        [Role("ticketClose")]
        TicketClose,
        /// <summary>
        /// Closing uses four separate roles, TicketClose, TicketCloseAny, TicketCloseAs and
        /// TicketCloseToAnyFiscal, each with its own string.
        /// </summary>
        [Role("ticketCloseAny")]
        TicketCloseAny,
        [Role("ticketCloseAs")]
        TicketCloseAs,
        [Role("ticketCloseToAnyFiscal")]
        TicketCloseToAnyFiscal,
        [Role("ticketPrintPreliminary")]
        TicketPrintPreliminary,
        [Role("ticketSplit")]
        TicketSplit,
        [Role("ticketMerge")]
        TicketMerge,
        [Role("ticketHandover")]
        TicketHandover,
        [Role("ticketTakeover")]
        TicketTakeover,
        [Role("ticketRefund")]
        TicketRefund,
        /// <summary>
        /// NegativeSale has the value 93 and stands alone, after the ticket group.
        /// </summary>
        [Role("negativeSale")]
        NegativeSale,
        [Role("userCreate")]
        UserCreate,
        [Role("userUpdate")]
        UserUpdate,
        [Role("userDelete")]
        UserDelete,
        [Role("vatCreate")]
        VatCreate,
        [Role("vatUpdate")]
        VatUpdate,
        [Role("vatDelete")]
        VatDelete,
        [Role("zoneCreate")]
        ZoneCreate,
        [Role("zoneUpdate")]
        ZoneUpdate,
        /// <summary>
        /// ZoneDelete is the last member, with the value 102. The trailing comma lets a new member
        /// be added after it without touching this line, and adding at the end is the only place
        /// that keeps existing numbers unchanged.
        /// </summary>
        [Role("zoneDelete")]
        ZoneDelete,
    }
}
