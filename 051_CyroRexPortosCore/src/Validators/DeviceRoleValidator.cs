using FluentValidation;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

/// <summary>
/// Device role validator.
/// </summary>
public sealed class DeviceRoleValidator : BaseFluentValidator<DeviceRole>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceRoleValidator"/> class.
    /// </summary>
    public DeviceRoleValidator()
    {
        // Both rules share the not-empty message. A role with a null or empty rights list fails.
        RuleFor(m => m.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        RuleFor(m => m.Rights).Must(rights => rights.IsNotNullOrEmpty()).WithMessage(ValidationMessages.NotEmpty);
    }
}
