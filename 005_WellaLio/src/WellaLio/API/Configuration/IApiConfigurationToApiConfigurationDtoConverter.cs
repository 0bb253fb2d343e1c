/*
 * Converts API configuration to a DTO and back; a non-null input gives a non-null result. Convert
 * takes a redact flag, and ConvertBack also receives an existing configuration.
 */
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.API.Configuration
{
    public interface IApiConfigurationToApiConfigurationDtoConverter
    {
        [return: NotNullIfNotNull(nameof(apiConfiguration))]
        ApiConfigurationDto Convert(ApiConfiguration apiConfiguration, bool redact);

        [return: NotNullIfNotNull(nameof(apiConfigurationDto))]
        ApiConfiguration ConvertBack(ApiConfigurationDto apiConfigurationDto, ApiConfiguration configuration);
    }
}
