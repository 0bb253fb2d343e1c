/*
 * Extends the client configuration DTO with authentication, CORS and extension sections, each
 * created on first read so the getters never return null. The copy constructor copies the base
 * part and deep-clones each section, and both DeepClone methods go through it.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using WellaLio.Configuration;
using WellaLio.Configuration.DTOs;
namespace WellaLio.API.Configuration;

public sealed class ApiConfigurationDto : ClientConfigurationDTO, IDeepCloneable<ApiConfigurationDto>, IDeepCloneable
{
    private ApiAuthenticationConfigurationDto _authentication;
    private ApiCorsConfigurationDto _cors;
    private ApiExtensionsConfigurationDto _extensions;

    public ApiConfigurationDto()
    {
    }

    public ApiConfigurationDto(ApiConfigurationDto dto) : base(dto)
    {
        Guard.IsNotNull(dto);

        // Reading the source's getters here creates default sections on the source if they were
        // unset.
        Authentication = dto.Authentication?.DeepClone();
        Cors = dto.Cors?.DeepClone();
        Extensions = dto.Extensions?.DeepClone();
    }

    public ApiConfigurationDto(ClientConfiguration clientConfiguration) : base(clientConfiguration)
    {
    }

    public ApiAuthenticationConfigurationDto Authentication
    {
        // Assigning null clears the section, and the next read replaces it with a new default
        // instance.
        get => _authentication ??= new ApiAuthenticationConfigurationDto();
        [param:AllowNull]
        set => _authentication = value;
    }

    public ApiCorsConfigurationDto Cors
    {
        get => _cors ??= new ApiCorsConfigurationDto();
        [param:AllowNull]
        set => _cors = value;
    }

    public ApiExtensionsConfigurationDto Extensions
    {
        get => _extensions ??= new ApiExtensionsConfigurationDto();
        [param:AllowNull]
        set => _extensions = value;
    }

    public new ApiConfigurationDto DeepClone()
    {
        return new ApiConfigurationDto(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
