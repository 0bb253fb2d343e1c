namespace WellaLio.API.Configuration
{
    /// <summary>
    /// Published on the event bus after the settings were saved, with the configuration before and
    /// after the save.
    /// </summary>
    public sealed class ApiConfigurationUpdatedEvent
    {
        public ApiConfigurationUpdatedEvent(ApiConfiguration? previousConfiguration, ApiConfiguration currentConfiguration)
        {
            PreviousConfiguration = previousConfiguration;
            CurrentConfiguration = currentConfiguration ?? throw new System.ArgumentNullException(nameof(currentConfiguration));
        }

        public ApiConfiguration? PreviousConfiguration { get; }

        public ApiConfiguration CurrentConfiguration { get; }
    }
}
