using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

/// <summary>
/// Device validator.
/// </summary>
public sealed class DeviceValidator : BaseFluentValidator<Device>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceValidator"/> class.
    /// </summary>
    public DeviceValidator()
    {
        // The name must be present. The environment name follows the shared rule applied by
        // AsEnvName.
        RuleFor(m => m.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        RuleFor(m => m.EnvName).AsEnvName();    
    }
}
