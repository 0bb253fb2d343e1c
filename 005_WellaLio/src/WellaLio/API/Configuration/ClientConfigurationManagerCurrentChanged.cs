namespace WellaLio.API.Configuration
{
    /// <summary>
    /// The client configuration that became current, and whether it was loaded or saved.
    /// </summary>
    public sealed class ClientConfigurationManagerCurrentChanged
    {
        public ClientConfigurationManagerCurrentChanged(ClientConfiguration configuration, ClientConfigurationManagerCurrentChangeAction action)
        {
            Configuration = configuration;
            Action = action;
        }

        public ClientConfiguration Configuration { get; }

        public ClientConfigurationManagerCurrentChangeAction Action { get; }
    }
}
