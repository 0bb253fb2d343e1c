using System.Net;
using System.Net.Http.Json;

namespace CyroRex.Portos.API.Tests;

[Collection("api")]
public class LicenceJobTests(ApiFixture api)
{
    [Fact]
    public async Task Licence_answers_gives_a_request_code_and_refuses_a_wrong_activation_code()
    {
        // No token is sent: the licence job answers anonymous callers.
        var client = api.Factory.CreateClient();

        var licence = await client.GetAsync("/api/licence");
        Assert.Equal(HttpStatusCode.OK, licence.StatusCode);

        // A request code is given even while no licence is active.
        var requestCode = await client.PostAsJsonAsync("/api/v1/licence/getrequestcode", new { CertificateId = 1, DKPs = new[] { "0000000000000001" }, Modules = Array.Empty<string>(), MaxDevicesCount = 1 });
        Assert.Equal(HttpStatusCode.OK, requestCode.StatusCode);
        Assert.False(string.IsNullOrWhiteSpace(await requestCode.Content.ReadAsStringAsync()));

        // A code that is not an activation code is answered with 400, not 500.
        var activation = await client.PostAsJsonAsync("/api/licence/activate", new { Code = "NOT-A-LICENCE-CODE" });
        Assert.Equal(HttpStatusCode.BadRequest, activation.StatusCode);
    }

    /// <summary>
    /// Without a licence file every other job of the API is refused before it runs.
    /// </summary>
    [Fact]
    public async Task Api_outside_devices_fiscals_and_licence_is_refused_without_a_licence()
    {
        var client = api.Factory.CreateClient();
        string[] jobs =
        [
            "auth", "sessions", "users", "roles", "apikeys",
            "plus", "articlecategories", "stocks", "vats", "currencies", "paymenttypes", "zones", "companies", "customers",
            "tickets", "dailysalesreports", "orders", "orderendpoints", "stocktransfers", "stocktakings", "stocktransfernumberings",
        ];

        // Each job is refused with 403, not 401, even though no token is sent.
        foreach (var job in jobs)
        {
            var response = await client.GetAsync($"/api/v1/{job}");
            Assert.True(response.StatusCode == HttpStatusCode.Forbidden, $"{job}: {response.StatusCode}");
        }

        // Signing in is refused too, so no token can be obtained without a licence.
        var login = await client.PostAsJsonAsync("/api/auth", new { UserName = "admin", Password = "admin", DeviceName = "POS1" });
        Assert.Equal(HttpStatusCode.Forbidden, login.StatusCode);
    }
}
