/*
 * Collects the API's route templates as string constants. Each resource gets a plural collection
 * path and a singular item path with an {id} placeholder, and some get action paths nested under
 * an item. Paths are relative, with no leading slash, and most sit under api/v2. The nested Legacy
 * class repeats the same shapes under api/ without the version segment. Placeholders follow URI
 * template syntax, so expanding Order with id 42 gives api/v2/orders/42; ResourceNamesEx holds a
 * resource name rather than a path.
 */
using System;
using System.Net.Http;
using Tavis.UriTemplates;

namespace CyroRex.Portos.API.Core
{
    /// <summary>
    /// Every member is a const or the nested Legacy class, so callers read the names through the
    /// type.
    /// </summary>
    public sealed class ApiRoutes
    {
        /// <summary>
        /// Collection path; OrderEndpoint below is its item path, the pattern every pair in this
        /// class follows.
        /// </summary>
        public const string OrderEndpoints = "api/v2/orderendpoints";

        /// <summary>
        /// Item path: the {id} segment takes the item's key, so id 5 expands to
        /// api/v2/orderendpoints/5.
        /// </summary>
        public const string OrderEndpoint = "api/v2/orderendpoints/{id}";

        public const string ApiKeys = "api/v2/apikeys";

        public const string ApiKey = "api/v2/apikeys/{id}";

        public const string ArticleCategories = "api/v2/articlecategories";

        public const string ArticleCategory = "api/v2/articlecategories/{id}";

        /// <summary>
        /// Auth has no item path; it stands alone as a single endpoint.
        /// </summary>
        public const string Auth = "api/v2/auth";

        /// <summary>
        /// AuthRefresh carries no v2 segment, so it expands to api/auth/refresh, one segment below
        /// Legacy.Auth; Legacy has no refresh route of its own.
        /// </summary>
        public const string AuthRefresh = "api/auth/refresh";

        public const string Currencies = "api/v2/currencies";

        public const string Currency = "api/v2/currencies/{id}";

        public const string Customers = "api/v2/customers";

        public const string Customer = "api/v2/customers/{id}";

        public const string Companies = "api/v2/companies";

        public const string Company = "api/v2/companies/{id}";

        public const string DailySalesReports = "api/v2/dailysalesreports";

        public const string DailySalesReport = "api/v2/dailysalesreports/{id}";

        public const string Devices = "api/v2/devices";

        public const string Device = "api/v2/devices/{id}";

        /// <summary>
        /// Fiscal routes: a collection, an item, and then action paths that all hang off one fiscal
        /// item's {id}.
        /// </summary>
        public const string Fiscals = "api/v2/fiscals";

        public const string Fiscal = "api/v2/fiscals/{id}";

        /// <summary>
        /// Action paths append a snake_case verb to the item path, so OpenDrawer for id 3 becomes
        /// api/v2/fiscals/3/open_drawer.
        /// </summary>
        public const string FiscalOpenDrawer = "api/v2/fiscals/{id}/open_drawer";

        public const string FiscalCashTransfer = "api/v2/fiscals/{id}/cash_transfer";

        public const string FiscalPrintRecordCopy = "api/v2/fiscals/{id}/print_record_copy";

        public const string FiscalPrintLastRecordCopy = "api/v2/fiscals/{id}/print_last_record_copy";

        public const string FiscalPrintOverviewSalesReport = "api/v2/fiscals/{id}/print_overview_sales_report";

        public const string FiscalPrintSummaryIntervalSalesReport = "api/v2/fiscals/{id}/print_summary_interval_sales_report";

        public const string FiscalPrintDetailedIntervalSalesReport = "api/v2/fiscals/{id}/print_detailed_interval_sales_report";

        /// <summary>
        /// Daily sales report actions on a fiscal item: the report, a copy, and a copy of the last
        /// one; these are separate from the DailySalesReports resource.
        /// </summary>
        public const string FiscalDailySalesReport = "api/v2/fiscals/{id}/daily_sales_report";

        public const string FiscalDailySalesReportCopy = "api/v2/fiscals/{id}/daily_sales_report_copy";

        public const string FiscalLastDailySalesReportCopy = "api/v2/fiscals/{id}/last_daily_sales_report_copy";

        public const string FiscalPrintNonfiscalRecord = "api/v2/fiscals/{id}/print_nonfiscal_record";

        /// <summary>
        /// Legacy has no health route, and this versioned set has no Help route.
        /// </summary>
        public const string HealthCheck = "api/v2/health";

