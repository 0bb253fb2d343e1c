using WellaLio.Configuration.DataSources;

namespace WellaLio.API.Configuration;

/// <summary>
/// The client part of the API configuration. <see cref="CurrentChanged"/> tells the client
/// provider when a saved configuration replaces it, so the next client is built with it.
/// </summary>
public sealed class ClientConfigurationProvider : IClientConfigurationProvider, IDisposable
{
    private readonly IDataSource<ClientConfiguration> dataSource;
    private readonly ApiConfigurationManager apiConfigurationManager;
    /// <summary>
    /// Null until the first Load or save, so Current loads from the data source on the first read.
    /// </summary>
    private ClientConfiguration? current;

    public ClientConfigurationProvider(IDataSource<ClientConfiguration> dataSource, ApiConfigurationManager apiConfigurationManager)
    {
        this.dataSource = dataSource ?? throw new ArgumentNullException(nameof(dataSource));
        this.apiConfigurationManager = apiConfigurationManager ?? throw new ArgumentNullException(nameof(apiConfigurationManager));

        this.apiConfigurationManager.Updated += ApiConfigurationUpdated;
    }

    public event Action<ClientConfigurationManagerCurrentChanged>? CurrentChanged;

    /// <summary>
    /// The first read calls Load, and Load raises CurrentChanged even in that case.
    /// </summary>
    public ClientConfiguration Current => current ?? Load();

    public ClientConfiguration Load()
    {
        // A null from the data source becomes a default configuration, so Current never returns
        // null.
        var configuration = dataSource.Load() ?? new ClientConfiguration();
        // Set before the event is raised, so handlers that read Current see the new value and do
        // not trigger another load.
        current = configuration;

        CurrentChanged?.Invoke(new ClientConfigurationManagerCurrentChanged(configuration, ClientConfigurationManagerCurrentChangeAction.Load));
        return configuration;
    }

    private void ApiConfigurationUpdated(ApiConfigurationChanged changed)
    {
        var configuration = changed.Configuration.GetClientConfiguration().DeepClone();
        current = configuration;

        // Raised as Save, unlike Load, so handlers can tell a replacement by a saved configuration
        // from a load.
        CurrentChanged?.Invoke(new ClientConfigurationManagerCurrentChanged(configuration, ClientConfigurationManagerCurrentChangeAction.Save));
    }

    public void Dispose() => apiConfigurationManager.Updated -= ApiConfigurationUpdated;
}
