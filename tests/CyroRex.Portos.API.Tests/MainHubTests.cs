using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;

namespace CyroRex.Portos.API.Tests;

[Collection("api")]
public class MainHubTests(ApiFixture api)
{
    private HubConnection Connection(string accessToken) => new HubConnectionBuilder()
        .WithUrl(new Uri(api.Factory.Server.BaseAddress, "signalr/v1/mainHub"), options =>
        {
            options.HttpMessageHandlerFactory = _ => api.Factory.Server.CreateHandler();
            options.Transports = HttpTransportType.LongPolling;
            options.AccessTokenProvider = () => Task.FromResult(accessToken);
        })
        .Build();

    [Fact]
    public async Task MainHub_connects_a_signed_in_user_and_refuses_an_anonymous_one()
    {
        await using var anonymous = Connection(null);
        await Assert.ThrowsAsync<HttpRequestException>(() => anonymous.StartAsync());

        await using var connection = Connection(await api.SignInAsync());
        await connection.StartAsync();
        Assert.Equal(HubConnectionState.Connected, connection.State);
    }
}
