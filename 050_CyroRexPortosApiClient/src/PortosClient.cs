/*
 * Builds a facade over one IPortosApiClient. The public constructors turn options into an API
 * client with a configured JSON serializer. The internal constructor then wires four things:
 * sign-in and sign-out handlers, a default authentication provider, a request interceptor that
 * adds default headers, and lazily created resource clients that all share the same Api. The
 * notification client is also lazy; unless the options supply a transport factory, it uses a
 * SignalR transport whose access token comes from the default authentication provider. Signing in
 * or out disconnects an already created notification client in the background, and Dispose unhooks
 * the auth events, disposes any created notification client, then the API client.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using CyroRex.NData;
using CyroRex.Portos.ApiClient.Authentication.Providers;
using CyroRex.Portos.ApiClient.Models;
using CyroRex.Portos.API.Converters;
using CyroRex.Portos.Notifications.Client;
using CyroRex.Portos.Notifications.Client.Transports;

namespace CyroRex.Portos.ApiClient;

public partial class PortosClient: IPortosClient, IDisposable
{
    /// <summary>
    /// GetValue throws ArgumentNullException on null options, otherwise unwraps Value and delegates
    /// to the options constructor.
    /// </summary>
    public PortosClient(IOptions<PortosClientOptions> options): this(GetValue(options))
    {
    }

    /// <summary>
    /// Null options fail in CreatePortosApiClient, which runs first, so the ?. fallbacks only
    /// matter when options exists but Notifications or LoggerFactory is null.
    /// </summary>
    public PortosClient(PortosClientOptions options): this(CreatePortosApiClient(options), options?.Notifications ?? new(), options?.LoggerFactory ?? NullLoggerFactory.Instance) 
    {
    }

    /// <summary>
    /// Takes any IPortosApiClient, so Initialize below also applies its serializer settings to an
    /// injected client.
    /// </summary>
    internal PortosClient(IPortosApiClient api, PortosClientNotificationsOptions notificationsOptions, ILoggerFactory loggerFactory)
    {
        AuthApiClient authApi = new(api);
        // These handlers are removed again in Dispose.
        authApi.SignedIn += AuthApi_SignedIn;
        authApi.SignedOut += AuthApi_SignedOut;

        Api = api;
        Auth = authApi;
        // api.EndpointUri and the options are read when Notifications is first accessed, not here.
        lazyNotifications = new Lazy<PortosNotificationClient>(() => CreateNotificationService(api.EndpointUri, notificationsOptions, loggerFactory));
        // Every resource client wraps the same Api, so a provider, interceptor or serializer
        // change made on Api affects all of them; Lazy's default mode builds each at most once
        // even under concurrent access.
        lazyArticleCategoryApi = new Lazy<ArticleCategoryApiClient>(() => new(Api));
        lazyCompanyApi = new Lazy<CompanyApiClient>(() => new(Api));
        lazyCurrencyApi = new Lazy<CurrencyApiClient>(() => new(Api));
        lazyCustomerApi = new Lazy<CustomerApiClient>(() => new(Api));
        lazyDsrApi = new Lazy<DailySalesReportApiClient>(() => new(Api));
        lazyDeviceApi = new Lazy<DeviceApiClient>(() => new(Api));
        lazyFiscalApi = new Lazy<FiscalApiClient>(() => new(Api));
        lazyHealthCheckApi = new Lazy<HealthCheckApiClient>(() => new(Api));
        lazyLicenseApi = new Lazy<LicenseApiClient>(() => new(Api));
        lazyOrderEndpointApi = new Lazy<OrderEndpointApiClient>(() => new(Api));
        lazyOrderApi = new Lazy<OrderApiClient>(() => new(Api));
        lazyPaymentTypeApi = new Lazy<PaymentTypeApiClient>(() => new(Api));
        lazyPluApi = new Lazy<PluApiClient>(() => new(Api));
        lazyRoleApi = new Lazy<RoleApiClient>(() => new(Api));
        lazyStockApi = new Lazy<StockApiClient>(() => new(Api));
        lazyStockTakingApi = new Lazy<StockTakingApiClient>(() => new(Api));
        lazyStockTransferApi = new Lazy<StockTransferApiClient>(() => new(Api));
        lazyTicketApi = new Lazy<TicketApiClient>(() => new(Api));
        lazyUserApi = new Lazy<UserApiClient>(() => new(Api));
        lazyVatApi = new Lazy<VatApiClient>(() => new(Api));
        lazyZoneApi = new Lazy<ZoneApiClient>(() => new(Api));
        // The token callback for the SignalR transport reads this provider directly, so
        // SetAuthenticationProvider changes the HTTP provider but not the notification token
        // source.
        defaultAuthenticationProvider = new (this);

        defaultRequestHeaders = new WebHeaderCollection();

        Api.AuthenticationProvider = defaultAuthenticationProvider;
        // OnRequest runs as a request interceptor and fills in defaultRequestHeaders.
        Api.RequestInterceptors.Add(new RequestInterceptorHandler(OnRequest));

        // Runs last because it edits Api.JsonSerializer, which exists only once Api is set.
        Initialize();
    }

    private void OnRequest(RequestInterceptorContext context)
    {
        // A default header is copied only when the request has no value for it. For example, after
        // SetLanguage("de"), a request that already sets Accept-Language to "en" keeps "en".
        foreach (string header in defaultRequestHeaders.AllKeys)
        {
            if (context.Request.Headers[header] == null)
            {
                context.Request.Headers[header] = defaultRequestHeaders[header];
            }
        }
    }

    private void AuthApi_SignedIn(SignedInEventArgs args)
    {
        // Locking the Lazy serializes this with the Notifications getter and Dispose; the
        // IsValueCreated check avoids creating a notification client just to disconnect it.
        lock (lazyNotifications)
        {
            if (lazyNotifications.IsValueCreated)
            {
                // Fire-and-forget: the event handler does not wait, and the caller never observes
                // a failed disconnect.
                Task _ = Task.Run(() => lazyNotifications.Value.DisconnectAsync(System.Threading.CancellationToken.None));
            }
        }
    }

    private void AuthApi_SignedOut(SignedOutEventArgs args)
    {
        lock (lazyNotifications)
        {
            if (lazyNotifications.IsValueCreated)
            {
                // Same background disconnect as on sign-in.
                Task _ = Task.Run(() => lazyNotifications.Value.DisconnectAsync(System.Threading.CancellationToken.None));
            }
        }
    }

    private PortosNotificationClient CreateNotificationService(
        Uri endpointUri, 
        PortosClientNotificationsOptions options, 
        ILoggerFactory loggerFactory
        )
    {
        INotificationClientTransport transport = CreateNotificationTransport(endpointUri, options, loggerFactory);

        // The innermost object carries the transport and configures a NotificationClient, which
        // PortosNotificationClient then wraps.
        return new (new (new()
        {
            Transport = transport
        }))
        {
            // ConnectAsync throws unless this is true.
            Enabled = options.Enabled
        };
    }

    private INotificationClientTransport CreateNotificationTransport(
        Uri endpointUri, 
        PortosClientNotificationsOptions options,
        ILoggerFactory loggerFactory
        )
    {
        // A supplied Factory replaces the default SignalR transport entirely; endpointUri and
        // Mapper are then unused.
        if (options.Transport.Factory == null)
        {
            return CreateDefaultSignalrNotificationTransport(endpointUri, options.Transport.Mapper, loggerFactory);
        }

        return options.Transport.Factory();
    }
    
    private INotificationClientTransport CreateDefaultSignalrNotificationTransport(
        Uri endpointUri, 
        IMapper mapper, 
        ILoggerFactory loggerFactory
        )
    {
        return new SignalrNotificationTransportBuilder()
            .AddDefaultResourceTypeMappings(mapper)
            .WithResourceSerializer(Api.JsonSerializer)
            .WithLoggerFactory(loggerFactory ?? NullLoggerFactory.Instance)
            .WithServerUrl(endpointUri.OriginalString, httpOptions =>
            {
                // The token is read on each call, so it follows sign-ins; when Tokens is null the
                // token is null.
                httpOptions.AccessTokenProvider = () => Task.FromResult(defaultAuthenticationProvider.Tokens?.AccessToken);
            })
            .Build();
    }

    private static IPortosApiClient CreatePortosApiClient(PortosClientOptions options)
    {
        if (options == null)
            throw new ArgumentNullException(nameof(options));

        return CreatePortosApiClient(options.Api);
    }

    private static PortosApiClient CreatePortosApiClient(PortosClientApiOptions options)
    {
        var serializer = CreateApiJsonSerializer();

        // RelativeOrAbsolute accepts a relative ServerUrl; a null ServerUrl makes the Uri
        // constructor throw.
        return new (new (options.ServerUrl, UriKind.RelativeOrAbsolute), serializer);
    }

    private static JsonSerializer CreateApiJsonSerializer()
    {
        // Dates are written in ISO format and parsed as DateTime in local time; enums travel as
        // strings.
        return JsonSerializer.CreateDefault(new()
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Local,
            DateParseHandling = DateParseHandling.DateTime,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver(),
            Converters = new System.Collections.Generic.List<JsonConverter>
            {
                new Newtonsoft.Json.Converters.StringEnumConverter(),
                new SettingsJsonConverter(),
                new CyroRex.Configuration.Serializers.Json.MetaJsonSerializer(),
            }
        });
    }

    public void SetLanguage(string language)
    {
        // WebHeaderCollection.Add appends to an existing value, so calling SetLanguage("de") then
        // SetLanguage("en") sends "de,en"; call UnsetLanguage first to replace the value.
        defaultRequestHeaders.Add(HttpRequestHeader.AcceptLanguage, language);
    }

    public void UnsetLanguage()
    {
        defaultRequestHeaders.Remove(HttpRequestHeader.AcceptLanguage);
    }

    /// <summary>
    /// Applies to every resource client, since they all share Api.
    /// </summary>
    public void SetAuthenticationProvider(IAuthenticationProvider authProvider)
    {
        Api.AuthenticationProvider = authProvider;
    }

    public void SetDefaultAuthenticationProvider()
    {
        Api.AuthenticationProvider = defaultAuthenticationProvider;
    }

    public IPortosApiClient Api { get; }
    /// <summary>
    /// Locked so that creation does not race with the sign-in and sign-out handlers or Dispose.
    /// </summary>
    public PortosNotificationClient Notifications { get { lock (lazyNotifications) { return lazyNotifications.Value; } } }
    public ArticleCategoryApiClient ArticleCategories => lazyArticleCategoryApi.Value;
    /// <summary>
    /// Created eagerly in the constructor because its events must be hooked up there.
    /// </summary>
    public virtual AuthApiClient Auth { get; }
    public CompanyApiClient Companies => lazyCompanyApi.Value;
    public CurrencyApiClient Currencies => lazyCurrencyApi.Value;
    public CustomerApiClient Customers => lazyCustomerApi.Value;
    public DailySalesReportApiClient DailySalesReports => lazyDsrApi.Value;
    public DeviceApiClient Devices => lazyDeviceApi.Value;
    public FiscalApiClient Fiscals => lazyFiscalApi.Value;
    public HealthCheckApiClient HealthCheck => lazyHealthCheckApi.Value;
    public LicenseApiClient License => lazyLicenseApi.Value;
    public OrderEndpointApiClient OrderEndpoints => lazyOrderEndpointApi.Value;
    public OrderApiClient Orders => lazyOrderApi.Value;
    public PaymentTypeApiClient PaymentTypes => lazyPaymentTypeApi.Value;
    public PluApiClient Plus => lazyPluApi.Value;
    public RoleApiClient Roles => lazyRoleApi.Value;
    public StockApiClient Stocks => lazyStockApi.Value;
    public StockTakingApiClient StockTakings => lazyStockTakingApi.Value;
    public StockTransferApiClient StockTransfers => lazyStockTransferApi.Value;
    public TicketApiClient Tickets => lazyTicketApi.Value;
    public UserApiClient Users => lazyUserApi.Value;
    public VatApiClient Vats => lazyVatApi.Value;
    public ZoneApiClient Zones => lazyZoneApi.Value;
    
    private void Initialize()
    {
        // Repeats the date and contract settings so they also hold for an Api not built by
        // CreateApiJsonSerializer.
        Api.JsonSerializer.DateFormatHandling = DateFormatHandling.IsoDateFormat;
        Api.JsonSerializer.DateTimeZoneHandling = DateTimeZoneHandling.Local;
        Api.JsonSerializer.DateParseHandling = DateParseHandling.DateTime;
        Api.JsonSerializer.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();
        Api.JsonSerializer.Converters.Add(new SettingsJsonConverter());
        Api.JsonSerializer.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    /// <summary>
    /// The disposed flag makes repeated Dispose calls no-ops. A notification client that has been
    /// created is disposed as well.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                Auth.SignedIn -= AuthApi_SignedIn;
                Auth.SignedOut -= AuthApi_SignedOut;

                lock (lazyNotifications)
                {
                    if (lazyNotifications.IsValueCreated)
                        lazyNotifications.Value.Dispose();
                }

                // Api is disposed after the notification client; the resource clients are not
                // disposed one by one.
                Api.Dispose();
            }

            disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    private static PortosClientOptions GetValue(IOptions<PortosClientOptions> options)
    {
        if (options == null)
            throw new ArgumentNullException(nameof(options));

        return options.Value;
    }

    private readonly WebHeaderCollection defaultRequestHeaders;
    private readonly Lazy<PortosNotificationClient> lazyNotifications;
    private readonly Lazy<ArticleCategoryApiClient> lazyArticleCategoryApi;
    private readonly Lazy<CompanyApiClient> lazyCompanyApi;
    private readonly Lazy<CurrencyApiClient> lazyCurrencyApi;
    private readonly Lazy<CustomerApiClient> lazyCustomerApi;
    private readonly Lazy<DailySalesReportApiClient> lazyDsrApi;
    private readonly Lazy<DeviceApiClient> lazyDeviceApi;
    private readonly Lazy<FiscalApiClient> lazyFiscalApi;
    private readonly Lazy<HealthCheckApiClient> lazyHealthCheckApi;
    private readonly Lazy<LicenseApiClient> lazyLicenseApi;
    private readonly Lazy<OrderEndpointApiClient> lazyOrderEndpointApi;
    private readonly Lazy<OrderApiClient> lazyOrderApi;
    private readonly Lazy<PaymentTypeApiClient> lazyPaymentTypeApi;
    private readonly Lazy<PluApiClient> lazyPluApi;
    private readonly Lazy<RoleApiClient> lazyRoleApi;
    private readonly Lazy<StockApiClient> lazyStockApi;
    private readonly Lazy<StockTakingApiClient> lazyStockTakingApi;
    private readonly Lazy<StockTransferApiClient> lazyStockTransferApi;
    private readonly Lazy<TicketApiClient> lazyTicketApi;
    private readonly Lazy<UserApiClient> lazyUserApi;
    private readonly Lazy<VatApiClient> lazyVatApi;
    private readonly Lazy<ZoneApiClient> lazyZoneApi;
    private readonly DefaultAuthenticationProvider defaultAuthenticationProvider;
    private bool disposed;
}
