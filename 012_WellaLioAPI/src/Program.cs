/*
 * Entry point that resolves the environment, URLs and paths from environment variables and the
 * command line, then builds one Serilog logger that writes to the console, a text file and a
 * compact JSON file. It runs a generic host with a web host inside a loop. A registered restart
 * feature calls RestartHost, which stores a completion source and sets an event. Main waits on
 * that event, cancelled by ApplicationStopping. When the event is set, Main completes the source,
 * stops and disposes the host, and builds a new one. The logger outlives every host because the
 * hosts are told not to dispose it.
 */
using System.Reflection;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using WellaLio.API.DependencyInjection;
using WellaLio.API.Extensions;
using WellaLio.API.Helpers;
using Serilog;
using Serilog.Extensions.Logging;
using Serilog.Filters;
using Serilog.Formatting.Compact;
using Serilog.Formatting.Json;
using SerilogTraceListener;

namespace WellaLio.API;

public sealed class Program
{
    public static async Task Main(string[] args)
    {
        IConfiguration configuration = GetConfiguration(args);

        const string pathOptionsSectionName = nameof(PathResolverOptions);
        IConfigurationSection pathOptionsSection = configuration.GetSection(pathOptionsSectionName);
        PathResolverOptions pathOptions = pathOptionsSection.Get<PathResolverOptions>();
        // Paths come from the PathResolverOptions section combined with the environment name, and
        // are resolved once for all host restarts.
        PathResolver pathResolver = new(pathOptions, GetEnvironmentName(configuration));

        using Serilog.Core.Logger serilogLogger = CreateSerilogLogger(pathResolver);
        using SerilogLoggerFactory serilogLoggerFactory = new(serilogLogger);
        ILogger<Program> logger = serilogLoggerFactory.CreateLogger<Program>();
        StringBuilder prologBuilder = new();
        _ = prologBuilder.AppendLine();
        _ = prologBuilder.AppendLine($"e-Kasa API v{GetInformationalVersion()}");
        string prolog = prologBuilder.ToString();

        using ManualResetEvent manualResetEvent = new(false);
        // Written by RestartHost on a host thread and read by Main after the event is set.
        TaskCompletionSource<object>? restartCompletionSource = null;

        // Invoked through the restart feature. It only records the caller's completion source and
        // signals Main, leaving the actual stop and rebuild to the loop.
        void RestartHost(IHostApplicationLifetime _, TaskCompletionSource<object> completionSource)
        {
            restartCompletionSource = completionSource;
            manualResetEvent.Set();
        }

        bool restart;
        do
        {
            // Reset at the top of each pass, so only a signalled event leads to another pass.
            restart = false;
            logger.LogInformation(prolog);

            string environment = GetEnvironmentName(configuration);
            string urls = GetUrls(configuration);
            logger.LogInformation("ASPNETCORE_URLS: {Urls}", urls);
            logger.LogInformation("ASPNETCORE_ENVIRONMENT: {Environment}", environment);
            logger.LogInformation("ContentRootPath: {ContentRootPath}", pathResolver.ContentRootPath);

            using IHost host = CreateHost(args, urls, serilogLogger, pathResolver, RestartHost);

            IHostApplicationLifetime lifetime = host.Services.GetRequiredService<IHostApplicationLifetime>();
            _ = lifetime.ApplicationStarted.Register(() =>
            {
                logger.LogInformation("garleLia.API started.");
                logger.LogInformation("Press CTRL+C to shutdown the server.");
            });

            try
            {
                await host.InitAsync().ConfigureAwait(false);
                await host.StartAsync().ConfigureAwait(false);

                // Returns true when RestartHost sets the event. When ApplicationStopping fires
                // first, the awaited task is cancelled and the resulting
                // OperationCanceledException is caught below, leaving restart false and ending the
                // loop.
                restart = await manualResetEvent.WaitOneAsync(lifetime.ApplicationStopping).ConfigureAwait(false);
                if (restart)
                {
                    logger.LogInformation("Restarting garleLia.API...");
                    // The event must be reset, or the next host's wait would return immediately
                    // and loop forever.
                    _ = manualResetEvent.Reset();
                    // Completes the requester's task so it can proceed.
                    _ = restartCompletionSource?.TrySetResult(null!);
                }
            }
            catch (OperationCanceledException operationCanceledException)
            {
                // Cancellation is the normal shutdown path, so it is logged and not rethrown.
                logger.LogCritical(operationCanceledException, "e-Kasa API Application cancelled");
            }
            catch (Exception exception)
            {
                logger.LogCritical(exception, "e-Kasa API Application terminated unexpectedly");
                // Other failures are rethrown after the finally block stops the host, ending Main
                // with the exception.
                throw;
            }
            finally
            {
                // The host is stopped on every path, then disposed by the using declaration at the
                // end of the pass.
                await host.StopAsync().ConfigureAwait(false);

                logger.LogInformation("garleLia.API shutdown complete.");
                logger.LogInformation("Press any key to close the application");
            }
        }
        while (restart);
    }

