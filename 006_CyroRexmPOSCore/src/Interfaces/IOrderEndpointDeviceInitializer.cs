/*
 * Contract that checks whether it can handle an OrderEndpoint and builds an IOrderEndpointDevice
 * for one.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IOrderEndpointDeviceInitializer
    {
        bool CanInitialize(OrderEndpoint orderEndpoint);
        IOrderEndpointDevice Initialize(OrderEndpoint orderEndpoint);
    }
}
