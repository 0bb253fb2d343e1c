using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using WellaLio.Configuration.DTOs;

namespace WellaLio.API.Validation.FluentValidation
{
    public static class FluentValidationDefaultsExtensions
    {
        /// <summary>
        /// Request bodies are checked by their FluentValidation validators, and the validation
        /// attributes on action parameters (receipt number, cash register code, printer name) keep
        /// running beside them.
        /// </summary>
        public static FluentValidationAutoValidationConfiguration ConfigureFluentValidationDefaults(this FluentValidationAutoValidationConfiguration configuration)
        {
            configuration.DisableDataAnnotationsValidation = false;
            return configuration;
        }

        /// <summary>
        /// The validators of the core's DTOs that the API's own validators build on.
        /// </summary>
        public static IServiceCollection AddDefaultValidators(this IServiceCollection services)
        {
            services.TryAddScoped<IValidator<ClientConfigurationDTO>, ClientConfigurationDTOValidator>();
            return services;
        }
    }
}
