/*
 * Builds one facade over the API. A single PortosApiClient, built from ServerUrl with fixed JSON
 * settings, is shared by an eagerly built auth client and by per-resource clients created lazily
 * on first access. Language headers and the authentication provider set here therefore apply to
 * all of them. A notification client is also created lazily from the options, over a SignalR
 * transport unless a transport factory is supplied. Sign-in and sign-out disconnect it if it
 * already exists. Disposal unhooks the auth events, then releases the notification client and the
 * API client.
 */
using System;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using CyroRex.mPOS.ApiClient.Authentication.Providers;
using CyroRex.mPOS.ApiClient.Models;
using CyroRex.Portos.Notifications.Client;
using CyroRex.Portos.Notifications.Client.Transports;

namespace CyroRex.mPOS.ApiClient
{
    public class PortosClientApiOptions
    {
        public string ServerUrl { get; set; }
    }

    public class PortosClientNotificationsSignalrTransportOptions
    {
        public Func<System.Threading.Tasks.Task<string>> AccessTokenProvider { get; set; }
    }

    public class PortosClientNotificationsTransportOptions
    {
        public Func<INotificationClientTransport> Factory { get; set; }
        /// <summary>
        /// Used only when Factory is null. Its AccessTokenProvider is passed to the SignalR
        /// connection's HTTP options.
        /// </summary>
        public PortosClientNotificationsSignalrTransportOptions Default { get; } = new PortosClientNotificationsSignalrTransportOptions();

        public void Use(INotificationClientTransport transport)
        {
            if (transport is null) throw new ArgumentNullException(nameof(transport));

            // Every call of the factory returns this same instance, so the transport is never
            // rebuilt from these options.
            this.Factory = () => transport;
        }
    }

    public class PortosClientNotificationsOptions
    {
        /// <summary>
        /// Copied into PortosNotificationClient.Enabled when the notification client is first
        /// created. While it is false, ConnectAsync there throws.
        /// </summary>
        public bool Enabled { get; set; }
        public PortosClientNotificationsTransportOptions Transport { get; } = new PortosClientNotificationsTransportOptions();
    }

    public class PortosClientOptions
    {
        /// <summary>
        /// Null is allowed. The SignalR transport then logs to NullLoggerFactory.Instance.
        /// </summary>
        public Microsoft.Extensions.Logging.ILoggerFactory LoggerFactory { get; set; }
        public PortosClientApiOptions Api { get; } = new PortosClientApiOptions();
        public PortosClientNotificationsOptions Notifications { get; } = new PortosClientNotificationsOptions();
    }

    public sealed class PortosClient : IDisposable
    {
        /// <summary>
        /// Shared by every typed client and by the auth client, and disposed in Dispose.
        /// </summary>
        private readonly PortosApiClient api;
        private readonly AuthApiClient authApi;
        /// <summary>
        /// Also used as the lock object for every access to the notification client. This keeps
        /// IsValueCreated checks and Value reads from interleaving with its creation or disposal.
        /// </summary>
        private readonly Lazy<PortosNotificationClient> lazyNotifications;

        /// <summary>
        /// Each client below is built on first access to its property around the shared api. Under
        /// Lazy's default thread safety mode, only one instance is built even when first accesses
        /// run concurrently.
        /// </summary>
        private readonly Lazy<ArticleCategoryApiClient> lazyArticleCategoryApi;
        private readonly Lazy<CompanyApiClient> lazyCompanyApi;
        private readonly Lazy<CurrencyApiClient> lazyCurrencyApi;
        private readonly Lazy<CustomerApiClient> lazyCustomerApi;
        private readonly Lazy<DailySalesReportApiClient> lazyDsrApi;
        private readonly Lazy<DeviceApiClient> lazyDeviceApi;
        private readonly Lazy<FiscalApiClient> lazyFiscalApi;
        private readonly Lazy<LicenceApiClient> lazyLicenceApi;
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
        private bool disposed = false;


