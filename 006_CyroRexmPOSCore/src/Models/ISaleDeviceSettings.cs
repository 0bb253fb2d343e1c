/*
 * Read-only sale device settings, made up of a decimal quantity limit and the default fiscal name.
 */
namespace CyroRex.mPOS.Core.Models
{
    using CyroRex.mPOS.Core.Interfaces;

    public interface ISaleDeviceSettings : IDeviceSettings, IReadOnlySettings
    {
        decimal MaxQuantity { get; }

        string DefaultFiscalName { get; }
    }
}
