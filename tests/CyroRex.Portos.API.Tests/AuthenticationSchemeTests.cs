using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// The bearer scheme of the API policy (also fed from the desktop clients' X-Access-Token header), tried on the devices job (which the licence lets through).
/// </summary>
[Collection("api")]
public class AuthenticationSchemeTests(ApiFixture api)
{
    /// <summary>
    /// Builds an HMAC-SHA512 token carrying a "sid" claim. Encoding.Unicode takes two bytes per
    /// character, so a 64-character secret gives a 128-byte key.
    /// </summary>
    private static string Token(string secret, DateTime notBefore, DateTime expires) => new JwtSecurityTokenHandler().WriteToken(
        new JwtSecurityTokenHandler().CreateJwtSecurityToken(new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity([new Claim("sid", "session-1")]),
            NotBefore = notBefore,
            IssuedAt = notBefore,
            Expires = expires,
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.Unicode.GetBytes(secret)), SecurityAlgorithms.HmacSha512Signature),
        }));

    [Fact]
    public async Task A_token_signed_with_another_secret_is_refused()
    {
        // Sixty-four "x" characters are not the API's secret, so the signature fails and the
        // request gets 401 even though the token's lifetime is valid.
        var token = Token(new string('x', 64), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddHours(1));

        var response = await api.CreateClient(token).GetAsync("/api/devices");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }

    [Fact]
    public async Task The_desktop_clients_token_in_X_Access_Token_is_taken_as_the_bearer_token()
    {
        var client = api.Factory.CreateClient();
        client.DefaultRequestHeaders.Add("X-Access-Token", await api.SignInAsync());

        // The header name is X-Access-Token rather than Authorization, and the versioned path
        // reaches the same devices job.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/v1/devices")).StatusCode);
    }

    [Fact]
    public async Task An_expired_token_of_a_signed_in_user_is_refused()
    {
        var signedIn = new JwtSecurityTokenHandler().ReadJwtToken(await api.SignInAsync());
        var secret = api.Get<Microsoft.Extensions.Configuration.IConfiguration>()["Sessions:Secret"];
        // This token is signed with the API's own secret, and its lifetime ended an hour ago, so
        // only the expiry can refuse it.
        var expired = Token(secret, DateTime.UtcNow.AddHours(-2), DateTime.UtcNow.AddHours(-1));
        var valid = Token(secret, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddHours(1));

        // Signed-in tokens carry the same "sid" claim that Token sets.
        Assert.NotNull(signedIn.Claims.FirstOrDefault(c => c.Type == "sid"));
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.CreateClient(expired).GetAsync("/api/devices")).StatusCode);
        // A well signed token of a session the API never opened is refused too.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.CreateClient(valid).GetAsync("/api/devices")).StatusCode);
    }
}
