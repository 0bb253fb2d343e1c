/*
 * Maps order endpoint names to their devices in a dictionary. Add and the indexer setter share one
 * Insert path that rejects unusable names and null devices. Add refuses a name that is already
 * present, while the setter replaces the existing device. Enumeration yields the dictionary's
 * name/device pairs directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.OrderManagement
{
    internal sealed class OrderEndpointDeviceCollection : IEnumerable<KeyValuePair<string, IOrderEndpointDevice>>
    {
        private readonly IDictionary<string, IOrderEndpointDevice> items;

        public OrderEndpointDeviceCollection()
        {
            items = new Dictionary<string, IOrderEndpointDevice>();
        }

        /// <summary>
        /// A name that is already present makes the dictionary's Add throw ArgumentException; use
        /// the indexer setter to replace a device.
        /// </summary>
        public void Add(string orderEndpointName, IOrderEndpointDevice device)
        {
            Insert(orderEndpointName, device, true);
        }

        public IOrderEndpointDevice this[string orderEndpointName]
        {
            get
            {
                // A missing name throws KeyNotFoundException here; Get returns null instead.
                return items[orderEndpointName];
            }
            set
            {
                Insert(orderEndpointName, value, false);
            }
        }

        public IOrderEndpointDevice Get(string orderEndpointName)
        {
            items.TryGetValue(orderEndpointName, out var result);
            return result;
        }

        private void Insert(string orderEndpointName, IOrderEndpointDevice device, bool add)
        {
            // Names for which IsNullOrEmpty is true raise ArgumentNullException, empty ones
            // included.
            if (orderEndpointName.IsNullOrEmpty()) throw new ArgumentNullException(nameof(orderEndpointName));
            if (device is null) throw new ArgumentNullException(nameof(device));

            if (add)
            {
                items.Add(orderEndpointName, device);
            }
            else
            {
                items[orderEndpointName] = device;
            }
        }

        public IEnumerator<KeyValuePair<string, IOrderEndpointDevice>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
