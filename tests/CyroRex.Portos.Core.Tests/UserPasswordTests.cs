using System.Net;
using CyroRex.mPOS.Core.Models;
using Xunit;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// The salted password hash of a user.
/// </summary>
public class UserPasswordTests
{
    /// <summary>
    /// NetworkCredential turns the plain text into the SecureString that AuthenticatePassword
    /// takes. The user name plays no part.
    /// </summary>
    private static System.Security.SecureString Secure(string text) => new NetworkCredential(string.Empty, text).SecurePassword;

    [Fact]
    public void AuthenticatePassword_AcceptsOnlyTheSetPassword()
    {
        var user = new User();
        user.SetPassword("1234");

        Assert.True(user.AuthenticatePassword(Secure("1234")));
        Assert.False(user.AuthenticatePassword(Secure("4321")));
    }

    [Fact]
    public void SetPassword_SaltsEachHash()
    {
        var first = new User();
        var second = new User();
        first.SetPassword("1234");
        second.SetPassword("1234");

        // The same password gives different hashes, so each SetPassword draws its own salt. Salt
        // and PasswordHash alone are enough to check the password again.
        Assert.NotEqual(first.PasswordHash, second.PasswordHash);
        Assert.True(new User(second.Salt, second.PasswordHash).AuthenticatePassword(Secure("1234")));
    }

    [Fact]
    public void AuthenticatePassword_EmptyPasswordMatchesOnlyEmptyInput()
    {
        var user = new User();
        user.SetPassword(string.Empty);

        // An empty password is still a set password: only empty input matches it.
        Assert.True(user.AuthenticatePassword(Secure(string.Empty)));
        Assert.False(user.AuthenticatePassword(Secure("1")));
    }
}