    /// <summary>
    /// The generic host builds host configuration before app configuration whatever the call order,
    /// and the command line is added after the host JSON file so arguments override it. The URLs
    /// resolved in Main are forced onto the web host, and the shared logger is passed with dispose
    /// false so each host leaves it alive across restarts.
    /// </summary>
    private static IHost CreateHost(
        string[] args,
        string urls,
        Serilog.Core.Logger serilogLogger,
        PathResolver pathResolver,
        Action<IHostApplicationLifetime, TaskCompletionSource<object>> onRestart) =>
        Microsoft.Extensions.Hosting.Host
            .CreateDefaultBuilder(args)
            .UseSystemd()
            .UseWindowsService()
            .UseSerilog(serilogLogger, dispose: false)
            .ConfigureServices((context, services) =>
            {
                // The same PathResolver instance is registered both as itself and as
                // IEKasaApiFileSystem.
                _ = services.AddSingleton(pathResolver);
                _ = services.AddSingleton<IEKasaApiFileSystem>(pathResolver);
                _ = services.AddRestartHostFeature(onRestart);
            })
            .ConfigureAppConfiguration((hostSettings, builder) =>
            {
                _ = builder.AddUserAppSettingsConfigurationFiles(pathResolver, true, false);
            })
            .ConfigureWebHostDefaults(builder =>
            {
                _ = builder
                    .UseSetting(WebHostDefaults.ServerUrlsKey, urls)
                    .UseContentRoot(pathResolver.ContentRootPath)
                    .UseStartup<Startup>();
            })
            .ConfigureHostConfiguration(builder =>
            {
                _ = builder
                    .AddJsonFile(pathResolver.HostConfigurationFilePath, optional: true)
                    .AddCommandLine(args);
            })
            .Build();

