/*
 * Extends the client configuration DTO with optional authentication and extension sections.
 * DeepClone rebuilds the client part by turning it into a ClientConfiguration and passing that to
 * the base constructor, then clones each optional section that is present. The validator adds
 * rules on top of the base client rules. Each section is checked only when it is not null, so a
 * missing section passes.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;

namespace WellaLio.API.Configuration;

public sealed class ApiConfigurationDto : ClientConfigurationDTO, IDeepCloneable<ApiConfigurationDto>
{
    public ApiConfigurationDto()
    {
    }

    internal ApiConfigurationDto(ClientConfiguration clientConfiguration)
        : base(clientConfiguration)
    {
    }

    public ApiAuthenticationConfigurationDto? Authentication { get; set; }
    public ApiExtensionsConfigurationDto? Extensions { get; set; }

    /// <summary>
    /// `new` hides the base member, so a call made through a ClientConfigurationDTO reference does
    /// not reach this method and does not copy the two sections.
    /// </summary>
    public new ApiConfigurationDto DeepClone()
    {
        var client = CreateClientConfiguration();

        var dto = new ApiConfigurationDto(client)
                  {
                      Authentication = Authentication?.DeepClone(),
                      Extensions = Extensions?.DeepClone(),
                  };

        return dto;
    }

    object IDeepCloneable.DeepClone() => DeepClone();
}

public sealed class ApiConfigurationDtoValidator : ClientConfigurationDTOValidator<ApiConfigurationDto>
{
    /// <summary>
    /// The extension validator is supplied by the caller, while authentication uses the shared
    /// static validator instance.
    /// </summary>
    public ApiConfigurationDtoValidator(ApiExtensionsConfigurationValidator validator)
        : base()
    {
        RuleFor(m => m.Authentication)
            .SetValidator(ApiAuthenticationConfigurationDtoValidator.Instance)
            .When(m => m.Authentication != null);

        RuleFor(m => m.Extensions)
            .SetValidator(validator)
            .When(m => m.Extensions != null);
    }
}
