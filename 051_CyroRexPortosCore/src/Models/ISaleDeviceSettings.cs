/*
 * Device settings that add an optional maximum quantity and a default fiscal name.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface ISaleDeviceSettings : IDeviceSettings
    {
        #region DeviceSetting Overrides

        decimal? MaxQuantity { get; }

        #endregion

        string DefaultFiscalName { get; }
    }
}