        public PortosClient(PortosClientOptions options)
        {
            if (options is null) throw new ArgumentNullException(nameof(options));

            // ServerUrl is read now. A null value makes new Uri throw, and a relative one makes
            // the PortosApiClient constructor throw ArgumentException.
            var api = this.CreatePortosApiClient(options.Api);
            var authApi = new AuthApiClient(api);
            // Hooked up before any notification client exists. The handlers check IsValueCreated,
            // so they never create it themselves.
            authApi.SignedIn += this.AuthApi_SignedIn;
            authApi.SignedOut += this.AuthApi_SignedOut;

            this.api = api;
            this.authApi = authApi;
            // options is captured by the lambda. Its notification settings, transport and logger
            // factory are therefore read when Notifications is first accessed, not here.
            this.lazyNotifications = new Lazy<PortosNotificationClient>(() => this.CreateNotificationService(options));

            this.lazyArticleCategoryApi = new Lazy<ArticleCategoryApiClient>(() => new ArticleCategoryApiClient(this.api));
            this.lazyCompanyApi = new Lazy<CompanyApiClient>(() => new CompanyApiClient(this.api));
            this.lazyCurrencyApi = new Lazy<CurrencyApiClient>(() => new CurrencyApiClient(this.api));
            this.lazyCustomerApi = new Lazy<CustomerApiClient>(() => new CustomerApiClient(this.api));
            this.lazyDsrApi = new Lazy<DailySalesReportApiClient>(() => new DailySalesReportApiClient(this.api));
            this.lazyDeviceApi = new Lazy<DeviceApiClient>(() => new DeviceApiClient(this.api));
            this.lazyFiscalApi = new Lazy<FiscalApiClient>(() => new FiscalApiClient(this.api));
            this.lazyLicenceApi = new Lazy<LicenceApiClient>(() => new LicenceApiClient(this.api));
            this.lazyOrderEndpointApi = new Lazy<OrderEndpointApiClient>(() => new OrderEndpointApiClient(this.api));
            this.lazyOrderApi = new Lazy<OrderApiClient>(() => new OrderApiClient(this.api));
            this.lazyPaymentTypeApi = new Lazy<PaymentTypeApiClient>(() => new PaymentTypeApiClient(this.api));
            this.lazyPluApi = new Lazy<PluApiClient>(() => new PluApiClient(this.api));
            this.lazyRoleApi = new Lazy<RoleApiClient>(() => new RoleApiClient(this.api));
            this.lazyStockApi = new Lazy<StockApiClient>(() => new StockApiClient(this.api));
            this.lazyStockTakingApi = new Lazy<StockTakingApiClient>(() => new StockTakingApiClient(this.api));
            this.lazyStockTransferApi = new Lazy<StockTransferApiClient>(() => new StockTransferApiClient(this.api));
            this.lazyTicketApi = new Lazy<TicketApiClient>(() => new TicketApiClient(this.api));
            this.lazyUserApi = new Lazy<UserApiClient>(() => new UserApiClient(this.api));
            this.lazyVatApi = new Lazy<VatApiClient>(() => new VatApiClient(this.api));
            this.lazyZoneApi = new Lazy<ZoneApiClient>(() => new ZoneApiClient(this.api));


            // The default provider is kept in a field so SetDefaultAuthenticationProvider can
            // restore it after a custom provider was set.
            this.defaultAuthenticationProvider = new DefaultAuthenticationProvider(this);
            this.api.AuthenticationProvider = this.defaultAuthenticationProvider;

            // Runs last, after this.api is assigned, because it changes the serializer that api
            // holds.
            this.Initialize();
        }

        /// <summary>
        /// Runs on the thread that raises SignedIn. The disconnect is started with Task.Run and not
        /// awaited, so the handler returns at once.
        /// </summary>
        private void AuthApi_SignedIn(SignedInEventArgs args)
        {
            lock (this.lazyNotifications)
            {
                if (this.lazyNotifications.IsValueCreated)
                {
                    // authentication changed - disconnect notifications
                    System.Threading.Tasks.Task.Run(() => this.lazyNotifications.Value.DisconnectAsync(System.Threading.CancellationToken.None));
                }
            }
        }

        /// <summary>
        /// Same pattern as AuthApi_SignedIn: only an already created notification client is
        /// disconnected, in the background.
        /// </summary>
        private void AuthApi_SignedOut(SignedOutEventArgs args)
        {
            lock (this.lazyNotifications)
            {
                if (this.lazyNotifications.IsValueCreated)
                {
                    // authentication lost - disconnect notifications
                    System.Threading.Tasks.Task.Run(() => this.lazyNotifications.Value.DisconnectAsync(System.Threading.CancellationToken.None));
                }
            }
        }

        private PortosNotificationClient CreateNotificationService(PortosClientOptions options)
        {
            var transport = this.CreateNotificationTransport(options);
            // Enabled is assigned through its setter, which accepts a change only while the
            // wrapped client reports Disconnected.
            return new PortosNotificationClient(new NotificationClient(new NotificationClientOptions
            {
                Transport = transport,
            }))
            {
                Enabled = options.Notifications.Enabled,
            };
        }

        private INotificationClientTransport CreateNotificationTransport(PortosClientOptions options)
        {
            // A Factory set directly or through Use takes precedence. The Default SignalR options
            // are then ignored.
            if (options.Notifications.Transport.Factory is null)
            {
                return this.CreateSignalrNotificationTransport(options);
            }

            return options.Notifications.Transport.Factory();
        }

        private INotificationClientTransport CreateSignalrNotificationTransport(PortosClientOptions options)
        {
            var defaultTransportOptions = options.Notifications.Transport.Default;

            // The transport uses the REST serializer, so resources in notifications are read with
            // the same date and enum settings. It also connects to the same ServerUrl as the API.
            // The delegate in Default.AccessTokenProvider, which is null if never set, goes into
            // the connection's HTTP options.
            return new SignalrNotificationTransportBuilder()
                .AddDefaultResourceTypeMappings()
                .WithResourceSerializer(this.Api.JsonSerializer)
                .WithLoggerFactory(options.LoggerFactory ?? NullLoggerFactory.Instance)
                .WithServerUrl(options.Api.ServerUrl, httpOptions =>
                {
                    httpOptions.AccessTokenProvider = defaultTransportOptions.AccessTokenProvider;
                })
                .Build();
        }

