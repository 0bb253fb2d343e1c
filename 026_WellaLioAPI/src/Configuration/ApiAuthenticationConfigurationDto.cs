/*
 * Holds the API authentication settings, which are an enabled switch plus a list of user entries.
 * The deep copy clones every user through the copy constructor. A FluentValidation validator
 * checks each user with the user validator and, when authentication is enabled, requires at least
 * one user.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using FluentValidation;
using WellaLio.Validation;
namespace WellaLio.API.Configuration;

public sealed class ApiAuthenticationConfigurationDto : IDeepCloneable<ApiAuthenticationConfigurationDto>, IDeepCloneable
{
    private ApiUserAuthenticationConfigurationDto[] _users;

    public bool Enabled { get; set; }

    public ApiUserAuthenticationConfigurationDto[] Users
    {
        // An unset or null list reads as an empty array, so callers and the validator never see
        // null.
        get => _users ?? Array.Empty<ApiUserAuthenticationConfigurationDto>();
        [param:AllowNull]
        set => _users = value;
    }

    public ApiAuthenticationConfigurationDto()
    {
    }

    public ApiAuthenticationConfigurationDto(ApiAuthenticationConfigurationDto dto)
    {
        Guard.IsNotNull(dto);

        Enabled = dto.Enabled;
        // Each entry is cloned, so edits to the copy's users don't reach the source.
        Users = dto.Users
            .Select(i => i.DeepClone())
            .ToArray();
    }

    public ApiAuthenticationConfigurationDto DeepClone()
    {
        return new ApiAuthenticationConfigurationDto(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}

internal sealed class ApiAuthenticationConfigurationDtoValidator : FluentValidator<ApiAuthenticationConfigurationDto>
{
    public static readonly ApiAuthenticationConfigurationDtoValidator Instance = new ApiAuthenticationConfigurationDtoValidator();

    public ApiAuthenticationConfigurationDtoValidator()
    {
        RuleFor(m => m.Users)
            .ForEach(m =>
            {
                m.SetValidator(ApiUserAuthenticationConfigurationDtoValidator.Instance);
            });
        // Example: Enabled true with Users never set reads as an empty array and fails here, while
        // Enabled false with the same empty list passes.
        RuleFor(m => m.Users)
            .NotEmpty()
            .When(m => m.Enabled);
    }
}
