namespace CyroRex.Portos.ApiClient;

/// <summary>
/// The client the desktop modules resolve: one API client per endpoint group, the notification client and
/// the response interceptors of every request.
/// </summary>
public interface IPortosClient
{
    ArticleCategoryApiClient GetArticleCategoriesApi();
    CompanyApiClient GetCompaniesApi();
    CurrencyApiClient GetCurrenciesApi();
    CustomerApiClient GetCustomersApi();
    DailySalesReportApiClient GetDailySalesReportsApi();
    DeviceApiClient GetDevicesApi();
    FiscalApiClient GetFiscalsApi();
    HealthCheckApiClient GetHealthCheckApi();
    LicenseApiClient GetLicenseApi();
    OrderEndpointApiClient GetOrderEndpointsApi();
    OrderApiClient GetOrdersApi();
    PaymentTypeApiClient GetPaymentTypesApi();
    PluApiClient GetPlusApi();
    RoleApiClient GetRolesApi();
    StockTakingApiClient GetStockTakingsApi();
    StockTransferApiClient GetStockTransfersApi();
    StockApiClient GetStocksApi();
    TicketApiClient GetTicketsApi();
    UserApiClient GetUsersApi();
    VatApiClient GetVatsApi();
    ZoneApiClient GetZonesApi();

    PortosNotificationClient GetNotificationClient();

    void AddInterceptor(ResponseInterceptorHandler interceptor);
}
