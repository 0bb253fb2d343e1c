/*
 * Loads and saves API settings as configuration DTOs asynchronously; SaveAsync returns a DTO after
 * saving, and both methods accept cancellation.
 */
using WellaLio.API.Configuration;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.API.Settings
{
    public interface ISettingsService
    {
        Task<ApiConfigurationDto> LoadAsync(
            CancellationToken cancellationToken = default);

        Task<ApiConfigurationDto> SaveAsync(
            ApiConfigurationDto settings,
            CancellationToken cancellationToken = default);
    }
}
