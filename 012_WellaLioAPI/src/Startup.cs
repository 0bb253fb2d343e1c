/*
 * Configures the web host in two phases: ConfigureServices registers services, options,
 * validation, authentication and API documentation, and Configure then builds the request pipeline
 * that uses them. Authentication and CORS options are composed from appsettings sections plus the
 * stored API configuration through DependsOnApiConfiguration, and request-time lambdas read them
 * back from the container. Both unhandled exceptions and invalid model state become
 * problem-details responses stamped with the request path and trace identifier, and both paths log
 * through the shared LogRequest and LogProblemDetails helpers. Middleware order in Configure
 * matters: body buffering comes first, and authentication runs only after routing, CORS,
 * documentation and static files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.XPath;
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Diagnostics.HealthChecks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.AspNetCore.StaticFiles.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.Filters;
using Swashbuckle.AspNetCore.SwaggerGen;
using WellaLio.API.Authentication;
using WellaLio.API.Configuration;
using WellaLio.API.DependencyInjection;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.Expose;
using WellaLio.API.Extensions;
using WellaLio.API.Features;
using WellaLio.API.Helpers;
using WellaLio.API.Logging;
using WellaLio.API.ModelBinding;
using WellaLio.API.ModelBinding.ModelBinders;
using WellaLio.API.Settings;
using WellaLio.API.Swagger;
using WellaLio.API.Users;
using WellaLio.API.Validation.FluentValidation;
using WellaLio.Authorization;
using WellaLio.Configuration.Converters;
using WellaLio.Configuration.DataSources;
using WellaLio.EventHandlers;
using CyroRex.RFC7807;
using CyroRex.RFC7807.AspNetCore;
using CorsOptions = WellaLio.API.Cors.CorsOptions;
using ProblemDetails = CyroRex.RFC7807.ProblemDetails;

namespace WellaLio.API
{
    using Resources;
    using CyroRex.SerialPort;

    /// <summary>
    /// The host builds this class with the application configuration, calls ConfigureServices
    /// before Configure, and many lambdas registered here run later, once per request, not at
    /// startup.
    /// </summary>
    public class Startup
    {

        public Startup(IConfiguration configuration)
        {
            // The instance must also be an IConfigurationRoot, because ConfigureServices casts it
            // to that type and the cast throws otherwise.
            Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.Configure<ForwardedHeadersOptions>(options =>
            {
                // With these flags, UseForwardedHeaders replaces the client address, host and
                // scheme with the X-Forwarded-For, X-Forwarded-Host and X-Forwarded-Proto values.
                options.ForwardedHeaders =
                    ForwardedHeaders.XForwardedFor |
                    ForwardedHeaders.XForwardedHost |
                    ForwardedHeaders.XForwardedProto;
                // Only loopback proxies are allowed by default.
            });

            services.AddServiceBus();
            // Scoped registration gives each service scope its own handler instance for the
            // configuration-updated event.
            services.AddScopedEventHandler<ApiConfigurationUpdatedEvent, ApiConfigurationUpdatedEventHandler>();

            services.AddLocalization(opts => opts.ResourcesPath = nameof(Resources));
            services.AddLocalization();

            // Adds the Slovak cultures to the supported lists without discarding any cultures that
            // are already configured there.
            services.Configure<RequestLocalizationOptions>(opts =>
            {
                var skCulture = new CultureInfo("sk");
                var skSkCulture = new CultureInfo("sk-SK");

                // If either list is null, a new list is started so the two TryAdd calls below have
                // something to add to.
                var supportedCultures = opts.SupportedCultures ?? new List<CultureInfo>();
                var supportedUICultures = opts.SupportedUICultures ?? new List<CultureInfo>();

                supportedCultures.TryAdd(skCulture);
                supportedCultures.TryAdd(skSkCulture);

                supportedUICultures.TryAdd(skCulture);
                supportedUICultures.TryAdd(skSkCulture);

                opts.SupportedCultures = supportedCultures;
                opts.SupportedUICultures = supportedUICultures;

                // AddInitialRequestCultureProvider puts this provider ahead of the default ones,
                // so a query such as ?culture=sk-SK wins over cookies and the Accept-Language
                // header.
                opts.AddInitialRequestCultureProvider(new QueryStringRequestCultureProvider
                {
                    QueryStringKey = "culture"
                });
            });

            services.AddHealthChecks()
                .AddDefaultHealthChecks();

            // Open generic registration: each request for IServiceProvider<T> creates a new
            // ServiceProvider<T> for that T.
            services.AddTransient(typeof(IServiceProvider<>), typeof(ServiceProvider<>));

            // The same configuration object can be resolved both as IConfigurationRoot and as
            // IConfiguration.
            services.AddSingleton<IConfigurationRoot>((IConfigurationRoot)Configuration);
            services.AddSingleton(Configuration);
			services.AddSingleton<IDeviceIdProvider, DesktopDeviceIdProvider>();
            services.AddSingleton<ISerialPortDeviceScanner>(SerialPortDeviceScanner.Default);
            services.AddSingleton(StorageDeviceManager.Default);
            services.AddSingleton<ApiConfigurationManager>();
            services.AddSingleton<IDefaultApiConfigurationFactory, DefaultApiConfigurationFactory>();
            services.AddSingleton<IApiExtensionConfigurationProvider, DefaultApiExtensionConfigurationProvider>();
            services.AddSingleton<IApiExtensionConfigurationMetadataProvider, DefaultApiExtensionConfigurationMetadataProvider>();
            services.AddTransient(typeof(IApiExtensionConfigurationChangeTokenSource<>), typeof(ApiExtensionConfigurationChangeTokenSource<>));
            services.AddScoped<ISettingsService, SettingsService>();
            services.AddScoped<UserManager>();

            services
                .AddSingleton<IClientConfigurationProvider, ClientConfigurationProvider>()
                .AddSingleton<ClientProvider>()
                .AddSingleton<IClientProvider, ClientProvider>()
                .AddSingleton<IInstanceLifetime<WellaLio.Client>>(serviceProvider =>
                {
                    // Goes through IClientProvider and casts it, so the lifetime always comes from
                    // the instance that IClientProvider consumers receive; the cast throws if that
                    // interface is ever bound to a different type.
                    var clientProvider = (ClientProvider)serviceProvider.GetRequiredService<IClientProvider>();
                    var lifetime = clientProvider.Lifetime;
                    return lifetime;
                })
                .AddAsyncInitialization()
                .AddAsyncInitializer<AsyncInitialization.Initializers.ClientAsyncInitializer>()
                .AddSingleton<AsyncInitialization.Initializers.ClientAsyncInitializer>();
                                                
            services.AddTransient<IApiConfigurationToApiConfigurationDtoConverter, ApiConfigurationToApiConfigurationDtoConverter>();

            services.AddHttpContextAccessor();

            // The version comes from a URL segment, such as the 1 in /api/v1/..., and no default
            // is assumed, so a request that does not name a version matches no versioned
            // controller. Supported versions are also reported in response headers.
            services.AddApiVersioning(options =>
            {
                options.ReportApiVersions = true;
                options.AssumeDefaultVersionWhenUnspecified = false;
                options.ApiVersionReader = new UrlSegmentApiVersionReader();
            });

            services.AddProblemDetailsExceptionHandler(options =>
            {
                options.ConfigureDefaultMappings();
                options.ContentTypes.Add(MediaTypeHeaderValue.Parse("application/json"));
                // Runs for each exception mapped to problem details, before the response is
                // written.
                options.CustomizeProblemDetailsHandler = (ctx, problemDetails, ex, logger) =>
                {
                    problemDetails.Instance = ctx.Request.Path;

                    // Typed API problem details carry the trace identifier in their own property,
                    // and any other type gets it as a "traceId" extension member, so clients
                    // always find it in the body.
                    if (problemDetails is IApiProblemDetails apiProblemDetails)
                        apiProblemDetails.TraceId = ctx.TraceIdentifier;
                    else
                        problemDetails.Extensions["traceId"] = ctx.TraceIdentifier;

                    // The request is logged at Information level, but LogProblemDetails always
                    // logs at Error.
                    LogRequest(ctx, logger, LogLevel.Information);
                    LogProblemDetails(ctx, logger, problemDetails);
                };
            });

            // Enabled is copied from the stored API configuration, and the Configure step then
            // adds the anonymous filter and the scheme selector.
            services.AddOptions<ApiAuthenticationOptions>()
                .DependsOnApiConfiguration((configuration, options) =>
                {
                    options.Enabled = configuration.Authentication.Enabled;
                }).Configure(options =>
                {
                    options.AllowAnonymousFilter = request =>
                    {
                        // StartsWithSegments matches whole path segments and ignores case, so
                        // "/API/v1/health/x" bypasses authentication while "/api/v1/healthz" does
                        // not.
                        if (request.Path.StartsWithSegments("/assets/favicons", StringComparison.OrdinalIgnoreCase) ||
                            request.Path.StartsWithSegments("/api/v1/health", StringComparison.OrdinalIgnoreCase))
                            return true;

                        return false;
                    };
                    options.AddAuthenticationSchemeSelector(context =>
                    {
                        // Reads CurrentValue on every request instead of the options instance
                        // being configured here, so a changed Enabled flag reaches later requests
                        // through the options monitor.
                        var optionsMonitor = context.RequestServices.GetRequiredService<IOptionsMonitor<ApiAuthenticationOptions>>();
                        var currentOptions = optionsMonitor.CurrentValue;

                        if (currentOptions.Enabled)
                        {
                            // With authentication on, the Basic scheme is chosen; with it off, an
                            // empty result is returned instead.
                            return new ApiAuthenticationSchemeSelectorResult("Basic", 0);
                        }

                        return new ApiAuthenticationSchemeSelectorResult();
                    });
                });

            services.AddUsers();

            // Merges the appsettings "Cors" section with the CORS part of the stored API
            // configuration. For example, appsettings origins [A] and stored origins [A, B] give
            // [A, B]. Distinct uses the default string comparer, so origins that differ only in
            // case are both kept.
            services.AddOptions<CorsOptions>()
                .DependsOnApiConfiguration((apiConfiguration, options) =>
                {
                    // Uses the configuration captured by Startup, not a value passed to this
                    // callback.
                    Configuration
                        .GetSection("Cors")
                        .Bind(options);

                    var apiCorsConfiguration = apiConfiguration.Cors;

                    var allowOrigins = options.AllowOrigins
                        .Concat(apiCorsConfiguration.AllowOrigins)
                        .Distinct()
                        .ToList();

                    var allowPrivateNetworkAccess = options.AllowPrivateNetworkAccess;
                    // The stored API configuration overrides the appsettings value only when it is
                    // set; when it is null, the appsettings value is kept.
                    if (apiCorsConfiguration.AllowPrivateNetworkAccess.HasValue)
                        allowPrivateNetworkAccess = apiCorsConfiguration.AllowPrivateNetworkAccess;

                    var exposedHeaders = options.ExposedHeaders
                        .Concat(apiCorsConfiguration.ExposedHeaders)
                        .Distinct()
                        .ToList();

                    options.AllowOrigins = allowOrigins;
                    options.AllowPrivateNetworkAccess = allowPrivateNetworkAccess;
                    options.ExposedHeaders = exposedHeaders;
                });

            // Validators found in this assembly are registered as scoped services and run
            // automatically during model binding, so their failures reach
            // InvalidModelStateResponseFactory.
            services
                .AddFluentValidationAutoValidation(opts => opts.ConfigureFluentValidationDefaults())
                .AddValidatorsFromAssemblyContaining<Startup>(ServiceLifetime.Scoped)
                .AddDefaultValidators();

            services.AddCors(ConfigureCors)
                .AddControllers(ConfigureMvc)
                .AddNewtonsoftJson(ConfigureJson)
                .ConfigureApiBehaviorOptions(ConfigureApiBehavior)
                .AddShopifyController();

            // ConfigureAuthentication makes this policy scheme the default, so every authenticate
            // and challenge call is forwarded to the scheme that the selector below picks.
            services
                .AddAuthentication(ConfigureAuthentication)
                .AddPolicyScheme("ApiAuthenticationScheme", displayName: null, options =>
                {
                    // The policy scheme falls back to ForwardDefault whenever the selector returns
                    // no scheme name.
                    options.ForwardDefault = "NoResultAuthentication";
                    options.ForwardDefaultSelector = context =>
                    {
                        var optionsMonitor = context.RequestServices.GetRequiredService<IOptionsMonitor<ApiAuthenticationOptions>>();
                        var currentOptions = optionsMonitor.CurrentValue;

                        // if this value is true we skip
                        // the scheme selection process
                        // and return null, which causes the authentication
                        // middleware to skip the authentication process
                        if (currentOptions.AllowAnonymousFilter?.Invoke(context.Request) ?? false)
                            return null;

                        // With authentication enabled, a request that no registered selector
                        // claims fails with an exception instead of passing through
                        // unauthenticated.
                        var selectedScheme = currentOptions.SelectAuthenticationScheme(context);
                        if (currentOptions.Enabled && selectedScheme is null)
                            throw new InvalidOperationException("No scheme was selected.");

                        return selectedScheme;
                    };
                })
                .AddBasicAuthentication()
                .AddScheme<AuthenticationSchemeOptions, NoResultAuthenticationHandler>("NoResultAuthentication", _ => { });

            services.AddSingleton<IAuthorizationHandler, ApiAuthorizationHandler>();
		    services.AddSingleton<IAuthorizationMiddlewareResultHandler, ApiAuthorizationMiddlewareResultHandler>();

            // Adds a "Default" policy that requires ApiAuthorizationRequirement. Every controller
            // endpoint is bound to it in Configure, and the health endpoint is not.
            services.AddAuthorization(ConfigureAuthorization);

            AddSwaggerExamples(services);

            services.AddSwaggerGen(ConfigureSwaggerGen);
            services.AddSwaggerGenNewtonsoftSupport();

            // Factory methods are used here because both sources need other services that can only
            // be resolved from the built container.
            services.AddSingleton<IDataSource<ClientConfiguration>>(CreateClientConfigurationSource);
            services.AddSingleton<IFileDataSource<ApiConfigurationDto>>(CreateApiConfigurationSource);
            services.AddTransient<IApiExtensionsConfigurationDtoValidator, DefaultApiExtensionsConfigurationDtoValidator>();

            // Configure<PathResolver> resolves PathResolver from the container when the logging
            // options are first built.
            services.AddOptions<LoggingServiceOptions>().Configure<PathResolver>((opts, pathResolver) =>
            {
                opts.LogsPath = pathResolver.LogsPath;
                opts.StructuredLogsPath = pathResolver.StructuredLogsPath;
            });
            services.AddTransient<ILoggingService, LoggingService>();

            services.AddExposeExtension();
            services.AddShopifyExtension();
        }

        void ConfigureCors(Microsoft.AspNetCore.Cors.Infrastructure.CorsOptions opts)
        {
        }

        void ConfigureAuthorization(AuthorizationOptions options)
        {
            options.AddPolicy("Default", policy =>
            {
                policy.AddRequirements(new ApiAuthorizationRequirement());
            });
        }

        void ConfigureAuthentication(AuthenticationOptions options)
        {
            options.DefaultScheme = "ApiAuthenticationScheme";
            options.DefaultAuthenticateScheme = "ApiAuthenticationScheme";
            options.DefaultChallengeScheme = "ApiAuthenticationScheme";
        }

        /// <summary>
        /// Logs nothing when no request-content feature is present. The feature is added by
        /// UseHttpRequestContentFeature in the pipeline, so requests that fail before that
        /// middleware are not logged.
        /// </summary>
        internal static void LogRequest(HttpContext httpContext, ILogger logger, LogLevel logLevel)
        {
            if (httpContext.Features.Get<IHttpRequestContentFeature>() is IHttpRequestContentFeature requestContentFeature)
            {
                logger.Log(logLevel, "Request {Protocol} {Method} {Url} {ContentType} {ContentLength}{NewLine}{Content}",
                    httpContext.Request.Protocol,
                    httpContext.Request.Method,
                    httpContext.Request.GetDisplayUrl(),
                    httpContext.Request.ContentType,
                    httpContext.Request.ContentLength,
                    Environment.NewLine,
                    requestContentFeature.Content);
            }
        }

        /// <summary>
        /// Serializes the problem details with the MVC Newtonsoft settings, so the logged JSON
        /// matches the response body except for indentation.
        /// </summary>
        internal static void LogProblemDetails(HttpContext httpContext, ILogger logger, IProblemDetails problemDetails)
        {
            var options = httpContext.RequestServices.GetRequiredService<IOptions<MvcNewtonsoftJsonOptions>>();
            var jsonSerializerSettings = options.Value.SerializerSettings;
            // The shared MVC serializer settings are switched to indented output, and the finally
            // block restores the original formatting even when serialization throws.
            var originalFormatting = jsonSerializerSettings.Formatting;

            try
            {
                jsonSerializerSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
                var serializedJson = Newtonsoft.Json.JsonConvert.SerializeObject(problemDetails, jsonSerializerSettings);

                var sb = new StringBuilder();
                sb.AppendLine($"Request {httpContext.Request.Protocol} {httpContext.Request.Method} {httpContext.Request.GetDisplayUrl()} resulted with problem details of type {problemDetails.GetType().Name}:");
                sb.AppendLine(serializedJson);

                var message = sb.ToString();
                logger.LogError(message);
            }
            finally
            {
                jsonSerializerSettings.Formatting = originalFormatting;
            }
        }

        /// <summary>
        /// Each call scans the assembly that holds the given type for Swagger example providers.
        /// </summary>
        void AddSwaggerExamples(IServiceCollection services)
        {
            services.AddSwaggerExamplesFromAssemblyOf<Controllers.Examples.Examples>();
            services.AddSwaggerExamplesFromAssemblyOf<Controllers.Examples.CertificatesControllerExamples>();
        }

        /// <summary>
        /// Only JSON serialization errors that carry a path are turned into an
        /// OptionsValidationException for ApiConfiguration under the default options name. Any
        /// other error leaves the args unhandled.
        /// </summary>
        internal static void HandleApiConfigurationConverterError(JsonConverterErrorEventArgs args)
        {
            if (args.OriginalError is Newtonsoft.Json.JsonSerializationException jsonSerializationException && jsonSerializationException.Path is not null)
            {
                var errors = new[] { jsonSerializationException.Message };

                var optionsValidationException = new OptionsValidationException(
                    Options.DefaultName,
                    typeof(ApiConfiguration),
                    errors);

                args.Handle(optionsValidationException);
            }
        }

        private static IDataSource<ClientConfiguration> CreateClientConfigurationSource(IServiceProvider serviceProvider)
        {
            var configurationManager = serviceProvider.GetRequiredService<ApiConfigurationManager>();
            // The client configuration source is built on the shared ApiConfigurationManager
            // singleton.
            var clientConfigurationSource = new Configuration.ClientConfigurationFileDataSource(configurationManager);
            return clientConfigurationSource;
        }

        private static IFileDataSource<ApiConfigurationDto> CreateApiConfigurationSource(IServiceProvider serviceProvider)
        {
            var configurationFilePath =
                serviceProvider.GetRequiredService<PathResolver>().ConfigurationFilePath;

            // Reuses the MVC serializer settings, so the configuration file is read with the same
            // JSON rules as request bodies, and conversion errors go to
            // HandleApiConfigurationConverterError.
            var mvcJsonOptions = serviceProvider.GetRequiredService<IOptions<MvcNewtonsoftJsonOptions>>().Value;
            var converter = new WellaLio.Configuration.Converters.JsonConverter<ApiConfigurationDto>(mvcJsonOptions.SerializerSettings, HandleApiConfigurationConverterError);

            var clientConfigurationSource = new ApiConfigurationDtoJsonFileDataSource(configurationFilePath, converter);
            return clientConfigurationSource;
        }

        private void ConfigureSwaggerGen(Swashbuckle.AspNetCore.SwaggerGen.SwaggerGenOptions options)
        {
            options.SwaggerDoc("v1", new OpenApiInfo
            {
                Title = Constants.Title,
                Version = "v1",
                Description = $"REST API rozhranie pre riešenie {Constants.Title} {Constants.PPEKK.Version}.",
                Contact = new OpenApiContact
                {
                    Name = "Sample Vendor, s.r.o.",
                    Email = "info@samplevendor.example",
                    Url = new Uri("https://www.samplevendor.example")
                },
            });

            options.EnableAnnotations();
            // The XML documentation is read from a resource embedded in this assembly.
            // XPathDocument loads the whole stream in its constructor, so the stream can be
            // disposed when the lambda returns. The false argument leaves out controller-level XML
            // comments.
            options.IncludeXmlComments(() =>
            {
                using var stream = Assembly.GetAssembly(typeof(Startup))
                    .GetManifestResourceStream("WellaLio.API.xml");
                return new XPathDocument(stream);
            }, false);
            options.ExampleFilters();
            // Decides whether an action belongs in a Swagger document. For "v1", TrimStart gives
            // "1", which parses as version 1, and the action is included only if its declaring
            // controller has an ApiVersion attribute listing 1. Actions on controllers without
            // such an attribute, or without method info, are left out. Only attributes on the
            // class are checked.
            options.DocInclusionPredicate((docName, apiDesc) =>
            {
                if (!ApiVersion.TryParse(docName.TrimStart('v'), out var docApiVersion))
                    return false;

                if (!apiDesc.TryGetMethodInfo(out var methodInfo))
                    return false;

                var controllerApiVersions = methodInfo.DeclaringType
                    ?.GetCustomAttributes(true)
                    .OfType<ApiVersionAttribute>()
                    .SelectMany(attr => attr.Versions);

                var result = controllerApiVersions?.Any(v => v == docApiVersion) ?? false;
                return result;
            });
            options.OperationFilter<RemoveVersionParameters>();
            options.DocumentFilter<SetVersionInPaths>();
            options.OperationFilter<OptionalOperationFilter>();
        }

        /// <summary>
        /// Each provider is inserted at index 0, so the pagination provider ends up first, the
        /// optional provider second, and both run before the built-in providers.
        /// </summary>
        private static void ConfigureMvc(MvcOptions options)
        {
            // Add optional model binder
            options.ModelBinderProviders.Insert(0, new OptionalModelBinderProvider());

            // Add pagination model binder
            options.ModelBinderProviders.Insert(0, new SimpleModelBinderProvider(typeof(Pagination?), new PaginationModelBinder()));
        }

        private static void ConfigureJson(MvcNewtonsoftJsonOptions opts)
        {
            // Newtonsoft parse exception messages are copied into model state, so clients see them
            // in validation problem details.
            opts.AllowInputFormatterExceptionMessages = true;
            opts.SerializerSettings.ConfigureDefaults(cfg => { });
        }

        private static void ConfigureApiBehavior(ApiBehaviorOptions options)
        {
            options.ClientErrorMapping[404].Title = "Záznam sa nenašiel";
            // Builds the 400 response for invalid model state in the same shape as the exception
            // handler: validation errors, trace identifier and request path, logged through the
            // same two helpers.
            options.InvalidModelStateResponseFactory = (context) =>
            {
                var problemDetails = new ApiValidationProblemDetails(context.ModelState.ToDictionary())
                {
                    TraceId = context.HttpContext.TraceIdentifier,
                    Instance = context.HttpContext.Request.Path,
                };

                var badRequestObjectResult = new BadRequestObjectResult(problemDetails);

                // The logger is resolved from request services because this static factory has no
                // access to the Startup instance.
                var startupLogger = context.HttpContext.RequestServices.GetRequiredService<Microsoft.Extensions.Logging.ILogger<Startup>>();

                LogRequest(context.HttpContext, startupLogger, LogLevel.Information);
                LogProblemDetails(context.HttpContext, startupLogger, problemDetails);

                return badRequestObjectResult;
            };
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IHostApplicationLifetime appLifetime)
        {
            // Each of the three arguments is checked before any middleware is added.
            if (app == null) throw new ArgumentNullException(nameof(app));
            if (env == null) throw new ArgumentNullException(nameof(env));
            if (appLifetime == null) throw new ArgumentNullException(nameof(appLifetime));

            var startupLogger = app.ApplicationServices.GetRequiredService<ILogger<Startup>>();

            // Runs first so the request body can be read more than once, for example by the
            // content feature and later by model binding.
            app.Use((context, next) =>
            {
                context.Request.EnableBuffering();
                return next();
            });
            app.UseForwardedHeaders();
            app.UseExposeInternetAccessGuard();
            app.UseHttpRequestContentFeature();
            app.UseRouting();
            // Handles private-network preflights: an OPTIONS request carrying
            // Access-Control-Request-Private-Network: true gets the allow header, but only when
            // the merged CORS options enable private network access. It runs before UseCors, so
            // the header is already set if the CORS middleware ends the preflight early.
            app.Use(async (context, next) =>
            {
                if (context.Request.Method.Equals(HttpMethods.Options, StringComparison.OrdinalIgnoreCase) &&
                    context.Request.Headers.TryGetValue("Access-Control-Request-Private-Network", out var privateNetworkAccess) &&
                    privateNetworkAccess.ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    // Is pn to pn check enabled
                    CorsOptions corsOptions = app.ApplicationServices.GetRequiredService<IOptions<CorsOptions>>().Value;
                    if (corsOptions.AllowPrivateNetworkAccess.GetValueOrDefault())
                        context.Response.Headers.Add("Access-Control-Allow-Private-Network", "true");
                }
                
                await next();
            });
            // The CORS library builds this policy once, when the middleware is added, from the
            // CORS options resolved at that moment.
            app.UseCors(builder =>
            {
                var corsOptions = app.ApplicationServices.GetRequiredService<IOptions<CorsOptions>>().Value;

                var exposedHeaders = corsOptions.ExposedHeaders.ToList();
                var allowOrigins = corsOptions.AllowOrigins.ToList();

                // Content-Range and Content-Disposition are always exposed, so browser clients can
                // read them alongside any configured headers.
                exposedHeaders.TryAdd("Content-Range", StringComparer.OrdinalIgnoreCase);
                exposedHeaders.TryAdd("Content-Disposition", StringComparer.OrdinalIgnoreCase);

                // In the Development environment, a fixed local front-end origin is also allowed.
                if (env.IsDevelopment())
                    allowOrigins.TryAdd("http://localhost:4200");

                foreach (var origin in corsOptions.AllowOrigins)
                {
                    allowOrigins.TryAdd(origin);
                }

                startupLogger.LogDebug("[CORS] Exposed Headers: {ExposedHeaders}", string.Join(", ", exposedHeaders));
                startupLogger.LogDebug("[CORS] Allow Private Network Access: {ExposedHeaders}", corsOptions.AllowPrivateNetworkAccess);
                startupLogger.LogDebug("[CORS] Allow Origins: {AllowOrigins}", string.Join(", ", allowOrigins));

                // Credentials are allowed, which the CORS library forbids together with
                // AllowAnyOrigin, so origins are always listed explicitly.
                builder
                    .AllowAnyHeader()
                    .AllowAnyMethod()
                    .AllowCredentials()
                    .WithExposedHeaders(exposedHeaders.ToArray())
                    .WithOrigins(allowOrigins.ToArray());
            });

            // Order matters from here on. The documentation endpoints and embedded static files
            // are registered before authentication, so they are served without credentials, while
            // the exception handler covers everything registered after it.
            app.UseRequestLocalization();
            app.UseSwagger(ConfigureSwagger);
            app.UseReDoc(ConfigureReDoc);
            app.UseProblemDetailsExceptionHandler();
            ConfigureStaticWebServer(app, env);
            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // Every health status maps to 200, so callers must read the status from the
                // response body. Response caching is disabled, and AllowAnonymousFilter lets this
                // path skip authentication.
                endpoints.MapHealthChecks("/api/v1/health", new HealthCheckOptions
                {
                    AllowCachingResponses = false,
                    ResponseWriter = WriteHealthCheckResponse,
                    ResultStatusCodes =
                    {
                        [HealthStatus.Healthy] = StatusCodes.Status200OK,
                        [HealthStatus.Degraded] = StatusCodes.Status200OK,
                        [HealthStatus.Unhealthy] = StatusCodes.Status200OK
                    }
                });
                endpoints.MapControllers().RequireAuthorization("Default");
            });
        }

        Task WriteHealthCheckResponse(HttpContext httpContext, HealthReport report)
        {
            // Serializes with the MVC Newtonsoft settings, so the health JSON follows the same
            // naming and formatting as controller responses.
            var responseObject = new DTOs.HealthReportDTO(report);
            var options = httpContext.RequestServices.GetRequiredService<IOptions<MvcNewtonsoftJsonOptions>>();
            var jsonSerializerSettings = options.Value.SerializerSettings;

            var content = Newtonsoft.Json.JsonConvert.SerializeObject(responseObject, jsonSerializerSettings);
            // Encoding.UTF8.WebName supplies the "utf-8" charset, which matches the encoding
            // WriteAsync uses by default.
            httpContext.Response.ContentType = "application/json; charset=" + Encoding.UTF8.WebName;
            return httpContext.Response.WriteAsync(content);
        }

        private void ConfigureSwagger(Swashbuckle.AspNetCore.Swagger.SwaggerOptions options)
        {
        }

        private void ConfigureReDoc(Swashbuckle.AspNetCore.ReDoc.ReDocOptions options)
        {
            // ReDoc is served under /docs and reads the v1 document from Swagger's default route.
            options.RoutePrefix = "docs";
            options.SpecUrl = "/swagger/v1/swagger.json";
            options.DocumentTitle = $"CyroRex {Constants.Title} API {Constants.PPEKK.Version}";
        }

        private void ConfigureStaticWebServer(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Files come from resources embedded in this assembly under the "WellaLio.API.wwwroot"
            // namespace prefix, not from disk.
            var staticWebServerFileProvider = new EmbeddedFileProvider(Assembly.GetAssembly(typeof(Startup)), "WellaLio.API.wwwroot");
            var options = new SharedOptions();
            var staticFileOptions = new StaticFileOptions(options)
            {
                FileProvider = staticWebServerFileProvider,
                OnPrepareResponse = ctx =>
                {
                    var fileName = ctx.File.Name;
                    // Every file except .html gets a public cache lifetime of 365 days. HTML pages
                    // keep default caching, so they are fetched again and can point to newly
                    // deployed assets.
                    if (!fileName.EndsWith(".html"))
                    {
                        ctx.Context.Response.GetTypedHeaders().CacheControl = new CacheControlHeaderValue
                        {
                            Public = true,
                            MaxAge = TimeSpan.FromDays(365)
                        };
                    }
                }
            };

            // Registered before UseStaticFiles, so it handles requests before the static file
            // middleware sees them.
            app.UseDefaultFile("/index.html", disableCache: true);

            app.UseStaticFiles(staticFileOptions);
        }
    }
}
