/*
 * Wires up the web API's hosting pieces: settings bound from configuration, JWT and two other
 * authentication schemes, named authorization policies, notification connection limits, licence
 * options and singleton service registrations. The constructor validates its inputs and builds the
 * initial ApiSettings, then re-arms a change callback so every configuration reload reaches
 * OnConfigurationChanged. Assigning ApiSettings through its setter calls OnApiSettingsChanged only
 * when a new instance is assigned. The Configure* methods are option callbacks that read the
 * current ApiSettings when the framework invokes them. RegisterServices builds the session and API
 * key repositories eagerly from the database connection string and registers the rest of the
 * services as singletons.
 */
using Autofac;
using AutoMapper;
using FluentValidation.AspNetCore;
using global::mPOS.API.Modules.Fiscals.PortosGarlelia;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authentication;
using Microsoft.IdentityModel.Tokens;
using System.Text;
using CyroRex.Portos.API.Handlers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc.Authorization;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;

using CyroRex.Common.Helpers;
using CyroRex.Data.MongoDB.Mapping;

using CyroRex.mPOS.API;
using CyroRex.mPOS.API.Infrastructure.Authentication.JWT;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Factories;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Services;
using CyroRex.mPOS.Fiscals;
using CyroRex.mPOS.OrderManagement;
using CyroRex.mPOS.OrderManagement.Redirections;
using CyroRex.mPOS.Orders;
using CyroRex.Portos.API;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Helpers;
using CyroRex.Portos.API.Infrastructure.Configuration;
using CyroRex.Portos.API.Repositories;
using CyroRex.Portos.API.Services;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;

using System;
using System.Security.Claims;
using System.Threading.Tasks;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.Math;

namespace CyroRex.Portos.API
{
    public partial class Startup
    {
        /// <summary>
        /// Supplies the licence and subject file locations read in ConfigureLicence.
        /// </summary>
        private readonly PathResolver pathResolver;

        /// <summary>
        /// Used as the fallback for detailed notification errors, which are on in the Development
        /// environment.
        /// </summary>
        private readonly IHostingEnvironment env;

        /// <summary>
        /// Backing field for ApiSettings; write through the property so OnApiSettingsChanged is
        /// raised, and read it directly where no notification is wanted.
        /// </summary>
        private ApiSettings apiSettings;

        public Startup(IConfiguration configuration, PathResolver pathResolver, IHostingEnvironment env)
        {
            this.pathResolver = pathResolver ?? throw new ArgumentNullException(nameof(pathResolver));
            this.env = env ?? throw new ArgumentNullException(nameof(env));

            this.Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            // Goes through the private setter, so OnApiSettingsChanged runs here too, with a null
            // old value.
            this.ApiSettings = CreateApiSettings(configuration);

            // ChangeToken.OnChange asks for a fresh reload token after each change fires, so the
            // callback keeps working across repeated reloads, not just the first.
            ChangeToken.OnChange<object>(() => this.Configuration.GetReloadToken(), state => OnConfigurationChanged(), null);
        }

        public IConfiguration Configuration { get; }

        public ApiSettings ApiSettings
        {
            get { return this.apiSettings; }
            private set
            {
                var old = this.apiSettings;
                // A reference check, not value equality: re-assigning the same instance is
                // ignored, while a new instance with identical values still raises the change.
                if (!ReferenceEquals(value, old))
                {
                    this.apiSettings = value;

                    // Called after the field is updated, so the handler sees the new value through
                    // the property as well as through its argument.
                    this.OnApiSettingsChanged(value, old);
                }
            }
        }

        public IContainer ApplicationContainer { get; private set; }

