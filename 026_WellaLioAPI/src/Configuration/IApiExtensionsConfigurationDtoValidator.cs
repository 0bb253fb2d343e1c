using FluentValidation;

namespace WellaLio.API.Configuration
{
    /// <summary>
    /// Validator for configuration provided via <see cref="ApiExtensionsConfigurationDto"/>.
    /// </summary>
    public interface IApiExtensionsConfigurationDtoValidator
    {
        /// <summary>
        /// Validates the given configuration.
        /// </summary>
        /// <param name="configuration">Configuration to validate.</param>
        /// <param name="context">Validation execution context.</param>
        void Validate(ApiExtensionsConfigurationDto configuration, ValidationContext<ApiConfigurationDto> context);
    }
}