    /// <summary>
    /// Builds the logger from the user appsettings files, independent of any host, so it exists
    /// before the first host and outlives every restart.
    /// </summary>
    private static Serilog.Core.Logger CreateSerilogLogger(PathResolver pathResolver)
    {
        var configurationBuilder = new ConfigurationBuilder()
            .AddUserAppSettingsConfigurationFiles(pathResolver, true, true);

        IConfigurationRoot configuration = configurationBuilder.Build();

        const string outputTemplate =
            "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj} <s:{SourceContext}> <cid:{CorrelationId}> <tid:{ThreadId}>{NewLine}{Exception}";

        LoggerConfiguration loggerConfiguration = new LoggerConfiguration()
            .WithMinimumLevel(configuration.GetSection("Logging:LogLevel"))
            .WriteTo.Console(outputTemplate: outputTemplate)
            .WriteTo.File(
                pathResolver.LogsPath,
                outputTemplate: outputTemplate,
                fileSizeLimitBytes: 1073741824,
                rollingInterval: RollingInterval.Day,
                retainedFileCountLimit: 31)
            .Enrich.FromLogContext()
            .Enrich.WithThreadId()
            .Enrich.WithCorrelationId()
            .Destructure.ToMaximumDepth(4)
            .Destructure.ToMaximumStringLength(100)
            .Destructure.ToMaximumCollectionCount(10);

        IConfigurationSection logLevelsSection = configuration.GetSection("Logging:LogLevel");
        // Each category set to None under Logging:LogLevel is turned into an exclusion filter. For
        // example, a key set to None drops events whose source context is that type or namespace.
        // Other values are left to WithMinimumLevel.
        foreach (IConfigurationSection section in logLevelsSection.GetChildren())
        {
            string level = section.Value!;
            if (string.Equals(level, nameof(LogLevel.None), StringComparison.OrdinalIgnoreCase))
            {
                _ = loggerConfiguration.Filter.ByExcluding(Matching.FromSource(section.Key));
            }
        }

        // Json file logging
        EnsureJsonFileLogging(loggerConfiguration, pathResolver.StructuredLogsPath);

        Serilog.Core.Logger serilogLogger = loggerConfiguration.CreateLogger();

        // redirect System.Diagnostics.Trace to Serilog
        SerilogTraceListener.SerilogTraceListener serilogTraceListener = new(serilogLogger);
        // Registered once per process, because the logger is created once, before the restart
        // loop.
        System.Diagnostics.Trace.Listeners.Add(serilogTraceListener);

        return serilogLogger;
    }

    /// <summary>
    /// Adds a second sink that writes compact JSON, with the type tag renamed to _typeTag and the
    /// same 1 GiB, daily and 31-file limits as the text log.
    /// </summary>
    private static void EnsureJsonFileLogging(LoggerConfiguration configuration, string path)
    {
        JsonValueFormatter valueFormatter = new(typeTagName: "_typeTag");
        CompactJsonFormatter compactJsonFormatter = new(valueFormatter);

        configuration
            .WriteTo.File(
                compactJsonFormatter,
                path,
                fileSizeLimitBytes: 1073741824,
                rollingInterval: RollingInterval.Day,
                retainedFileCountLimit: 31,
                encoding: System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Command-line arguments are added after environment variables, so they win on duplicate keys.
    /// </summary>
    private static IConfiguration GetConfiguration(string[] args)
    {
        IConfigurationRoot builder = new ConfigurationBuilder()
            .AddEnvironmentVariables()
            .AddCommandLine(args)
            .Build();

        return builder;
    }

    /// <summary>
    /// Takes the environment key first, then ASPNETCORE_ENVIRONMENT, then Production. For example,
    /// with no arguments and ASPNETCORE_ENVIRONMENT=Development the result is Development, and
    /// adding --environment Staging makes it Staging. An empty value counts as missing.
    /// </summary>
    private static string GetEnvironmentName(IConfiguration configuration)
    {
        string environment = configuration.GetValue<string>(WebHostDefaults.EnvironmentKey);
        if (string.IsNullOrEmpty(environment))
            environment = configuration.GetValue<string>("ASPNETCORE_ENVIRONMENT");
        if (string.IsNullOrEmpty(environment))
            environment = Environments.Production;

        return environment;
    }

    private static string GetUrls(IConfiguration configuration)
    {
        // Same order for URLs, falling back to port 3010; the value is logged and handed to the
        // web host.
        string urls = configuration.GetValue<string>(WebHostDefaults.ServerUrlsKey);
        // An empty value counts as missing, so an empty setting falls through to the next source.
        if (string.IsNullOrEmpty(urls))
            urls = configuration.GetValue<string>("ASPNETCORE_URLS");
        if (string.IsNullOrEmpty(urls))
            urls = "http://*:3010";

        return urls;
    }

    private static bool TryCreateDirectory(string directory)
    {
        try
        {
            _ = Directory.CreateDirectory(directory);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Reads the entry assembly's informational version for the startup banner.
    /// </summary>
    internal static string GetInformationalVersion() =>
        System.Reflection.Assembly.GetEntryAssembly()?.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>()
            ?.InformationalVersion;
}
