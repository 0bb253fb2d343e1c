/*
 * Carries the GarleLia client's environment and timeout as nullable values, copied from a
 * GarleLiaClientConfiguration and applied back after validation. Unset values leave the target
 * unchanged. The validator accepts only defined environment members and a timeout of -1 or at
 * least 2000 milliseconds.
 */
using WellaLio.Validation;
using System;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientGarleLiaClientConfigurationDTO : ValidatableObject
{
    public ClientGarleLiaClientConfigurationDTO()
        : base(ClientGarleLiaClientConfigurationDTOValidator.Instance)
    {
    }

    public ClientGarleLiaClientConfigurationDTO(GarleLiaClientConfiguration configuration)
        : this()
    {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        Environment = configuration.Environment;
        // The configuration's Timeout is already an int, so it is copied as is with no TimeSpan
        // conversion.
        TimeoutMilliseconds = configuration.Timeout;
    }
        
    public GarleLiaEnvironment? Environment { get; set; }

    public int? TimeoutMilliseconds { get; set; }

    internal void BindTo(GarleLiaClientConfiguration configuration) {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        EnsureValidity();
        // Environment is checked by IsInEnum in EnsureValidity, so only a defined member reaches
        // the target.
        if (Environment is not null) { configuration.Environment = Environment.Value; }
        if (TimeoutMilliseconds is not null) { configuration.Timeout = TimeoutMilliseconds.Value; }
    }
}

internal sealed class ClientGarleLiaClientConfigurationDTOValidator : FluentValidator<ClientGarleLiaClientConfigurationDTO>
{
    public static ClientGarleLiaClientConfigurationDTOValidator Instance { get; } = new();
    
    public ClientGarleLiaClientConfigurationDTOValidator() {
        // Guards against integer casts that name no defined GarleLiaEnvironment member.
        RuleFor(m => m.Environment).IsInEnum().When(m => m.Environment is not null);
        // For example, 0 and 1999 fail while -1 and 2000 pass, and a null timeout skips the rule
        // entirely.
        RuleFor(m => m.TimeoutMilliseconds).Must(m => m == -1 || m >= 2000).WithMessage("Hodnota musí byť -1, alebo väčšia či rovná 2000.").When(m => m.TimeoutMilliseconds is not null);
    }
}
