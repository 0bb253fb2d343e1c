using System.Net;
using System.Text.Json;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// List endpoints bind their query filters from the query keys the API maps (Startup's RegisterNDataFilters), in the
/// form the clients' QueryFilterSerializer writes. Devices and fiscals are the lists the licence lets through.
/// </summary>
[Collection("api")]
public class QueryFilterBindingTests(ApiFixture api)
{
    [Fact]
    public async Task Devices_are_filtered_by_an_expression_and_by_a_comma_list()
    {
        var client = api.CreateClient(await api.SignInAsync());
        var devices = api.Get<IDeviceRepository>();
        // UpdateOrCreate lets reruns against the shared fixture reuse these names instead of
        // failing.
        foreach (var (name, description) in new[] { ("POS7", "Kitchen"), ("POS8", "Cellar"), ("POS9", "Terrace") })
            await devices.UpdateOrCreate(new Device { Name = name, EnvName = "CashRegister", Description = description, IsActive = true }, CancellationToken.None);

        // The expression form "eq:POS8" and a plain comma list both bind to the Name filter. The
        // list matches any of its names.
        Assert.Equal(["POS8"], await NamesAsync(client, "/api/v1/devices?Name=eq:POS8"));
        Assert.Equal(["POS7", "POS9"], await NamesAsync(client, "/api/v1/devices?Name=POS7,POS9"));
    }

    [Fact]
    public async Task Fiscals_are_filtered_by_type()
    {
        var client = api.CreateClient(await api.SignInAsync());
        var fiscals = api.Get<IFiscalRepository>();
        foreach (var (name, type) in new[] { ("F1", "Virtual"), ("F2", "GarleLia") })
            await fiscals.UpdateOrCreate(new Fiscal { Name = name, Type = type, DKP = "1234567890123456", IsActive = true }, CancellationToken.None);

        // F1 is Virtual, so only F2 matches the type.
        Assert.Equal(["F2"], await NamesAsync(client, "/api/v1/fiscals?Type=eq:GarleLia"));
    }

    [Fact]
    public async Task A_filter_value_that_does_not_parse_answers_400()
    {
        var client = api.CreateClient(await api.SignInAsync());

        // "maybe" is not a boolean, so binding fails with 400 and the body names the member.
        var response = await client.GetAsync("/api/v1/devices?IsActive=maybe");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("IsActive", await response.Content.ReadAsStringAsync());
    }

    private static async Task<string[]> NamesAsync(HttpClient client, string uri)
    {
        using var result = JsonDocument.Parse(await client.GetStringAsync(uri));
        // The names are sorted, so the order in which the list comes back does not matter.
        return result.RootElement.GetProperty("Items").EnumerateArray().Select(i => i.GetProperty("Name").GetString()).Order().ToArray();
    }
}