        private void ConfigureNotifications(NotificationServerOptions options)
        {
            var notifications = this.apiSettings.Notifications;
            // A null EnableDetailedErrors setting means "decide by environment", so Development
            // gets detailed errors and other environments do not.
            options.Connection.EnableDetailedErrors = notifications.EnableDetailedErrors ?? this.env.IsDevelopment();
            // Whole seconds from settings; for example, 30 becomes a 30-second client timeout, and
            // 0 gives TimeSpan.Zero.
            options.Connection.ClientTimeoutInterval = TimeSpan.FromSeconds(notifications.ClientTimeoutIntervalSeconds);
            options.Connection.HandshakeTimeout = TimeSpan.FromSeconds(notifications.HandshakeTimeoutSeconds);
        }

        private void ConfigureAuthorization(AuthorizationOptions opts)
        {
            // ApiUser accepts a caller authenticated by any of the three listed schemes.
            var apiUserPolicy = new AuthorizationPolicyBuilder()
                .AddAuthenticationSchemes(JwtBearerDefaults.AuthenticationScheme, NWS4AuthenticationDefaults.AuthenticationScheme, NWS2AuthenticationDefaults.AuthenticationScheme)
                .RequireAuthenticatedUser()
                .Build();

            // NotificationsUser accepts only JWT bearer authentication.
            var notificationsUserPolicy = new AuthorizationPolicyBuilder()
                .AddAuthenticationSchemes(JwtBearerDefaults.AuthenticationScheme)
                .RequireAuthenticatedUser()
                .Build();

            opts.AddPolicy("ApiUser", apiUserPolicy);
            opts.AddPolicy("NotificationsUser", notificationsUserPolicy);

            // Endpoints that require authorization without naming a policy fall back to ApiUser,
            // so all three schemes are accepted there.
            opts.DefaultPolicy = apiUserPolicy;
        }

        private void ConfigureAuthentication(AuthenticationOptions opts)
        {
            // JWT bearer is the scheme used for authenticate and challenge when none is named, so
            // an unauthenticated request is answered by the JWT handler.
            opts.DefaultScheme = JwtBearerDefaults.AuthenticationScheme;
            opts.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
            opts.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
        }

        private void ConfigureJwtBearerAuthentication(JwtBearerOptions opts)
        {
            var secret = this.ApiSettings.Sessions.Secret;
            // Encoding.Unicode is UTF-16, two bytes per character, so a 16-character secret yields
            // a 32-byte (256-bit) signing key; a null secret makes GetBytes throw.
            var encodedSecret = Encoding.Unicode.GetBytes(secret);
            var key = new SymmetricSecurityKey(encodedSecret);

            // Only the signature and expiry are checked; any issuer and audience are accepted.
            opts.TokenValidationParameters = new TokenValidationParameters
            {
                SaveSigninToken = true,
                ValidateIssuer = false,
                ValidateAudience = false,
                ValidateLifetime = true,
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = key,
                LifetimeValidator = (before, expires, token, param) => expires > DateTime.UtcNow
            };

            opts.RequireHttpsMetadata = false;
            opts.SaveToken = true;
            opts.Events = new JwtBearerEvents
            {
                OnMessageReceived = context =>
                {
                    // SignalR clients can pass the token as an access_token query parameter, and
                    // it is used only on paths under the /signalr segment.
                    var accessToken = context.Request.Query["access_token"];

                    var path = context.HttpContext.Request.Path;
                    // StartsWithSegments matches whole segments: "/signalr/hub" qualifies,
                    // "/signalrx" does not, and any other path keeps reading the Authorization
                    // header.
                    if (!string.IsNullOrEmpty(accessToken) 
                        && path.StartsWithSegments("/signalr"))
                    {
                        context.Token = accessToken;
                    }

                    return Task.CompletedTask;
                },
                OnTokenValidated = async context =>
                {
                    // A valid token with no "sid" claim passes without a session lookup or an
                    // added profile identity.
                    var sessionId = context.Principal.FindFirst("sid");
                    if (sessionId != null)
                    {
                        var cancellationToken = context.HttpContext.RequestAborted;
                        var sessionManager = context.HttpContext.RequestServices.GetRequiredService<ISessionManager>();
                        var userProfileProvider = context.HttpContext.RequestServices.GetRequiredService<IUserProfileProvider>();

                        try
                        {
                            // The server-side session must still exist, so a correctly signed
                            // token whose session cannot be restored is rejected.
                            var session = await sessionManager.RestoreSession(sessionId.Value, cancellationToken);
                            var identity = session?.Identity;
                            if (identity != null)
                            {
                                var userProfile = await userProfileProvider.Get(identity.UserName, identity.DeviceName, cancellationToken);
                                // The profile identity is added next to the token's own identity,
                                // so the principal then carries both.
                                var principalIdentity = PortosIdentity.Create(userProfile, "Bearer");
                                context.Principal.AddIdentity(principalIdentity);
                            }
                            else
                            {
                                // A null session or one with a null identity both end here.
                                context.Fail("Session could not be restored.");
                            }
                        }
                        catch (Exception exception)
                        {
                            // Any error while restoring the session or loading the profile fails
                            // authentication instead of escaping the handler.
                            context.Fail(exception);
                        }
                    }
                },
                OnAuthenticationFailed = context =>
                {
                    var exception = context.Exception;
                    // Only expiry sets this header, which lets a client tell an expired token
                    // apart from other authentication failures.
                    if (exception is SecurityTokenExpiredException)
                    {
                        context.Response.Headers.Add("Token-Expired", "true");
                    }

                    return Task.CompletedTask;
                }
            };
        }

