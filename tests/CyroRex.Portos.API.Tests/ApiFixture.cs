/*
 * Builds one shared host for the API tests. It starts a Node script as the database server on a
 * port the system chooses and reads that port from the script's output. It then creates a
 * WebApplicationFactory<Program> whose Database:ConnectionString points at that port. Tests
 * resolve services through Get and sign in through SignInAsync, which writes a role, a device and
 * a user, then logs in. CreateClient attaches the returned token. InitializeAsync must finish
 * before Factory is used, and DisposeAsync disposes the factory before killing the process.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Models;
using CyroRex.Portos.API.Services;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// The API as its Program builds it, on the MongoDB stand-in (stubs/mongodb) started on a free port of this machine.
/// No licence file is beside the program, so the licence middleware refuses /api outside devices, fiscals and licence.
/// </summary>
public sealed class ApiFixture : IAsyncLifetime
{
    /// <summary>
    /// The server process, owned by this fixture and killed in DisposeAsync if it is still running.
    /// </summary>
    private Process mongo;

    public WebApplicationFactory<Program> Factory { get; private set; }

    public IServiceProvider Services => Factory.Services;

    public async Task InitializeAsync()
    {
        // Searches upward first from the test output folder, then from this source file's folder
        // as recorded at compile time. If neither contains stubs/mongodb/server.js, setup fails.
        var root = RepositoryRoot(AppContext.BaseDirectory) ?? RepositoryRoot(SourceDirectory())
            ?? throw new InvalidOperationException("stubs/mongodb/server.js not found.");

        // Port 0 lets the script take a free port; the actual port is read back from its standard
        // output.
        mongo = Process.Start(new ProcessStartInfo("node", $"\"{Path.Combine(root, "stubs", "mongodb", "server.js")}\" --port 0")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        })!;
        string port = null;
        while (port == null)
        {
            // Each read waits at most 30 seconds, and WaitAsync throws on timeout. A null line
            // means the output ended, so the process's error output goes into the exception
            // message.
            var line = await mongo.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(30))
                ?? throw new InvalidOperationException("The MongoDB stand-in ended: " + await mongo.StandardError.ReadToEndAsync());
            port = Regex.Match(line, @"listening on 127\.0\.0\.1:(\d+)") is { Success: true } match ? match.Groups[1].Value : null;
        }

        // Set before the factory is created, so the host starts in Development. The variable is
        // process-wide.
        Environment.SetEnvironmentVariable("ASPNETCORE_ENVIRONMENT", "Development");
        var settings = new Dictionary<string, string> { ["Database:ConnectionString"] = $"mongodb://127.0.0.1:{port}/portos" };
        // The in-memory collection is added as a further configuration source, so its connection
        // string is the one the host uses.
        Factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(builder => builder.ConfigureAppConfiguration((_, configuration) => configuration.AddInMemoryCollection(settings)));
        // As the program's Kestrel allows them (the Web API shim writes synchronously).
        Factory.Server.AllowSynchronousIO = true;
    }

    private static string RepositoryRoot(string directory)
    {
        // Climbs one parent at a time. GetDirectoryName gives null at the root, so the method then
        // returns null.
        while (directory != null && !File.Exists(Path.Combine(directory, "stubs", "mongodb", "server.js")))
            directory = Path.GetDirectoryName(directory);
        return directory;
    }

    /// <summary>
    /// CallerFilePath fills path with this file's path at compile time, so callers pass nothing.
    /// </summary>
    private static string SourceDirectory([System.Runtime.CompilerServices.CallerFilePath] string path = null) => Path.GetDirectoryName(path);

    public async Task DisposeAsync()
    {
        if (Factory != null)
            await Factory.DisposeAsync();
        // The pattern is false for a null process, so a setup that failed before Process.Start is
        // also covered.
        if (mongo is { HasExited: false })
            mongo.Kill();
        mongo?.Dispose();
    }

    public T Get<T>() => Services.GetRequiredService<T>();

    /// <summary>
    /// A back-office user (sale devices count against the licence) with one role on device POS1, signed in through the
    /// API's own authentication service (the HTTP login itself is behind the licence); gives the access token.
    /// </summary>
    public async Task<string> SignInAsync(params string[] rights)
    {
        var cancellationToken = CancellationToken.None;
        // UpdateOrCreate lets repeated sign-ins from many tests write the same role, device and
        // user without a duplicate error. Each call writes the role with the rights passed in.
        await Get<IRoleRepository>().UpdateOrCreate(new Role { Name = "tester", Label = "Tester", Rights = rights.ToList() }, cancellationToken);
        await Get<IDeviceRepository>().UpdateOrCreate(new Device { Name = "POS1", EnvName = "BackOffice", Description = "Till", IsActive = true, Roles = new DeviceRoles(["tester"]) }, cancellationToken);
        var user = new User { UserName = "tester", Name = "Tester", IsActive = true };
        // The user's device entry repeats the name, environment and role of the device written
        // above, and the login below asks for that device.
        user.Devices.Add(new UserDevice { Name = "POS1", EnvName = "BackOffice", Description = "Till", IsActive = true, Roles = new DeviceRoles(["tester"]) });
        user.SetPassword("secret");
        await Get<IUserRepository>().UpdateOrCreate(user, cancellationToken);

        var request = new LogInRequest(new UserCredentials("tester", "secret", "POS1"), TimeSpan.FromHours(1));
        // Logs in through the service and not over HTTP; the token is requested for one hour.
        var result = await Get<IAuthenticationService>().LogIn(request, cancellationToken);
        return result.AccessToken;
    }

    public HttpClient CreateClient(string accessToken)
    {
        // Each call gives a new client for the in-process server, with the bearer token and a JSON
        // Accept header on every request.
        var client = Factory.CreateClient();
        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
        client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        return client;
    }
}

/// <summary>
/// Every test class marked [Collection("api")] shares one ApiFixture, so the process and host start
/// only once.
/// </summary>
[CollectionDefinition("api")]
public sealed class ApiCollection : ICollectionFixture<ApiFixture>
{
}
