/*
 * Converts extension options to and from DTOs; a non-null input gives a non-null result, and
 * Convert takes a redact flag.
 */
using WellaLio.API.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.API
{
    public interface IApiExtensionsOptionsDtoConverter
    {
        [return: NotNullIfNotNull(nameof(options))]
        ApiExtensionOptionsDto Convert(ApiExtensionOptions options, bool redact);

        [return: NotNullIfNotNull(nameof(dto))]
        ApiExtensionOptions ConvertBack(ApiExtensionOptionsDto dto, ApiExtensionOptions configuration);
    }
}
