namespace CyroRex.Portos.ApiClient;

public partial class PortosClient
{
    /// <summary>
    /// Each getter returns the instance held by the matching property. Callers using these methods
    /// and callers using the properties therefore share one client per area.
    /// </summary>
    public ArticleCategoryApiClient GetArticleCategoriesApi() => ArticleCategories;
    public CompanyApiClient GetCompaniesApi() => Companies;
    public CurrencyApiClient GetCurrenciesApi() => Currencies;
    public CustomerApiClient GetCustomersApi() => Customers;
    public DailySalesReportApiClient GetDailySalesReportsApi() => DailySalesReports;
    public DeviceApiClient GetDevicesApi() => Devices;
    public FiscalApiClient GetFiscalsApi() => Fiscals;
    public HealthCheckApiClient GetHealthCheckApi() => HealthCheck;
    public LicenseApiClient GetLicenseApi() => License;
    public OrderEndpointApiClient GetOrderEndpointsApi() => OrderEndpoints;
    public OrderApiClient GetOrdersApi() => Orders;
    public PaymentTypeApiClient GetPaymentTypesApi() => PaymentTypes;
    public PluApiClient GetPlusApi() => Plus;
    public RoleApiClient GetRolesApi() => Roles;
    public StockTakingApiClient GetStockTakingsApi() => StockTakings;
    public StockTransferApiClient GetStockTransfersApi() => StockTransfers;
    public StockApiClient GetStocksApi() => Stocks;
    public TicketApiClient GetTicketsApi() => Tickets;
    public UserApiClient GetUsersApi() => Users;
    public VatApiClient GetVatsApi() => Vats;
    public ZoneApiClient GetZonesApi() => Zones;

    /// <summary>
    /// Notifications use a PortosNotificationClient rather than an ApiClient, so they are not
    /// routed through Api and its response interceptors.
    /// </summary>
    public PortosNotificationClient GetNotificationClient() => Notifications;

    /// <summary>
    /// The interceptor sees every response of this client, after those added before it.
    /// </summary>
    public void AddInterceptor(ResponseInterceptorHandler interceptor) => Api.ResponseInterceptors.Add(interceptor);
}
