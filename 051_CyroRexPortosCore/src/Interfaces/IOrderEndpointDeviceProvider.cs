using System.Threading;
using System.Threading.Tasks;


namespace CyroRex.Portos.Core.Interfaces
{
  /// <summary>
  /// Take note this provider service should only be used in backoffice application
  /// </summary>
  public interface IOrderEndpointDeviceProvider
  {
    /// <summary>
    /// Both methods look up the device by order endpoint name; the second one narrows the lookup to
    /// an active device.
    /// </summary>
    Task<IOrderEndpointDevice> GetOrderEndpointDeviceAsync(string orderEndpointName, CancellationToken cancellationToken);
    Task<IOrderEndpointDevice> GetActiveOrderEndpointDeviceAsync(string orderEndpointName, CancellationToken cancellationToken);
  }
}
