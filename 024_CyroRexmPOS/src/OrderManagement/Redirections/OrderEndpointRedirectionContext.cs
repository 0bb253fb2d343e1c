/*
 * Answers endpoint lookups for one order against the redirections that applied to it, trying them
 * in list order.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.OrderManagement.Redirections
{
    internal sealed class OrderEndpointRedirectionContext : IOrderEndpointRedirectionContext
    {
        private readonly IReadOnlyList<OrderEndpointRedirection> redirections;

        public OrderEndpointRedirectionContext(IReadOnlyList<OrderEndpointRedirection> redirections)
        {
            this.redirections = redirections ?? throw new ArgumentNullException(nameof(redirections));
        }

        public bool TryGetRedirectedOrderEndpointName(string orderEndpointName, out string newOrderEndpointName)
        {
            // The first matching rule wins, so with rules A→B and A→C, A becomes B. The result is
            // not looked up again, so B is not redirected further.
            foreach (var redirection in redirections)
            {
                if (redirection.TryGetRedirectedOrderEndpointName(orderEndpointName, out newOrderEndpointName))
                {
                    return true;
                }
            }

            newOrderEndpointName = null;

            return false;
        }
    }
}
