using WellaLio.API.Configuration;
using WellaLio.EventBus;

namespace WellaLio.API.Settings;

/// <summary>
/// The settings endpoint's service: reads the API configuration as its DTO with secrets left
/// out, and saves a DTO over the configuration saved last, then publishes
/// <see cref="ApiConfigurationUpdatedEvent"/> (which may restart the host).
/// </summary>
public sealed class SettingsService : ISettingsService
{
    private readonly ApiConfigurationManager configurationManager;
    private readonly IApiConfigurationToApiConfigurationDtoConverter converter;
    private readonly IEventBus eventBus;

    public SettingsService(ApiConfigurationManager configurationManager, IApiConfigurationToApiConfigurationDtoConverter converter, IEventBus eventBus)
    {
        this.configurationManager = configurationManager ?? throw new ArgumentNullException(nameof(configurationManager));
        this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        this.eventBus = eventBus ?? throw new ArgumentNullException(nameof(eventBus));
    }

    public Task<ApiConfigurationDto> LoadAsync(CancellationToken cancellationToken = default)
    {
        var configuration = configurationManager.Load();
        return Task.FromResult(converter.Convert(configuration, true));
    }

    public async Task<ApiConfigurationDto> SaveAsync(ApiConfigurationDto settings, CancellationToken cancellationToken = default)
    {
        if (settings == null)
            throw new ArgumentNullException(nameof(settings));

        var previous = configurationManager.Load();
        var current = converter.ConvertBack(settings, previous);

        configurationManager.Save(current);

        await eventBus.PublishAsync(new ApiConfigurationUpdatedEvent(previous, current.DeepClone()), cancellationToken).ConfigureAwait(false);

        return converter.Convert(current, true);
    }
}
