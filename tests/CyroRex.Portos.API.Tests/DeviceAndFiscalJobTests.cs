using System.Net;
using System.Net.Http.Json;

namespace CyroRex.Portos.API.Tests;

[Collection("api")]
public class DeviceAndFiscalJobTests(ApiFixture api)
{
    [Fact]
    public async Task Devices_are_listed_and_registered_for_a_signed_in_user()
    {
        var client = api.CreateClient(await api.SignInAsync("deviceCreate", "deviceUpdate", "deviceDelete"));

        var created = await client.PostAsJsonAsync("/api/v1/devices", new { Name = "POS2", Description = "Bar", IsActive = true, EnvName = "CashRegister" });
        Assert.True(created.StatusCode == HttpStatusCode.Created, $"{created.StatusCode} {await created.Content.ReadAsStringAsync()}");

        var all = await client.GetStringAsync("/api/devices");
        Assert.Contains("POS2", all);
    }

    [Fact]
    public async Task Fiscals_are_answered_without_and_with_a_user()
    {
        var anonymous = api.Factory.CreateClient();
        // The action lets anyone in, and the fiscal service then asks for the caller's identity.
        Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("/api/fiscals/none")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("/api/fiscals")).StatusCode);

        var client = api.CreateClient(await api.SignInAsync("fiscalCreate"));
        var all = await client.GetAsync("/api/fiscals");
        Assert.Equal(HttpStatusCode.OK, all.StatusCode);
    }
}
