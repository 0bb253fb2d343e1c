/*
 * Loads and saves API configuration asynchronously. SaveAsync also returns a configuration, and
 * cancellation is optional.
 */
using WellaLio.API.Configuration;

namespace WellaLio.API.Settings;

public interface ISettingsService
{
    Task<ApiConfigurationDto> LoadAsync(CancellationToken cancellationToken = default);
    Task<ApiConfigurationDto> SaveAsync(ApiConfigurationDto settings, CancellationToken cancellationToken = default);
}
