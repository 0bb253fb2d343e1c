namespace WellaLio.API.Configuration;

/// <summary>
/// The configuration the API runs with when the settings file holds none: client defaults,
/// authentication off, no CORS origins and no extension settings.
/// </summary>
public sealed class DefaultApiConfigurationFactory : IDefaultApiConfigurationFactory
{
    public ApiConfiguration CreateDefault() => new ApiConfiguration();
}
