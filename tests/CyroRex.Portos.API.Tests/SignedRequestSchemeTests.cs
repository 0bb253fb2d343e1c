using System.Net;
using CyroRex.mPOS.API.Infrastructure.Authentication.NWS2;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// The request-signing scheme of the API policy (API keys), tried on the devices job.
/// </summary>
[Collection("api")]
public class SignedRequestSchemeTests(ApiFixture api)
{
    /// <summary>
    /// Adds key client-1 with secret secret-1. Both requests name client-1, so the signing secret
    /// is what decides OK or Unauthorized.
    /// </summary>
    [Fact]
    public async Task A_request_signed_with_the_key_secret_passes_and_one_signed_with_another_secret_is_refused()
    {
        await api.SignInAsync();
        await api.Get<IApiKeyStorage>().UpdateOrCreate(
            new ApiKey("client-1", "secret-1") { Id = "key-1", Name = "till", UserName = "tester", DeviceName = "POS1", IsActive = true, CreatedAt = DateTime.UtcNow },
            CancellationToken.None);
        var client = api.Factory.CreateClient();

        async Task<HttpStatusCode> SendSigned(string secret, string nonce)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(client.BaseAddress, "/api/devices"));
            await new NWS2SignerForAuthorizationHeader().SignRequestAsync(request, "client-1", secret, nonce);
            return (await client.SendAsync(request)).StatusCode;
        }

        Assert.Equal(HttpStatusCode.OK, await SendSigned("secret-1", "nonce-1"));
        // This request has its own nonce, so it differs from the first only in the secret.
        Assert.Equal(HttpStatusCode.Unauthorized, await SendSigned("secret-2", "nonce-2"));
    }
}
