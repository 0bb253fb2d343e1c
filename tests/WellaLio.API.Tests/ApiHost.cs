using System.Net.Http.Headers;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using WellaLio.API.Features;

namespace WellaLio.API.Tests;

/// <summary>
/// The API's own host (Program and Startup) under the test server, with its data, logs and
/// settings file in a fresh temporary folder. Only the in-process restart is replaced: the test
/// server has no program loop to restart, so the feature records the request instead.
/// </summary>
public sealed class ApiHost : WebApplicationFactory<Program>
{
    public ApiHost()
    {
        DataDirectory = Directory.CreateTempSubdirectory("wellalio-api-tests-").FullName;
        // Program reads its path options from the environment before the host exists.
        Environment.SetEnvironmentVariable("PathResolverOptions__AppDataDirectoryPath", DataDirectory);
        Environment.SetEnvironmentVariable("PathResolverOptions__ConfigurationFileName", Path.Combine(DataDirectory, "settings.json"));
    }

    public string DataDirectory { get; }

    public RecordingRestartHostFeature Restart { get; } = new();

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureServices(services =>
            services.AddTransient<IStartupFilter>(_ => new RestartFeatureFilter(Restart)));
    }

    public HttpClient CreateClient(string userName, string password)
    {
        var client = CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
            "Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
        return client;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        try { Directory.Delete(DataDirectory, recursive: true); } catch (IOException) { }
    }

    public sealed class RecordingRestartHostFeature : IRestartHostFeature
    {
        public int Requests;

        public Task RestartAsync()
        {
            Interlocked.Increment(ref Requests);
            return Task.CompletedTask;
        }
    }

    private sealed class RestartFeatureFilter(IRestartHostFeature feature) : IStartupFilter
    {
        public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
        {
            app.Use((context, nextHandler) =>
            {
                context.Features.Set(feature);
                return nextHandler();
            });
            next(app);
        };
    }
}
