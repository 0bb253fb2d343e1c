/*
 * Loads the API configuration once, caches both the converted configuration and its DTO, and hands
 * out deep copies of the cached configuration. Load, FindExtension and Save all lock on the data
 * source object, so they run one at a time. FindExtension can call Load while already holding that
 * lock, which works because Monitor locks are reentrant on the same thread. Save converts and
 * writes first, then replaces both caches and raises Updated. Loaded fires only when Load actually
 * reads from the data source.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.DeferredObject;
using WellaLio.Configuration.DataSources;
using WellaLio.API.Settings;

namespace WellaLio.API.Configuration;

public sealed class ApiConfigurationManager
{
    private readonly IDataSource<ApiConfigurationDto> dataSource;
    private readonly IApiConfigurationToApiConfigurationDtoConverter converter;
    private ApiConfiguration? apiConfiguration;
    private ApiConfigurationDto? apiConfigurationDto;

    public event Action<ApiConfiguration>? Loaded;
    public event Action<ApiConfigurationChanged>? Updated;

    public ApiConfigurationManager(IFileDataSource<ApiConfigurationDto> dataSource, IApiConfigurationToApiConfigurationDtoConverter converter)
    {
        this.dataSource = dataSource ?? throw new ArgumentNullException(nameof(dataSource));
        this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
    }

    /// <summary>
    /// Null until Load or Save has run. Reading it never triggers a load.
    /// </summary>
    public ApiConfiguration? Current => apiConfiguration?.DeepClone();

    [return: NotNull]
    public ApiConfiguration Load()
    {
        lock (dataSource)
        {
            var configuration = apiConfiguration;

            if (configuration == null)
            {
                // A null from the data source falls back to an empty DTO, so Load always produces
                // a configuration.
                var dto = apiConfigurationDto = dataSource.Load() ?? new ApiConfigurationDto();
                configuration = apiConfiguration = converter.ConvertBack(dto, null!);

                // The handler runs inside the lock and receives the cached instance, not a copy,
                // so any change it makes reaches the cache.
                Loaded?.Invoke(configuration);
            }

            return configuration.DeepClone();
        }
    }

    public ApiExtensionOptionsDto? FindExtension(string extensionName)
    {
        lock (dataSource)
        {
            if (apiConfigurationDto == null)
                Load();

            // Looks in the cached DTO's deferred options, not in the converted configuration's
            // extensions.
            return apiConfigurationDto?.Extensions?.Find(extensionName);
        }
    }

    public void Save([NotNull] ApiConfiguration configuration)
    {
        if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));

        lock (dataSource)
        {
            var dto = converter.Convert(configuration, false);

            // If writing throws, both caches stay unchanged and Updated is not raised.
            dataSource.Save(dto);

            // The caller's object is cached without copying, so later changes the caller makes to
            // it reach Current and later Load results.
            apiConfiguration = configuration;
            apiConfigurationDto = dto;

            Updated?.Invoke(new ApiConfigurationChanged(configuration, true));
        }
    }
}