        public const string Inventories = "api/v2/inventories";

        public const string Inventory = "api/v2/inventories/{id}";

        /// <summary>
        /// License actions are fixed literal paths with no placeholder.
        /// </summary>
        public const string LicenseGetRequestCode = "api/v2/license/getrequestcode";

        public const string LicenseActivate = "api/v2/license/activate";

        /// <summary>
        /// Obsolete alias with the older spelling; using it raises a compiler warning pointing to
        /// License. It has no v2 segment, so it is the same string as Legacy.Licence.
        /// </summary>
        [Obsolete ("Please use License instead.")]
        public const string Licence = "api/licence";

        public const string License = "api/v2/license";

        public const string Orders = "api/v2/orders";

        public const string Order = "api/v2/orders/{id}";

        /// <summary>
        /// OrdersProcess has a literal segment at the same depth as Order's {id}, so the text
        /// process would also satisfy Order's template; matching has to prefer the literal for this
        /// route to be reached.
        /// </summary>
        public const string OrdersProcess = "api/v2/orders/process";

        /// <summary>
        /// Status paths nest deeper for each scope: order, order item, order endpoint, order item
        /// endpoint.
        /// </summary>
        public const string OrderStatus = "api/v2/orders/{id}/status";

        public const string OrderItemStatus = "api/v2/orders/{id}/items/{itemId}/status";

        public const string OrderEndpointStatus = "api/v2/orders/{id}/endpoints/{endpointName}/status";

        /// <summary>
        /// Three placeholders: id 7, itemId 3 and endpointName kitchen expand to
        /// api/v2/orders/7/items/3/endpoints/kitchen/status. Simple expansion percent-encodes a
        /// slash inside endpointName, so the value stays one segment.
        /// </summary>
        public const string OrderItemEndpointStatus = "api/v2/orders/{id}/items/{itemId}/endpoints/{endpointName}/status";

        public const string PaymentTypes = "api/v2/paymenttypes";

        public const string PaymentType = "api/v2/paymenttypes/{id}";

        /// <summary>
        /// Plus is the plural collection path and Plu its item path, giving api/v2/plus/{id}.
        /// </summary>
        public const string Plus = "api/v2/plus";

        public const string Plu = "api/v2/plus/{id}";

        public const string Roles = "api/v2/roles";

        public const string Role = "api/v2/roles/{id}";

        public const string Sessions = "api/v2/sessions";

        public const string Session = "api/v2/sessions/{id}";

        public const string Stocks = "api/v2/stocks";

        public const string Stock = "api/v2/stocks/{id}";

        public const string StockTakings = "api/v2/stocktakings";

        public const string StockTaking = "api/v2/stocktakings/{id}";

        public const string StockTransfers = "api/v2/stocktransfers";

        public const string StockTransfer = "api/v2/stocktransfers/{id}";

        /// <summary>
        /// Numberings have their own collection and item paths, separate from StockTransfers.
        /// </summary>
        public const string StockTransferNumberings = "api/v2/stocktransfernumberings";

        public const string StockTransferNumbering = "api/v2/stocktransfernumberings/{id}";

        public const string Tickets = "api/v2/tickets";

        public const string Ticket = "api/v2/tickets/{id}";

        /// <summary>
        /// Ticket actions append a verb to the item path: close and print_preliminary_ticket.
        /// </summary>
        public const string TicketClose = "api/v2/tickets/{id}/close";

        public const string TicketPrintPreliminary = "api/v2/tickets/{id}/print_preliminary_ticket";

        public const string Users = "api/v2/users";

        public const string User = "api/v2/users/{id}";

        public const string Vats = "api/v2/vats";

        public const string Vat = "api/v2/vats/{id}";

        public const string Zones = "api/v2/zones";

        public const string Zone = "api/v2/zones/{id}";

        /// <summary>
        /// Unversioned routes under api/ with the same item shapes as the v2 ones; Legacy.Order for
        /// id 42 expands to api/orders/42.
        /// </summary>
        public sealed class Legacy
        {
            public const string OrderEndpoints = "api/orderendpoints";

            public const string OrderEndpoint = "api/orderendpoints/{id}";

            public const string ApiKeys = "api/apikeys";

            public const string ApiKey = "api/apikeys/{id}";

            public const string ArticleCategories = "api/articlecategories";

            public const string ArticleCategory = "api/articlecategories/{id}";

            public const string Auth = "api/auth";

            public const string Currencies = "api/currencies";

