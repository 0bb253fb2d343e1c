using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WellaLio.API.Configuration
{
    /// <summary>
    /// The types an API extension's settings are made of: its options, their validator and, when
    /// the settings file keeps them as a DTO, the DTO, its validator and the converter between them.
    /// </summary>
    public sealed class ApiExtensionConfigurationMetadataRegistration
    {
        private readonly Func<IServiceProvider, IApiExtensionsOptionsDtoConverter>? _converterFactory;

        public ApiExtensionConfigurationMetadataRegistration(string name, Type type, Type validatorType)
            : this(name, type, validatorType, typeof(ApiExtensionOptionsDto), null, null, null)
        {
        }

        public ApiExtensionConfigurationMetadataRegistration(
            string name,
            Type type,
            Type validatorType,
            Type dtoType,
            Type? dtoValidatorType,
            Type? converterType,
            Func<IServiceProvider, IApiExtensionsOptionsDtoConverter>? converterFactory)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Type = type ?? throw new ArgumentNullException(nameof(type));
            ValidatorType = validatorType ?? throw new ArgumentNullException(nameof(validatorType));
            DtoType = dtoType ?? throw new ArgumentNullException(nameof(dtoType));
            DtoValidatorType = dtoValidatorType;
            ConverterType = converterType;
            _converterFactory = converterFactory;
        }

        public string Name { get; }

        /// <summary>
        /// The options type, derived from <see cref="ApiExtensionOptions"/>.
        /// </summary>
        public Type Type { get; }

        public Type ValidatorType { get; }

        public Type DtoType { get; }

        public Type? DtoValidatorType { get; }

        public Type? ConverterType { get; }

        /// <summary>
        /// The converter between the options and what the settings file keeps. Options registered
        /// without a DTO are kept as their own JSON properties.
        /// </summary>
        public IApiExtensionsOptionsDtoConverter CreateConverter(IServiceProvider serviceProvider) =>
            _converterFactory?.Invoke(serviceProvider)
            ?? new JsonApiExtensionsOptionsDtoConverter(Type, serviceProvider.GetRequiredService<IOptions<MvcNewtonsoftJsonOptions>>().Value.SerializerSettings);
    }

    /// <summary>
    /// Keeps options that have no DTO of their own as the JSON properties of a plain
    /// <see cref="ApiExtensionOptionsDto"/>, with the API's serializer settings.
    /// </summary>
    internal sealed class JsonApiExtensionsOptionsDtoConverter : IApiExtensionsOptionsDtoConverter
    {
        private readonly Type _optionsType;
        private readonly JsonSerializer _serializer;

        public JsonApiExtensionsOptionsDtoConverter(Type optionsType, JsonSerializerSettings serializerSettings)
        {
            _optionsType = optionsType ?? throw new ArgumentNullException(nameof(optionsType));
            _serializer = JsonSerializer.Create(serializerSettings);
        }

        public ApiExtensionOptionsDto Convert(ApiExtensionOptions options, bool redact)
        {
            // Null options give a null DTO despite the non-nullable return type.
            if (options is null)
                return null!;

            var dto = new ApiExtensionOptionsDto(_serializer) { IsEnabled = options.IsEnabled };
            foreach (var property in JObject.FromObject(options, _serializer).Properties())
            {
                // IsEnabled already has its own DTO property, so it is kept out of Extra. The name
                // test ignores case so that a camel-cased property is caught as well.
                if (!string.Equals(property.Name, nameof(ApiExtensionOptions.IsEnabled), StringComparison.OrdinalIgnoreCase))
                    dto.Extra[property.Name] = property.Value;
            }

            return dto;
        }

        public ApiExtensionOptions ConvertBack(ApiExtensionOptionsDto dto, ApiExtensionOptions configuration)
        {
            if (dto is null)
                return configuration;

            var json = new JObject();
            foreach (var extra in dto.Extra)
                json[extra.Key] = extra.Value;

            // The options are built fresh from Extra. Properties missing from it take the defaults
            // of a new instance, not the values in configuration.
            var options = (ApiExtensionOptions)json.ToObject(_optionsType, _serializer)!;
            options.IsEnabled = dto.IsEnabled;
            return options;
        }
    }

    public sealed class DefaultApiExtensionConfigurationMetadataProvider : IApiExtensionConfigurationMetadataProvider
    {
        private readonly IApiExtensionCatalog _catalog;

        public DefaultApiExtensionConfigurationMetadataProvider(IApiExtensionCatalog catalog)
        {
            _catalog = catalog ?? throw new ArgumentNullException(nameof(catalog));
        }

        public IEnumerable<ApiExtensionConfigurationMetadataRegistration> GetAll() =>
            _catalog.Select(registration => registration.Configuration).ToList();

        public ApiExtensionConfigurationMetadataRegistration FindByName(string extensionName) =>
            _catalog.FindByName(extensionName)?.Configuration!;
    }

    /// <summary>
    /// Reads an extension's options from the current API configuration.
    /// </summary>
    public sealed class DefaultApiExtensionConfigurationProvider : IApiExtensionConfigurationProvider
    {
        private readonly ApiConfigurationManager _configurationManager;

        public DefaultApiExtensionConfigurationProvider(ApiConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager ?? throw new ArgumentNullException(nameof(configurationManager));
        }

        public TOptions Find<TOptions>(string extensionName)
            where TOptions : ApiExtensionOptions =>
            _configurationManager.Load().Extensions.Find(extensionName) as TOptions;

        /// <summary>
        /// Options the configuration has no entry for keep their values.
        /// </summary>
        public void Populate<TOptions>(string extensionName, TOptions options)
            where TOptions : ApiExtensionOptions
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            _configurationManager.Load().Extensions.Find(extensionName)?.Populate(options);
        }
    }

    /// <summary>
    /// Passes a configuration change on to an extension's options only when its own options changed.
    /// </summary>
    public sealed class ApiExtensionConfigurationChangeFilter<TOptions> : IApiExtensionConfigurationChangeFilter<TOptions>
        where TOptions : ApiExtensionOptions
    {
        public ApiExtensionConfigurationChangeFilter(string extensionName)
        {
            ExtensionName = extensionName ?? throw new ArgumentNullException(nameof(extensionName));
        }

        public string ExtensionName { get; }

        public bool Filter(TOptions oldValue, TOptions newValue, bool saved) =>
            !ApiExtensionOptions.Equals(oldValue, newValue);
    }

    public interface IApiExtensionConfigurationChangeTokenSource<TOptions> : IOptionsChangeTokenSource<TOptions>
        where TOptions : ApiExtensionOptions
    {
    }

    /// <summary>
    /// Tells the options monitor of <typeparamref name="TOptions"/> to reload when an update of the
    /// API configuration changes that extension's options.
    /// </summary>
    public sealed class ApiExtensionConfigurationChangeTokenSource<TOptions> : IApiExtensionConfigurationChangeTokenSource<TOptions>, IDisposable
        where TOptions : ApiExtensionOptions
    {
        private readonly ApiConfigurationManager _configurationManager;
        private readonly IApiExtensionConfigurationChangeFilter<TOptions> _filter;
        private CancellationTokenSource _changeTokenSource = new();
        private TOptions? _current;

        public ApiExtensionConfigurationChangeTokenSource(ApiConfigurationManager configurationManager, IApiExtensionConfigurationChangeFilter<TOptions> filter)
        {
            _configurationManager = configurationManager ?? throw new ArgumentNullException(nameof(configurationManager));
            _filter = filter ?? throw new ArgumentNullException(nameof(filter));

            // The options loaded now are what the first update is compared against.
            _current = _configurationManager.Load().Extensions.Find(filter.ExtensionName) as TOptions;
            _configurationManager.Updated += OnUpdated;
        }

        /// <summary>
        /// Only the default-named options instance of TOptions is told to reload.
        /// </summary>
        public string Name => Options.DefaultName;

        public IChangeToken GetChangeToken() => new CancellationChangeToken(_changeTokenSource.Token);

        private void OnUpdated(ApiConfigurationChanged changed)
        {
            var previous = _current;
            var current = changed.Configuration.Extensions.Find(_filter.ExtensionName) as TOptions;
            // A clone is kept so that the next comparison sees these values even if the
            // configuration object changes afterwards.
            _current = (TOptions?)current?.DeepClone();

            // Either side is null when the extension has no entry or its options are of another
            // type. The filter receives them as they are.
            if (!_filter.Filter(previous!, current!, changed.Saved))
                return;

            // The new source is swapped in before the old one is cancelled. Callbacks that ask for
            // a new token get a source that has not fired.
            var fired = Interlocked.Exchange(ref _changeTokenSource, new CancellationTokenSource());
            fired.Cancel();
            fired.Dispose();
        }

        public void Dispose()
        {
            // Unsubscribing first stops updates from swapping in a new source while this one is
            // being disposed.
            _configurationManager.Updated -= OnUpdated;
            _changeTokenSource.Dispose();
        }
    }
}
