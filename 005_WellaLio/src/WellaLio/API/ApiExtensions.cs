using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using WellaLio.API.Configuration;
using WellaLio.Core.Validation;
using WellaLio.Validation;

namespace WellaLio.API
{
    /// <summary>
    /// One registered API extension: its name (the key of its settings under "Extensions") and the
    /// types of its options, validators and converter.
    /// </summary>
    public sealed class ApiExtensionRegistration
    {
        public ApiExtensionRegistration(string name, ApiExtensionConfigurationMetadataRegistration configuration)
        {
            // The name keys the extension in the catalog and its settings, so it must have at
            // least one character.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Value can not be null or empty.", nameof(name));

            Name = name;
            Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public string Name { get; }

        public ApiExtensionConfigurationMetadataRegistration Configuration { get; }
    }

    /// <summary>
    /// The registered API extensions, by name (compared ordinally).
    /// </summary>
    public sealed class ApiExtensionCatalog : IApiExtensionCatalog
    {
        /// <summary>
        /// Every member locks this list, so registrations can change while other threads look them
        /// up or enumerate.
        /// </summary>
        private readonly List<ApiExtensionRegistration> _registrations = new();

        /// <summary>
        /// A duplicate name among the given registrations makes construction throw, through Add.
        /// </summary>
        public ApiExtensionCatalog(IEnumerable<ApiExtensionRegistration> registrations)
        {
            foreach (var registration in registrations)
                Add(registration);
        }

        public void Add(ApiExtensionRegistration registration)
        {
            if (registration == null)
                throw new ArgumentNullException(nameof(registration));

            lock (_registrations)
            {
                // Names are compared ordinally, so "Foo" and "foo" are two different extensions.
                if (_registrations.Any(i => StringComparer.Ordinal.Equals(i.Name, registration.Name)))
                    throw new InvalidOperationException($"API extension '{registration.Name}' is already registered.");

                _registrations.Add(registration);
            }
        }

        public void Remove(ApiExtensionRegistration registration)
        {
            // ApiExtensionRegistration does not override Equals, so only this exact instance is
            // removed. Another registration with the same name stays.
            lock (_registrations)
                _registrations.Remove(registration);
        }

        public ApiExtensionRegistration FindByName(string name)
        {
            // Returns null when no extension has the name, and for a null name, because registered
            // names are never null.
            lock (_registrations)
                return _registrations.FirstOrDefault(i => StringComparer.Ordinal.Equals(i.Name, name));
        }

        public void Clear()
        {
            lock (_registrations)
                _registrations.Clear();
        }

