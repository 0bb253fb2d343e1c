using System.Net;
using System.Net.Http.Json;

namespace CyroRex.Portos.API.Tests;

[Collection("api")]
public class DeviceAndFiscalJobTests(ApiFixture api)
{
    [Fact]
    public async Task Devices_are_listed_and_registered_for_a_signed_in_user()
    {
        // The sign-in grants the permissions that creating, updating and deleting devices need.
        var client = api.CreateClient(await api.SignInAsync("deviceCreate", "deviceUpdate", "deviceDelete"));

        var created = await client.PostAsJsonAsync("/api/v1/devices", new { Name = "POS2", Description = "Bar", IsActive = true, EnvName = "CashRegister" });
        // The message carries the response body, so a failure shows why the device was refused.
        Assert.True(created.StatusCode == HttpStatusCode.Created, $"{created.StatusCode} {await created.Content.ReadAsStringAsync()}");

        // The unversioned path lists the same devices as /api/v1.
        var all = await client.GetStringAsync("/api/devices");
        Assert.Contains("POS2", all);
    }

    [Fact]
    public async Task Fiscals_are_registered_and_their_operations_refused_without_a_licence()
    {
        var anonymous = api.Factory.CreateClient();
        // The action lets anyone in, and the fiscal service then asks for the caller's identity.
        Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("/api/fiscals/none")).StatusCode);

        var client = api.CreateClient(await api.SignInAsync("fiscalCreate", "doDailySalesReport"));
        // An empty Settings dictionary is sent rather than leaving it out.
        var created = await client.PostAsJsonAsync("/api/fiscals", new { Name = "V1", IsActive = true, Type = "Virtual", DKP = "1234567890123456", Settings = new Dictionary<string, string>() });
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);
        Assert.Contains("\"V1\"", await client.GetStringAsync("/api/fiscals"));

        // Starting the fiscal device checks the licence, which is absent.
        var report = await client.PostAsync("/api/fiscals/V1/daily_sales_report", null);
        // The licence failure is answered as 500, and the exception's name appears in the body.
        Assert.Equal(HttpStatusCode.InternalServerError, report.StatusCode);
        Assert.Contains("LicenceExpiredException", await report.Content.ReadAsStringAsync());
    }
}
