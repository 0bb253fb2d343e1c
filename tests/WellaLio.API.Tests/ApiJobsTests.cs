using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

// Each host reads its folders from the environment when it starts, so hosts start one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WellaLio.API.Tests;

/// <summary>
/// One test per job the API serves on its own (health, docs, settings, authentication, product,
/// restart), through the program's host, and the validation error path of the controllers.
/// </summary>
public sealed class ApiJobsTests : IClassFixture<ApiHost>
{
    private readonly ApiHost _host;

    public ApiJobsTests(ApiHost host) => _host = host;

    [Fact]
    public async Task Health_ReportsEachCheck()
    {
        using var client = _host.CreateClient();

        var health = await client.GetFromJsonAsync<JsonObject>("/api/v1/health");

        Assert.Contains((string?)health!["status"], new[] { "Healthy", "Degraded", "Unhealthy" });
        var entries = health["entries"]!.AsObject();
        foreach (var check in new[] { "queue", "subject", "printer", "storage", "network", "license" })
            Assert.True(entries.ContainsKey(check), check);
    }

    [Fact]
    public async Task Docs_ServeTheOpenApiDocumentAndReDoc()
    {
        using var client = _host.CreateClient();

        var document = await client.GetFromJsonAsync<JsonObject>("/swagger/v1/swagger.json");
        var redoc = await client.GetAsync("/docs");

        Assert.True(document!["paths"]!.AsObject().ContainsKey("/api/v1/requests/receipts"));
        Assert.Equal(HttpStatusCode.OK, redoc.StatusCode);
        Assert.Equal("text/html", redoc.Content.Headers.ContentType?.MediaType);
    }

    [Fact]
    public async Task Product_PpekkInfo_NamesTheProduct()
    {
        using var client = _host.CreateClient();

        var product = await client.GetFromJsonAsync<JsonObject>("/api/v1/product/info/ppekk");

        Assert.Equal("CyroRex garleLia", (string?)product!["name"]);
        Assert.False(string.IsNullOrEmpty((string?)product["version"]));
    }

    [Fact]
    public async Task InvalidReceipt_AnswersValidationProblemDetails()
    {
        using var client = _host.CreateClient();

        var response = await client.PostAsync("/api/v1/requests/receipts",
            new StringContent("{\"request\":{\"data\":{}}}", Encoding.UTF8, "application/json"));
        var problem = JsonNode.Parse(await response.Content.ReadAsStringAsync())!.AsObject();

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal(-900, (int)problem["code"]!);
        Assert.NotEmpty(problem["errors"]!.AsObject());
        Assert.Equal("/api/v1/requests/receipts", (string?)problem["instance"]);
    }

    [Fact]
    public async Task Restart_PostAsksTheProgram_HeadOnlyAnswers()
    {
        using var client = _host.CreateClient();
        var before = _host.Restart.Requests;

        var head = await client.SendAsync(new HttpRequestMessage(HttpMethod.Head, "/api/v1/system/restart"));
        Assert.Equal(before, _host.Restart.Requests);
        var post = await client.PostAsync("/api/v1/system/restart", null);

        Assert.Equal(HttpStatusCode.NoContent, head.StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, post.StatusCode);
        Assert.Equal(before + 1, _host.Restart.Requests);
    }
}

/// <summary>
/// Settings saved through the API. Each test class has its own host, so the settings one class
/// saves do not reach another.
/// </summary>
public sealed class SettingsTests : IClassFixture<ApiHost>
{
    private readonly ApiHost _host;

    public SettingsTests(ApiHost host) => _host = host;

    [Fact]
    public async Task Settings_PutIsSavedAndReadBack()
    {
        using var client = _host.CreateClient();
        var settings = await client.GetFromJsonAsync<JsonObject>("/api/v1/settings");
        settings!["cors"] = new JsonObject { ["allowOrigins"] = new JsonArray("http://pos.example") };

        var put = await client.PutAsJsonAsync("/api/v1/settings", settings);
        var saved = await client.GetFromJsonAsync<JsonObject>("/api/v1/settings");

        Assert.Equal(HttpStatusCode.OK, put.StatusCode);
        Assert.Equal("http://pos.example", (string?)saved!["cors"]!["allowOrigins"]![0]);
        Assert.True(File.Exists(Path.Combine(_host.DataDirectory, "settings.json")));
    }

}

/// <summary>
/// The Basic authentication that the settings switch on.
/// </summary>
public sealed class AuthenticationTests : IClassFixture<ApiHost>
{
    private readonly ApiHost _host;

    public AuthenticationTests(ApiHost host) => _host = host;

    [Fact]
    public async Task BasicAuthentication_WhenEnabled_AsksForTheUsersCredentials()
    {
        using var anonymous = _host.CreateClient();
        var settings = await anonymous.GetFromJsonAsync<JsonObject>("/api/v1/settings");
        settings!["authentication"] = new JsonObject
        {
            ["enabled"] = true,
            ["users"] = new JsonArray(new JsonObject { ["userName"] = "admin", ["plainTextPassword"] = "Heslo123" }),
        };
        (await anonymous.PutAsJsonAsync("/api/v1/settings", settings)).EnsureSuccessStatusCode();

        using var admin = _host.CreateClient("admin", "Heslo123");
        using var intruder = _host.CreateClient("admin", "zle");
        var withoutCredentials = await anonymous.GetAsync("/api/v1/settings");
        var withWrongPassword = await intruder.GetAsync("/api/v1/settings");
        var withCredentials = await admin.GetAsync("/api/v1/settings");
        var health = await anonymous.GetAsync("/api/v1/health");

        Assert.Equal(HttpStatusCode.Unauthorized, withoutCredentials.StatusCode);
        Assert.Equal("Basic", withoutCredentials.Headers.WwwAuthenticate.ToString());
        Assert.Equal(-1000, (int)JsonNode.Parse(await withoutCredentials.Content.ReadAsStringAsync())!["code"]!);
        Assert.Equal(HttpStatusCode.Unauthorized, withWrongPassword.StatusCode);
        Assert.Equal(HttpStatusCode.OK, withCredentials.StatusCode);
        Assert.Equal(HttpStatusCode.OK, health.StatusCode);
    }
}