        public IEnumerator<ApiExtensionRegistration> GetEnumerator()
        {
            // Enumerates a copy taken under the lock. Callers iterate without holding it and do
            // not see changes made meanwhile.
            lock (_registrations)
                return _registrations.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Options that give the configuration validators the catalog of registered extensions.
    /// </summary>
    public sealed class ApiExtensionsOptions
    {
        /// <summary>
        /// Empty until the options are configured with the catalog from the container.
        /// </summary>
        public IEnumerable<ApiExtensionRegistration> Catalog { get; set; } = Array.Empty<ApiExtensionRegistration>();
    }

    /// <summary>
    /// Converts an extension's options to the DTO kept in the settings file and back.
    /// </summary>
    public interface IApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto>
        where TOptions : ApiExtensionOptions
        where TOptionsDto : ApiExtensionOptionsDto
    {
        [return: NotNullIfNotNull(nameof(options))]
        TOptionsDto? Convert(TOptions? options, bool redact);

        [return: NotNullIfNotNull(nameof(dto))]
        TOptions? ConvertBack(TOptionsDto? dto, TOptions? configuration);
    }

    /// <summary>
    /// The untyped view of a typed converter, for code that handles every extension alike. A DTO
    /// read from the settings file as a plain <see cref="ApiExtensionOptionsDto"/> is turned into
    /// <typeparamref name="TOptionsDto"/> first.
    /// </summary>
    public sealed class ApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto> : IApiExtensionsOptionsDtoConverter
        where TOptions : ApiExtensionOptions, new()
        where TOptionsDto : ApiExtensionOptionsDto, new()
    {
        private readonly IApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto> _converter;

        public ApiExtensionsOptionsDtoConverter(IApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto> converter)
        {
            _converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        /// <summary>
        /// Null passes through as null. Options of any type other than TOptions throw
        /// InvalidCastException.
        /// </summary>
        public ApiExtensionOptionsDto Convert(ApiExtensionOptions options, bool redact) =>
            _converter.Convert((TOptions)options, redact);

        public ApiExtensionOptions ConvertBack(ApiExtensionOptionsDto dto, ApiExtensionOptions configuration) =>
            _converter.ConvertBack(dto?.ToApiExtensionOptionsDto<TOptionsDto>(), configuration as TOptions);
    }

    /// <summary>
    /// Registers what one API extension is made of.
    /// </summary>
    public interface IApiExtensionBuilder
    {
        string Name { get; }

        IServiceCollection Services { get; }

        /// <summary>
        /// Options kept in the settings file as they are, checked by <typeparamref name="TValidator"/>.
        /// </summary>
        IApiExtensionBuilder WithOptions<TOptions, TValidator>(Action<OptionsBuilder<TOptions>>? configureOptions = null)
            where TOptions : ApiExtensionOptions, new()
            where TValidator : class;

        /// <summary>
        /// Options kept in the settings file as <typeparamref name="TOptionsDto"/>, through a converter.
        /// </summary>
        IApiExtensionBuilder WithOptions<TOptions, TOptionsDto>(
            IClass<FluentValidation.IValidator<TOptions>> validator,
            IClass<FluentValidation.IValidator<TOptionsDto>> dtoValidator,
            IClass<IApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto>> converter,
            Action<OptionsBuilder<TOptions>>? configureOptions = null)
            where TOptions : ApiExtensionOptions, new()
            where TOptionsDto : ApiExtensionOptionsDto, new();
    }

    internal sealed class ApiExtensionBuilder : IApiExtensionBuilder
    {
        public ApiExtensionBuilder(string name, IServiceCollection services)
        {
            Name = name;
            Services = services;
        }

        public string Name { get; }

        public IServiceCollection Services { get; }

        public ApiExtensionConfigurationMetadataRegistration? Configuration { get; private set; }

        public IApiExtensionBuilder WithOptions<TOptions, TValidator>(Action<OptionsBuilder<TOptions>>? configureOptions = null)
            where TOptions : ApiExtensionOptions, new()
            where TValidator : class
        {
            // TryAdd keeps a registration made earlier for the same validator type.
            Services.TryAddTransient<TValidator>();
            // A second WithOptions call replaces this metadata, so only the last call reaches the
            // extension's registration.
            Configuration = new ApiExtensionConfigurationMetadataRegistration(Name, typeof(TOptions), typeof(TValidator));

            var optionsBuilder = Services.AddApiExtensionOptions<TOptions>(Name);
            configureOptions?.Invoke(optionsBuilder);

            return this;
        }

        public IApiExtensionBuilder WithOptions<TOptions, TOptionsDto>(
            IClass<FluentValidation.IValidator<TOptions>> validator,
            IClass<FluentValidation.IValidator<TOptionsDto>> dtoValidator,
            IClass<IApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto>> converter,
            Action<OptionsBuilder<TOptions>>? configureOptions = null)
            where TOptions : ApiExtensionOptions, new()
            where TOptionsDto : ApiExtensionOptionsDto, new()
        {
            if (validator == null)
                throw new ArgumentNullException(nameof(validator));
            if (dtoValidator == null)
                throw new ArgumentNullException(nameof(dtoValidator));
            if (converter == null)
                throw new ArgumentNullException(nameof(converter));

            // Each type is registered as itself, so it is resolved by its concrete type and not by
            // the interface.
            Services.TryAdd(ServiceDescriptor.Transient(validator.ToType(), validator.ToType()));
            Services.TryAdd(ServiceDescriptor.Transient(dtoValidator.ToType(), dtoValidator.ToType()));
            Services.TryAdd(ServiceDescriptor.Transient(converter.ToType(), converter.ToType()));

            Configuration = new ApiExtensionConfigurationMetadataRegistration(
                Name,
                typeof(TOptions),
                validator.ToType(),
                typeof(TOptionsDto),
                dtoValidator.ToType(),
                typeof(ApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto>),
                serviceProvider => new ApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto>(
                    (IApiExtensionsOptionsDtoConverter<TOptions, TOptionsDto>)serviceProvider.GetRequiredService(converter.ToType())));

            var optionsBuilder = Services.AddApiExtensionOptions<TOptions>(Name);
            configureOptions?.Invoke(optionsBuilder);

            return this;
        }
    }

    internal sealed class ApiExtensionsBuilder : IApiExtensionsBuilder
    {
        private readonly IServiceCollection _services;

        public ApiExtensionsBuilder(IServiceCollection services)
        {
            _services = services ?? throw new ArgumentNullException(nameof(services));

            _services.TryAddSingleton<IApiExtensionConfigurationMetadataProvider, DefaultApiExtensionConfigurationMetadataProvider>();
            // Catalog is set to the catalog instance itself, not a copy. Each enumeration of it
            // sees registrations added after the options were built.
            _services.AddOptions<ApiExtensionsOptions>()
                .Configure<IApiExtensionCatalog>((options, catalog) => options.Catalog = catalog);
        }

        public IApiExtensionsBuilder Register(string name, Action<IApiExtensionBuilder> configure)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Value can not be null or empty.", nameof(name));
            if (configure == null)
                throw new ArgumentNullException(nameof(configure));

            var builder = new ApiExtensionBuilder(name, _services);
            // configure must call WithOptions; otherwise Configuration stays null and the check
            // below throws.
            configure(builder);

            var configuration = builder.Configuration
                ?? throw new InvalidOperationException($"API extension '{name}' registers no options.");
            // Nothing here rejects a duplicate name. ApiExtensionCatalog throws on one when it is
            // built from these registrations.
            _services.AddSingleton(new ApiExtensionRegistration(name, configuration));

            return this;
        }

        /// <summary>
        /// Only a null name falls back to the options type's name. An empty name is passed on and
        /// rejected by Register.
        /// </summary>
        public IApiExtensionsBuilder Register<TOptions, TValidator>(string name, Action<OptionsBuilder<TOptions>>? configureOptions = null)
            where TOptions : ApiExtensionOptions, new()
            where TValidator : class, IValidator<TOptions> =>
            // Without a name the extension is registered under its options type's name.
            Register(name ?? typeof(TOptions).Name, builder => builder.WithOptions<TOptions, TValidator>(configureOptions));
    }
}
