using FluentValidation;
using FluentValidation.Results;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using WellaLio.API.Users;

namespace WellaLio.API.Configuration;

/// <summary>
/// Converts the API configuration to the settings DTO (the settings file and the settings
/// endpoint) and back. Each extension's options go through the converter its registration names;
/// settings of extensions that are not registered are left out.
/// </summary>
public sealed class ApiConfigurationToApiConfigurationDtoConverter : IApiConfigurationToApiConfigurationDtoConverter
{
    private readonly IApiExtensionConfigurationMetadataProvider metadataProvider;
    private readonly IDefaultApiConfigurationFactory defaultConfigurationFactory;
    private readonly IServiceProvider serviceProvider;

    public ApiConfigurationToApiConfigurationDtoConverter(
        IApiExtensionConfigurationMetadataProvider metadataProvider,
        IDefaultApiConfigurationFactory defaultConfigurationFactory,
        IServiceProvider serviceProvider)
    {
        this.metadataProvider = metadataProvider ?? throw new ArgumentNullException(nameof(metadataProvider));
        this.defaultConfigurationFactory = defaultConfigurationFactory ?? throw new ArgumentNullException(nameof(defaultConfigurationFactory));
        this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
    }

    /// <summary>
    /// With <paramref name="redact"/> the extensions' secrets are left out (the settings endpoint).
    /// </summary>
    public ApiConfigurationDto Convert(ApiConfiguration apiConfiguration, bool redact)
    {
        if (apiConfiguration == null)
            throw new ArgumentNullException(nameof(apiConfiguration));

        var dto = new ApiConfigurationDto(apiConfiguration.GetClientConfiguration())
        {
            Authentication = new ApiAuthenticationConfigurationDto(apiConfiguration.Authentication),
            Cors = apiConfiguration.Cors.DeepClone(),
        };

        foreach (var (name, options) in apiConfiguration.Extensions)
        {
            var metadata = metadataProvider.FindByName(name);
            if (metadata is null)
                continue;

            dto.Extensions[name] = metadata.CreateConverter(serviceProvider).Convert(options, redact);
        }

        return dto;
    }

    /// <summary>
    /// Values the DTO leaves out are taken from <paramref name="configuration"/>, the configuration
    /// saved last (the defaults when there is none): the printers' values and the options of
    /// extensions the DTO does not name. Plain-text passwords are replaced by their hashes.
    /// </summary>
    public ApiConfiguration ConvertBack(ApiConfigurationDto apiConfigurationDto, ApiConfiguration configuration)
    {
        if (apiConfigurationDto == null)
            throw new ArgumentNullException(nameof(apiConfigurationDto));

        configuration ??= defaultConfigurationFactory.CreateDefault();

        var client = apiConfigurationDto.ToClientConfiguration(configuration.GetClientConfiguration());

        var authentication = new ApiAuthenticationConfiguration();
        apiConfigurationDto.Authentication.BindTo(authentication);

        // A user given with a plain-text password is kept with the password's hash, the only form
        // the user store checks.
        var passwordHasher = serviceProvider.GetRequiredService<PasswordHasher<User>>();
        authentication.Users = authentication.Users
            .Select(user => user.PlainTextPassword is null
                ? user
                : new ApiUserAuthenticationConfiguration(user.UserName, passwordHasher.HashPassword(new User(user.UserName, null!), user.PlainTextPassword), null!))
            .ToArray();

        var extensions = configuration.Extensions.DeepClone();
        foreach (var (name, optionsDto) in apiConfigurationDto.Extensions)
        {
            var metadata = metadataProvider.FindByName(name);
            if (metadata is null)
                continue;

            extensions[name] = metadata.CreateConverter(serviceProvider).ConvertBack(optionsDto, configuration.Extensions.Find(name));
        }

        return new ApiConfiguration(authentication, client, extensions)
        {
            Cors = apiConfigurationDto.Cors.DeepClone(),
        };
    }
}

/// <summary>
/// Validates each registered extension's settings with the validator its registration names, and
/// reports the failures under "Extensions.{name}.{member}".
/// </summary>
public sealed class DefaultApiExtensionsConfigurationDtoValidator : IApiExtensionsConfigurationDtoValidator
{
    private readonly IApiExtensionConfigurationMetadataProvider metadataProvider;
    private readonly IServiceProvider serviceProvider;

    public DefaultApiExtensionsConfigurationDtoValidator(IApiExtensionConfigurationMetadataProvider metadataProvider, IServiceProvider serviceProvider)
    {
        this.metadataProvider = metadataProvider ?? throw new ArgumentNullException(nameof(metadataProvider));
        this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
    }

    public void Validate(ApiExtensionsConfigurationDto configuration, ValidationContext<ApiConfigurationDto> context)
    {
        if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));
        if (context == null)
            throw new ArgumentNullException(nameof(context));

        foreach (var (name, optionsDto) in configuration)
        {
            var metadata = metadataProvider.FindByName(name);
            if (metadata is null || optionsDto is null)
                continue;

            // Options kept as a DTO are checked as that DTO; the others as the options they make.
            object instance;
            Type validatorType;
            if (metadata.DtoValidatorType is not null)
            {
                instance = optionsDto.ToApiExtensionOptionsDto(metadata.DtoType)!;
                validatorType = metadata.DtoValidatorType;
            }
            else
            {
                instance = metadata.CreateConverter(serviceProvider).ConvertBack(optionsDto, null!);
                validatorType = metadata.ValidatorType;
            }

            if (serviceProvider.GetService(validatorType) is not IValidator validator)
                continue;

            var result = validator.Validate(new ValidationContext<object>(instance));
            foreach (var failure in result.Errors)
            {
                context.AddFailure(new ValidationFailure(
                    $"{nameof(ApiConfigurationDto.Extensions)}.{name}.{failure.PropertyName}",
                    failure.ErrorMessage,
                    failure.AttemptedValue));
            }
        }
    }
}
