/*
 * Carries the API authentication settings as a bindable, validatable object: an enabled flag plus
 * a user array. It is copied from another instance or from a live ApiAuthenticationConfiguration,
 * and BindTo writes it back. The Users getter turns a stored null into an empty array, so readers
 * see an empty list even after null is assigned. A shared validator instance checks every user
 * with the user validator and requires at least one user only while Enabled is true.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.Configuration;

public sealed class ApiAuthenticationConfigurationDto : IDeepCloneable<ApiAuthenticationConfigurationDto>
{
    private ApiUserAuthenticationConfigurationDto[] users = Array.Empty<ApiUserAuthenticationConfigurationDto>();

    public bool Enabled { get; set; }
    public ApiUserAuthenticationConfigurationDto[] Users
    {
        get => users ?? Array.Empty<ApiUserAuthenticationConfigurationDto>();
        [param: AllowNull]
        set => users = value;
    }

    public ApiAuthenticationConfigurationDto()
    {
    }

    public ApiAuthenticationConfigurationDto(ApiAuthenticationConfigurationDto dto)
    {
        Guard.IsNotNull(dto);

        Enabled = dto.Enabled;
        // Each user is deep cloned, so editing the copy's users leaves the source's users
        // unchanged.
        Users = dto.Users.Select(i => i.DeepClone()).ToArray();
    }

    public ApiAuthenticationConfigurationDto(ApiAuthenticationConfiguration configuration)
    {
        _ = configuration ?? throw new ArgumentNullException(nameof(configuration));

        Enabled = configuration.Enabled;
        Users = configuration.Users.Select(i => new ApiUserAuthenticationConfigurationDto(i)).ToArray();
    }

    public void BindTo(ApiAuthenticationConfiguration configuration)
    {
        _ = configuration ?? throw new ArgumentNullException(nameof(configuration));

        configuration.Enabled = Enabled;
        // BindTo replaces the target's whole user array with new objects built from each user's
        // name, password and plain-text flag, rather than merging with existing entries.
        configuration.Users = Users?.Select(user => new ApiUserAuthenticationConfiguration(user.UserName, user.Password, user.PlainTextPassword)).ToArray() ?? Array.Empty<ApiUserAuthenticationConfiguration>();
    }

    public ApiAuthenticationConfigurationDto DeepClone() => new(this);

    object IDeepCloneable.DeepClone() => DeepClone();
}

internal sealed class ApiAuthenticationConfigurationDtoValidator : FluentValidator<ApiAuthenticationConfigurationDto>
{
    public static readonly ApiAuthenticationConfigurationDtoValidator Instance = new();

    public ApiAuthenticationConfigurationDtoValidator()
    {
        // The first rule validates each element. The second fails an enabled configuration that
        // has no users. A disabled configuration with an empty list passes both rules.
        RuleFor(m => m.Users)
            .ForEach(m => m.SetValidator(ApiUserAuthenticationConfigurationDtoValidator.Instance));
       
        RuleFor(m => m.Users)
            .NotEmpty()
            .When(m => m.Enabled);
    }
}