        private PortosApiClient CreatePortosApiClient(PortosClientApiOptions options)
        {
            var jsonSerializer = this.CreateApiJsonSerializer();

            return new PortosApiClient(new Uri(options.ServerUrl, UriKind.RelativeOrAbsolute), jsonSerializer);
        }

        private JsonSerializer CreateApiJsonSerializer()
        {
            // Writes dates as ISO 8601 in UTC and parses date strings to DateTime.
            // StringEnumConverter writes enums as their member names rather than numbers.
            return JsonSerializer.CreateDefault(new JsonSerializerSettings()
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                DateParseHandling = DateParseHandling.DateTime,
                ContractResolver = new DefaultContractResolver(),
                Converters =
                {
                    new StringEnumConverter()
                },
            });
        }

        public void SetLanguage(string language)
        {
            // Changes the shared HttpClient's default headers, so it affects every later request
            // from every typed client.
            this.api.DefaultRequestHeaders.SetAcceptLanguage(language);
        }

        public void UnsetLanguage()
        {
            this.api.DefaultRequestHeaders.UnsetAcceptLanguage();
        }

        public void SetAuthenticationProvider(IAuthenticationProvider authProvider)
        {
            // Null is accepted. Requests with Authorize set then fail with
            // InvalidOperationException when sent.
            this.api.AuthenticationProvider = authProvider;
        }

        public void SetDefaultAuthenticationProvider()
        {
            this.api.AuthenticationProvider = this.defaultAuthenticationProvider;
        }

        /// <summary>
        /// Callers can send their own Request objects here through the same interceptors,
        /// serializer and authentication as the typed clients.
        /// </summary>
        public IPortosApiClient Api => this.api;

        public PortosNotificationClient Notifications
        {
            get
            {
                // Holding the shared lock means a first access cannot overlap the IsValueCreated
                // checks in the auth handlers or in Dispose.
                lock (this.lazyNotifications)
                {
                    return this.lazyNotifications.Value;
                }
            }
        }

        public ArticleCategoryApiClient ArticleCategories => this.lazyArticleCategoryApi.Value;
        /// <summary>
        /// Built eagerly in the constructor, unlike the lazily created clients, because its
        /// SignedIn and SignedOut events are hooked there.
        /// </summary>
        public AuthApiClient Auth => this.authApi;
        public CompanyApiClient Companies => this.lazyCompanyApi.Value;
        public CurrencyApiClient Currencies => this.lazyCurrencyApi.Value;
        public CustomerApiClient Customers => this.lazyCustomerApi.Value;
        public DailySalesReportApiClient DailySalesReports => this.lazyDsrApi.Value;
        public DeviceApiClient Devices => this.lazyDeviceApi.Value;
        public FiscalApiClient Fiscals => this.lazyFiscalApi.Value;
        public LicenceApiClient Licence => this.lazyLicenceApi.Value;
        public OrderEndpointApiClient OrderEndpoints => this.lazyOrderEndpointApi.Value;
        public OrderApiClient Orders => this.lazyOrderApi.Value;
        public PaymentTypeApiClient PaymentTypes => this.lazyPaymentTypeApi.Value;
        public PluApiClient Plus => this.lazyPluApi.Value;
        public RoleApiClient Roles => this.lazyRoleApi.Value;
        public StockApiClient Stocks => this.lazyStockApi.Value;
        public StockTakingApiClient StockTakings => this.lazyStockTakingApi.Value;
        public StockTransferApiClient StockTransfers => this.lazyStockTransferApi.Value;
        public TicketApiClient Tickets => this.lazyTicketApi.Value;
        public UserApiClient Users => this.lazyUserApi.Value;
        public VatApiClient Vats => this.lazyVatApi.Value;
        public ZoneApiClient Zones => this.lazyZoneApi.Value;

        /// <summary>
        /// Sets the date, contract resolver and enum options again on the serializer instance the
        /// API client holds, and appends one more StringEnumConverter to its converter list.
        /// </summary>
        private void Initialize()
        {
            this.api.JsonSerializer.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            this.api.JsonSerializer.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            this.api.JsonSerializer.DateParseHandling = DateParseHandling.DateTime;
            this.api.JsonSerializer.ContractResolver = new DefaultContractResolver();
            this.api.JsonSerializer.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Detaches the auth handlers before disposing the API client, so a late sign-in or
        /// sign-out event does not reach a disposed client. A notification client that has been
        /// created is disposed as well.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.disposed) return;

            if (disposing)
            {
                this.authApi.SignedIn -= this.AuthApi_SignedIn;
                this.authApi.SignedOut -= this.AuthApi_SignedOut;

                lock (this.lazyNotifications)
                {
                    if (this.lazyNotifications.IsValueCreated)
                    {
                        this.lazyNotifications.Value.Dispose();
                    }
                }

                this.api.Dispose();
            }

            this.disposed = true;
        }


        /// <summary>
        /// There is no finalizer. Only an explicit Dispose releases the HttpClient and the
        /// notification client.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
    }
}
