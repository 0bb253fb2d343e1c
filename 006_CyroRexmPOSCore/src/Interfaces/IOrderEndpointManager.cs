/*
 * Contract that exposes the initializer registry as Initializers and the device store as
 * OrderEndpoints. It adds AttachDevice for an OrderEndpoint and asynchronous device lookups by
 * endpoint name, one of which returns the active device.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IOrderEndpointManager
    {
        IOrderEndpointDeviceInitializerManager Initializers { get; }
        IOrderEndpointDeviceManager OrderEndpoints { get; }

        void AttachDevice(OrderEndpoint orderEndpoint);

        Task<IOrderEndpointDevice> GetDevice(string orderEndpointName, CancellationToken cancellationToken);
        Task<IOrderEndpointDevice> GetActiveDevice(string orderEndpointName, CancellationToken cancellationToken);
    }
}