        private void ConfigureNWS2Authentication(NWS2AuthenticationOptions opts)
        {
            // 300 seconds, that is five minutes.
            opts.RequestMaxAge = TimeSpan.FromSeconds(300);
        }

        private void ConfigureNWS4Authentication(NWS4AuthenticationOptions opts)
        {
            // 300 seconds, that is five minutes.
            opts.RequestTimeWindow = TimeSpan.FromSeconds(300);
        }        

        private void RegisterServices(
            IServiceCollection services, 
            IMapper mapper)
        {
            RegisterRepositories(services);

            // Read once while registering, so the repositories below keep this connection string
            // even if ApiSettings is replaced later.
            var connectionString = this.ApiSettings.Database.ConnectionString;

            var sessionProvider = new DefaultQueryableTypePairMappingProvider<Session, SessionDto>(mapper);
            // Sessions live in the "sessions" collection; the mapper-based provider converts
            // between Session and SessionDto.
            var sessionStorage = new SessionRepository(connectionString, "sessions", sessionProvider);
            services.AddSingleton<ISessionStorage>(sessionStorage);

            var apiKeyProvider = new DefaultQueryableTypePairMappingProvider<ApiKey, ApiKeyDto>(mapper);
            // API keys live in the "apiKeys" collection, mapped between ApiKey and ApiKeyDto the
            // same way.
            var apiKeyStorage = new ApiKeyRepository(connectionString, "apiKeys", apiKeyProvider);
            services.AddSingleton<IApiKeyStorage>(apiKeyStorage);

            services.AddSingleton<IApiKeyClientIdGenerator, ApiKeyClientIdGenerator>();
            services.AddSingleton<IApiKeyClientSecretProvider, DefaultApiKeyClientSecretProvider>();
            services.AddSingleton<IApiKeyService, ApiKeyService>();
            services.AddSingleton<ICredentialsAuthenticationService, CredentialsAuthenticationService>();
            services.AddSingleton<IResourceLocker, ResourceLocker>();
            services.AddSingleton<ITokenManager, TokenManager>();
            services.AddSingleton<ISessionManager, SessionManager>();
            services.AddSingleton<ISessionIdGenerator, DefaultSessionIdGenerator>();
            services.AddSingleton<IKeyValueStorageService, KeyValueStorageService>();

            services.AddSingleton(provider =>
            {
                // ActivatorUtilities supplies the constructor arguments from the container, and
                // the fiscal device registrations below are added to this instance before it is
                // returned.
                var manager = ActivatorUtilities.CreateInstance<FiscalDeviceProvider>(provider);

                // GARLELIA
                manager.RegisterGarleLiaFiscal(provider);

                // VIRTUAL
                manager.RegisterVirtualFiscal(provider);

                return manager;
            });

            // Forwards the interface to the concrete registration, so both resolve to the same
            // single FiscalDeviceProvider.
            services.AddSingleton<IFiscalDeviceProvider>(x => x.GetRequiredService<FiscalDeviceProvider>());
            services.AddSingleton<Services.IAuthenticationService, Services.AuthenticationService>();
            services.AddSingleton<IOrderEndpointDeviceManager, OrderEndpointDeviceManager>();
            services.AddSingleton<IOrderEndpointDeviceInitializerManager, OrderEndpointDeviceInitializerManager>();
            // The manager is built by this class's CreateOrderEndpointManager factory rather than
            // by the container's constructor selection.
            services.AddSingleton<IOrderEndpointManager, OrderEndpointManager>(this.CreateOrderEndpointManager);
            services.AddSingleton<IOrderNumberingManager, OrderNumberingManager>();
            services.AddSingleton<IOrderEndpointRedirectionsService, OrderEndpointRedirectionsService>();
            services.AddSingleton<IOrderService, OrderService>();
            services.AddSingleton<IOrderEndpointService, OrderEndpointService>();
            // ConfigureLicence is passed as the options callback, so its path and secret settings
            // are read when the licence options are built.
            services.AddLicence(this.ConfigureLicence);

            services.AddSingleton<IEventAggregator, EventAggregatorWrapper>();
            services.AddSingleton<IUserProfileProvider, UserProfileProvider>();
            services.AddSingleton<IStockTransferDocumentNumberFactory, StockTransferDocumentNumberFactory>();
            services.AddSingleton<IStockQuantityUpdateService, StockQuantityUpdateService>();
            services.AddSingleton<IStockTransferFactory, StockTransferFactory>();

            services.AddSingleton<IArticleCategoryService, ArticleCategoryService>();
            services.AddSingleton<ICompanyService, CompanyService>();
            services.AddSingleton<ICurrencyService, CurrencyService>();
            services.AddSingleton<ICustomerService, CustomerService>();
            services.AddSingleton<IDailySalesReportService, DailySalesReportService>();
            services.AddSingleton<IDeviceService, DeviceService>();
            services.AddSingleton<IFiscalService, FiscalService>();
            services.AddSingleton<IKeyValueStorageService, KeyValueStorageService>();
            services.AddSingleton<ILicenceService, LicenceService>();
            services.AddSingleton<IPaymentTypeService, PaymentTypeService>();
            services.AddSingleton<IPluService, PluService>();
            services.AddSingleton<IOrderEndpointService, OrderEndpointService>();
            services.AddSingleton<IRoleService, RoleService>();
            services.AddSingleton<IStockService, StockService>();
            services.AddSingleton<IStockTransferService, StockTransferService>();
            services.AddSingleton<IStockTransferNumberingService, StockTransferNumberingService>();
            services.AddSingleton<IStockTakingService, StockTakingService>();
            services.AddSingleton<ITicketService, TicketService>();
            services.AddSingleton<IUserService, UserService>();
            services.AddSingleton<IVatService, VatService>();
            services.AddSingleton<IZoneService, ZoneService>();
        }

        private void ConfigureLicence(LicenceOptions opts)
        {
            // Each route is listed with and without the v1 segment, so both forms of a path match.
            opts.WhitelistRequestPath("/api/v1/devices", "/api/v1/fiscals", "/api/v1/licence", "/api/devices", "/api/fiscals", "/api/licence");
            opts.LicenceFilePath = this.pathResolver.LicenceFilePath;
            opts.LicenceSecret = SecureStringHelper.ToSecureString("LICENCE_SECRET_PLACEHOLDER");

            // The subject file path comes from the path resolver, alongside the licence file path.
            var subjectFileManager = new FileSubjectManager(pathResolver.SubjectFilePath);
            opts.CertificateIdManager = new SubjectCertificateIdManager(subjectFileManager);
        }
    }
}
