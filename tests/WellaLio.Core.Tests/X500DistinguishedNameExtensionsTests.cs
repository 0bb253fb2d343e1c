/*
 * Checks that a quoted organization containing a comma is read as one value, and that the
 * attribute after it is still found by name.
 */
using System.Security.Cryptography.X509Certificates;

namespace WellaLio.Core.Tests;

public class X500DistinguishedNameExtensionsTests
{
    [Fact]
    public void QuotedOrganizationWithACommaIsReadWhole()
    {
        var subject = new X500DistinguishedName("CN=Pokladna 1, O=\"Obchod, s.r.o.\", OU=2020123456");

        Assert.True(subject.TryGetOrganization(out var organization));
        Assert.Equal("Obchod, s.r.o.", organization);
        Assert.Equal("2020123456", subject.GetValue("OU"));
    }
}
