/*
 * Adapts the generic FileDataSource to the IDataSource contract for ApiConfigurationDto and
 * forwards Load and Save to an inner instance. The shorter constructor defaults to UTF-8. All
 * argument checks on file name, encoding and converter happen in the inner FileDataSource
 * constructor.
 */
using System.Text;

namespace WellaLio.API.Configuration;

internal class ApiConfigurationDtoFileDataSource : WellaLio.Configuration.DataSources.IDataSource<ApiConfigurationDto>
{
    public ApiConfigurationDtoFileDataSource(string fileName, WellaLio.Configuration.Converters.IConverter<ApiConfigurationDto> serializer)
        : this(fileName, Encoding.UTF8, serializer)
    {
    }

    public ApiConfigurationDtoFileDataSource(string fileName, Encoding encoding, WellaLio.Configuration.Converters.IConverter<ApiConfigurationDto> serializer)
    {
        DataSource = new FileDataSource<ApiConfigurationDto>(fileName, encoding, serializer);
    }

    private WellaLio.Configuration.DataSources.IDataSource<ApiConfigurationDto> DataSource { get; }
    public ApiConfigurationDto Load() => DataSource.Load();
    public void Save(ApiConfigurationDto configuration) => DataSource.Save(configuration);
}
