using System.Text;
using WellaLio.Configuration.Converters;
using WellaLio.Configuration.DataSources;

namespace WellaLio.API.Configuration;

/// <summary>
/// The settings file (settings.json), read and written as <see cref="ApiConfigurationDto"/> JSON
/// with the API's serializer settings; it reports when the file changes.
/// </summary>
internal sealed class ApiConfigurationDtoJsonFileDataSource : WellaLio.Configuration.DataSources.FileDataSource<ApiConfigurationDto>
{
    public ApiConfigurationDtoJsonFileDataSource(string fileName, IConverter<ApiConfigurationDto> converter)
        : base(fileName, Encoding.UTF8, converter)
    {
    }
}
