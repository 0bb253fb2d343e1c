/*
 * Registry of IOrderEndpointDeviceInitializer objects. An initializer is registered either as an
 * instance or as a type with a parameterless constructor, and is looked up for a given
 * OrderEndpoint.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IOrderEndpointDeviceInitializerManager
    {
        void Register<TInitializer>()
            where TInitializer : IOrderEndpointDeviceInitializer, new();

        void Register(IOrderEndpointDeviceInitializer initializer);
        
        IOrderEndpointDeviceInitializer Get(OrderEndpoint orderEndpoint);
    }
}
