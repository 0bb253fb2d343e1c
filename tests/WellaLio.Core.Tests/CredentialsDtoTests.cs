using System.Security;
using WellaLio.Configuration.DTOs;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class CredentialsDtoTests
{
    // An e-mail printer's credentials whose password was cleared come back from their DTO with no password,
    // whether or not the configuration held one before.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EmptyPasswordComesBackEmpty(bool hadPassword)
    {
        var dto = new CredentialsDTO(new Credentials("mailer", new SecureString()));
        var previous = hadPassword ? new Credentials("mailer", "old secret") : null;

        var credentials = (Credentials)Internals.Call(dto, "ToCredentials", previous)!;

        Assert.Equal("mailer", credentials.UserName);
        Assert.Equal(0, credentials.Password.Length);
    }
}
