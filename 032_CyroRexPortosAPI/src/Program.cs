/*
 * Builds the web host and runs it, as a service or in the foreground. A PathResolver chosen by the
 * environment gives the paths of the host configuration, the settings file, the Serilog
 * configuration and the content root, and is registered as a singleton for later use.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CyroRex.Portos.API.Configuration.Json;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.Helpers;
using Serilog;

namespace CyroRex.Portos.API
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var host = CreateWebHostBuilder(args).Build();
            // With "--service" among the arguments the host runs through RunAsService with two
            // minutes passed in; otherwise Run blocks until shutdown.
            if (args.Contains("--service"))
                host.RunAsService(TimeSpan.FromMinutes(2));
            else
                host.Run();
        }

        public static IWebHostBuilder CreateWebHostBuilder(string[] args)
        {
            // The order slips and the virtual fiscal's documents are written in code page 852 (ibm852).
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Without ASPNETCORE_ENVIRONMENT the paths resolve for Production.
            var pathResolver = new PathResolver(Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? EnvironmentName.Production);
            var settings = new JsonConfigurationSourceEx { Path = pathResolver.ConfigurationFilePath, ReloadOnChange = true };
            // Sets the source's file provider from Path before the source is inserted below.
            settings.ResolveFileProvider();

            // The host configuration file is optional, and command-line values added after it
            // override it.
            return WebHost.CreateDefaultBuilder(args)
                .UseConfiguration(new ConfigurationBuilder().AddJsonFile(pathResolver.HostConfigurationFilePath, true).AddCommandLine(args).Build())
                .UseContentRoot(pathResolver.ContentRootDirectoryPath)
                // The Web API shim's formatters write synchronously, as ASP.NET Core 2.2 allowed by default.
                .ConfigureKestrel(options => options.AllowSynchronousIO = true)
                // The settings file comes first, so that the environment and the command line override it.
                .ConfigureAppConfiguration(builder => builder.Sources.Insert(0, settings))
                .ConfigureLogging(logging => logging.ClearProviders().AddSerilog(new LoggerConfiguration().ReadFrom.Configuration(new ConfigurationBuilder().AddJsonFile(pathResolver.SerilogConfigurationFilePath, true).Build()).CreateLogger(), true))
                .ConfigureServices(services => services.AddSingleton(pathResolver))
                .UseStartup<Startup>();
        }
    }
}
