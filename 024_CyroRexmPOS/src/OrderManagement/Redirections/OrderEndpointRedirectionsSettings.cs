/*
 * Holds the global switch and the ordered list of redirection rules built from configuration.
 * CreateDefault returns an inactive instance with no rules. The service uses it when the section
 * is missing or invalid, and TryGetRedirectionContext then finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.mPOS.OrderManagement.Redirections
{
    internal sealed class OrderEndpointRedirectionsSettings
    {
        public OrderEndpointRedirectionsSettings(bool isActive, IList<OrderEndpointRedirection> redirections)
        {
            if (redirections == null)
            {
                throw new ArgumentNullException(nameof(redirections));
            }

            IsActive = isActive;
            Redirections = new ReadOnlyCollection<OrderEndpointRedirection>(redirections);
        }
        
        public static OrderEndpointRedirectionsSettings CreateDefault()
        {
            return new OrderEndpointRedirectionsSettings(isActive: false, new OrderEndpointRedirection[] { });
        }

        public bool IsActive { get; }

        public IReadOnlyCollection<OrderEndpointRedirection> Redirections { get; }
    }
}
