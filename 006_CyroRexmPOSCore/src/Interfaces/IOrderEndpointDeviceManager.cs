/*
 * Store of IOrderEndpointDevice instances keyed by order endpoint name. It offers attach, detach
 * and detach-all, lookups through the indexer, IsAttached and TryGet, and get-or-attach calls. A
 * device can be given directly or through a Func factory.
 */
using System;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IOrderEndpointDeviceManager
    {
        void Attach(string orderEndpointName, Func<IOrderEndpointDevice> deviceFactory);
        void Attach(string orderEndpointName, IOrderEndpointDevice device);
        void Detach(string orderEndpointName);
        void DetachAll();

        bool IsAttached(string orderEndpointName);
        IOrderEndpointDevice this[string orderEndpointName] { get; }
        IOrderEndpointDevice GetOrAttach(string orderEndpointName, IOrderEndpointDevice device);
        IOrderEndpointDevice GetOrAttach(string orderEndpointName, Func<IOrderEndpointDevice> deviceFactory);
        bool TryGet(string orderEndpointName, out IOrderEndpointDevice device);
    }
}
