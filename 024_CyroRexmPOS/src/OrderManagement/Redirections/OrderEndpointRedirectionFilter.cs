/*
 * Decides whether an order matches a redirection by its device name and by its ticket location's
 * zone name. Each list is a constraint only when non-empty. An order passes when it matches every
 * non-empty list, so an empty filter passes every order.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement.Redirections
{
    internal sealed class OrderEndpointRedirectionFilter
    {
        public OrderEndpointRedirectionFilter(IList<string> deviceNames, IList<string> zoneNames)
        {
            if (deviceNames == null)
            {
                throw new ArgumentNullException(nameof(deviceNames));
            }

            if (zoneNames == null)
            {
                throw new ArgumentNullException(nameof(zoneNames));
            }

            // ReadOnlyCollection wraps the caller's lists without copying them, so later changes
            // to those lists show through.
            DeviceNames = new ReadOnlyCollection<string>(deviceNames);
            ZoneNames = new ReadOnlyCollection<string>(zoneNames);
        }

        public static OrderEndpointRedirectionFilter CreateEmpty()
        {
            // Empty lists mean no constraints, so this filter accepts any order.
            return new OrderEndpointRedirectionFilter(new string[] { }, new string[] { });
        }

        private IReadOnlyCollection<string> DeviceNames { get; }

        private IReadOnlyCollection<string> ZoneNames { get; }

        public bool IsPassing(Order order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var orderDeviceName = order.DeviceName;
            // A missing location gives a null zone name. That fails any non-empty zone list unless
            // the list contains null.
            var orderZoneName = order.Ticket.Location?.ZoneName;

            // consider the filter passed if no constraints are specified
            if (DeviceNames?.Count > 0 && !DeviceNames.Contains(orderDeviceName))
            {
                return false;
            }

            // Example: with DeviceNames [Bar1] and empty ZoneNames, an order from Bar1 in any zone
            // passes, and one from Bar2 fails at the device check. Matching uses default,
            // case-sensitive string equality.
            if (ZoneNames?.Count > 0 && !ZoneNames.Contains(orderZoneName))
            {
                return false;
            }

            return true;
        }
    }
}
