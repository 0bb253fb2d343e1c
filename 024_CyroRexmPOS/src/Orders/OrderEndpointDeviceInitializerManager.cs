/*
 * Keeps an ordered list of device initializers. For a given endpoint, it picks the first
 * registered initializer whose CanInitialize accepts it, so registration order decides between
 * initializers that overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Orders
{
    public sealed class OrderEndpointDeviceInitializerManager : IOrderEndpointDeviceInitializerManager
    {
        private readonly IList<IOrderEndpointDeviceInitializer> initializers;

        public OrderEndpointDeviceInitializerManager()
        {
            this.initializers = new List<IOrderEndpointDeviceInitializer>();
        }

        public void Register<TInitializer>() where TInitializer : IOrderEndpointDeviceInitializer, new()
        {
            TInitializer initializer = new TInitializer();
            this.Register(initializer);
        }

        public void Register(IOrderEndpointDeviceInitializer initializer)
        {
            if (initializer == null)
            {
                throw new ArgumentNullException("initializer");
            }

            // Duplicates are accepted; an initializer added twice is reached at its first
            // position.
            this.initializers.Add(initializer);
        }

        public void Unregister(IOrderEndpointDeviceInitializer initializer)
        {
            // Removes the first equal entry. An unknown initializer is ignored.
            this.initializers.Remove(initializer);
        }

        public IOrderEndpointDeviceInitializer Get(OrderEndpoint orderEndpoint)
        {
            // Returns null when no initializer accepts the endpoint. OrderEndpointManager turns
            // that null into an ArgumentException.
            return this.initializers.FirstOrDefault(i => i.CanInitialize(orderEndpoint));
        }
    }
}
