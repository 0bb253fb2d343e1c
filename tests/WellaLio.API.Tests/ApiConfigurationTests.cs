using WellaLio.API.Configuration;

namespace WellaLio.API.Tests;

/// <summary>
/// The API configuration's equality, which compares the client settings only.
/// </summary>
public sealed class ApiConfigurationTests
{
    [Fact]
    public void ConfigurationsWithTheSameClientSettings_AreEqualAndHashAlike()
    {
        var client = new ClientConfiguration();
        // Each configuration gets its own (empty) extensions.
        var first = new ApiConfiguration(client);
        var second = new ApiConfiguration(client);

        Assert.Equal(first, second);
        Assert.Equal(first.GetHashCode(), second.GetHashCode());
        Assert.Single(new HashSet<ApiConfiguration> { first, second });
    }
}
