/*
 * Maps endpoint names to device factories, creates each device on its first lookup and caches it.
 * Attach stores a factory; a ready device is wrapped in one that returns it. The indexer runs the
 * factory once and caches the result. Detach drops both the factory and the cached device, so the
 * name can be attached again from scratch. All dictionary access except IsAttached happens under
 * one lock. Because C# lock is re-entrant, GetOrAttach and TryGet can call Attach and the indexer
 * while they already hold it.
 */
namespace CyroRex.mPOS.Orders
{
    using System;
    using System.Collections.Generic;
    using CyroRex.Common.Extensions;
    using CyroRex.mPOS.Core.Interfaces;
    using CyroRex.mPOS.Orders.Exceptions;

    public sealed class OrderEndpointDeviceManager : IOrderEndpointDeviceManager
    {
        private readonly object orderEndpointsLock = new object();
        /// <summary>
        /// Name to factory. A key here is what counts as attached.
        /// </summary>
        private readonly Dictionary<string, Func<IOrderEndpointDevice>> lazyOrderEndpoints;
        /// <summary>
        /// Devices already produced by their factory. Every key here also has a factory key, since
        /// Detach and DetachAll remove from both.
        /// </summary>
        private readonly Dictionary<string, IOrderEndpointDevice> orderEndpointCache;

        public OrderEndpointDeviceManager()
        {
            this.orderEndpointCache = new Dictionary<string, IOrderEndpointDevice>();
            this.lazyOrderEndpoints = new Dictionary<string, Func<IOrderEndpointDevice>>();
        }

        public void Attach(string orderEndpointName, Func<IOrderEndpointDevice> deviceFactory)
        {
            if (orderEndpointName.IsNullOrEmpty())
            {
                throw new ArgumentException("OrderEndpoint name can not be empty", "orderEndpointName");
            }

            if (deviceFactory == null)
            {
                throw new ArgumentNullException("deviceFactory");
            }

            lock (this.orderEndpointsLock)
            {
                // Attaching a name twice throws instead of replacing the factory. Call Detach
                // first to swap it.
                if (this.lazyOrderEndpoints.ContainsKey(orderEndpointName))
                {
                    throw new InvalidOperationException($"OrderEndpoint with name '{orderEndpointName}' already attached");
                }

                this.lazyOrderEndpoints.Add(orderEndpointName, deviceFactory);
            }
        }

        public void Attach(string orderEndpointName, IOrderEndpointDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The closure returns the same instance every time, so the cache ends up holding the
            // caller's object.
            this.Attach(orderEndpointName, () => device);
        }

        public void Detach(string orderEndpointName)
        {
            lock (this.orderEndpointsLock)
            {
                this.lazyOrderEndpoints.Remove(orderEndpointName);
                this.orderEndpointCache.Remove(orderEndpointName);
            }
        }

        public void DetachAll()
        {
            lock (this.orderEndpointsLock)
            {
                this.lazyOrderEndpoints.Clear();
                this.orderEndpointCache.Clear();
            }
        }

        public bool IsAttached(string orderEndpointName)
        {
            // Reads without taking the lock. Callers in this class invoke it while they already
            // hold the lock.
            return this.lazyOrderEndpoints.ContainsKey(orderEndpointName);
        }

        public IOrderEndpointDevice this[string orderEndpointName]
        {
            get
            {
                lock (this.orderEndpointsLock)
                {
                    // A cached device wins, so a factory runs at most once per attach.
                    if (this.orderEndpointCache.ContainsKey(orderEndpointName))
                    {
                        return this.orderEndpointCache[orderEndpointName];
                    }

                    if (!this.lazyOrderEndpoints.ContainsKey(orderEndpointName))
                    {
                        throw new OrderEndpointDeviceNotFoundException(orderEndpointName);
                    }

                    // The factory runs while the lock is held, so a slow factory delays every
                    // other locked call. If the factory throws, nothing is cached, and the next
                    // lookup runs it again.
                    IOrderEndpointDevice value = this.lazyOrderEndpoints[orderEndpointName]();

                    this.orderEndpointCache.Add(orderEndpointName, value);

                    return value;
                }
            }
        }

        public IOrderEndpointDevice GetOrAttach(string orderEndpointName, IOrderEndpointDevice orderEndpointDevice)
        {
            lock (this.orderEndpointsLock)
            {
                // Example: if "Bar" is not attached, the given device is attached and then
                // returned. If "Bar" is attached, the given device is ignored and the existing one
                // is returned.
                if (!this.IsAttached(orderEndpointName))
                {
                    this.Attach(orderEndpointName, orderEndpointDevice);
                }

                return this[orderEndpointName];
            }
        }

        public IOrderEndpointDevice GetOrAttach(string orderEndpointName, Func<IOrderEndpointDevice> deviceFactory)
        {
            lock (this.orderEndpointsLock)
            {
                if (!this.IsAttached(orderEndpointName))
                {
                    this.Attach(orderEndpointName, deviceFactory);
                }

                return this[orderEndpointName];
            }
        }

        public bool TryGet(string orderEndpointName, out IOrderEndpointDevice orderEndpointDevice)
        {
            lock (this.orderEndpointsLock)
            {
                if (this.IsAttached(orderEndpointName))
                {
                    // Going through the indexer means a device that is attached but not yet
                    // created is built here by its factory.
                    orderEndpointDevice = this[orderEndpointName];
                    return true;
                }
            }

            orderEndpointDevice = null;
            return false;
        }
    }
}
