/*
 * Device whose Settings property is narrowed to ISaleDeviceSettings through new.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface ISaleDevice : IDevice
    {
        new ISaleDeviceSettings Settings { get; }
    }
}
