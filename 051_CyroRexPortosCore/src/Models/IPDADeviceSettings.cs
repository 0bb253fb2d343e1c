namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Handheld (PDA) device settings build on the sale device settings.
    /// </summary>
    public interface IPDADeviceSettings : ISaleDeviceSettings
    {
    }
}