            public const string Currency = "api/currencies/{id}";

            public const string Customers = "api/customers";

            public const string Customer = "api/customers/{id}";

            public const string Companies = "api/companies";

            public const string Company = "api/companies/{id}";

            public const string DailySalesReports = "api/dailysalesreports";

            public const string DailySalesReport = "api/dailysalesreports/{id}";

            public const string Devices = "api/devices";

            public const string Device = "api/devices/{id}";

            public const string Fiscals = "api/fiscals";

            public const string Fiscal = "api/fiscals/{id}";

            public const string FiscalOpenDrawer = "api/fiscals/{id}/open_drawer";

            public const string FiscalCashTransfer = "api/fiscals/{id}/cash_transfer";

            public const string FiscalPrintRecordCopy = "api/fiscals/{id}/print_record_copy";

            public const string FiscalPrintLastRecordCopy = "api/fiscals/{id}/print_last_record_copy";

            public const string FiscalPrintOverviewSalesReport = "api/fiscals/{id}/print_overview_sales_report";

            public const string FiscalPrintSummaryIntervalSalesReport = "api/fiscals/{id}/print_summary_interval_sales_report";

            public const string FiscalPrintDetailedIntervalSalesReport = "api/fiscals/{id}/print_detailed_interval_sales_report";

            public const string FiscalDailySalesReport = "api/fiscals/{id}/daily_sales_report";

            public const string FiscalDailySalesReportCopy = "api/fiscals/{id}/daily_sales_report_copy";

            public const string FiscalLastDailySalesReportCopy = "api/fiscals/{id}/last_daily_sales_report_copy";

            public const string FiscalPrintNonfiscalRecord = "api/fiscals/{id}/print_nonfiscal_record";

            public const string Help = "api/help";

            public const string Inventories = "api/inventories";

            public const string Inventory = "api/inventories/{id}";

            /// <summary>
            /// Same obsolete spelling and the same string as the outer Licence, so either constant
            /// resolves to api/licence.
            /// </summary>
            [Obsolete ("Please use License instead.")]
            public const string Licence = "api/licence";

            public const string License = "api/license";

            public const string LicenseGetRequestCode = "api/license/getrequestcode";

            public const string LicenseActivate = "api/license/activate";

            public const string Orders = "api/orders";

            public const string Order = "api/orders/{id}";

            /// <summary>
            /// Literal process segment at the depth of Order's {id}, as in the v2 set.
            /// </summary>
            public const string OrdersProcess = "api/orders/process";

            public const string OrderStatus = "api/orders/{id}/status";

            public const string OrderItemStatus = "api/orders/{id}/items/{itemId}/status";

            public const string OrderEndpointStatus = "api/orders/{id}/endpoints/{endpointName}/status";

            public const string OrderItemEndpointStatus = "api/orders/{id}/items/{itemId}/endpoints/{endpointName}/status";

            public const string PaymentTypes = "api/paymenttypes";

            public const string PaymentType = "api/paymenttypes/{id}";

            public const string Plus = "api/plus";

            public const string Plu = "api/plus/{id}";

            public const string Roles = "api/roles";

            public const string Role = "api/roles/{id}";

            public const string Sessions = "api/sessions";

            public const string Session = "api/sessions/{id}";

            public const string Stocks = "api/stocks";

            public const string Stock = "api/stocks/{id}";

            public const string StockTakings = "api/stocktakings";

            public const string StockTaking = "api/stocktakings/{id}";

            public const string StockTransfers = "api/stocktransfers";

            public const string StockTransfer = "api/stocktransfers/{id}";

            public const string StockTransferNumberings = "api/stocktransfernumberings";

            public const string StockTransferNumbering = "api/stocktransfernumberings/{id}";

            public const string Tickets = "api/tickets";

            public const string Ticket = "api/tickets/{id}";

            public const string TicketClose = "api/tickets/{id}/close";

            public const string TicketPrintPreliminary = "api/tickets/{id}/print_preliminary_ticket";

            public const string Users = "api/users";

            public const string User = "api/users/{id}";

            public const string Vats = "api/vats";

            public const string Vat = "api/vats/{id}";

            public const string Zones = "api/zones";

            public const string Zone = "api/zones/{id}";
        }
    }

    /// <summary>
    /// Holds a camelCase resource name, not a path, so it is never used as a route template.
    /// </summary>
    public class ResourceNamesEx
    {
        public const string ApiKeys = "apiKeys";
    }
}
