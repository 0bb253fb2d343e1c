/*
 * Holds one origin-to-destination endpoint name pair. The constructor rejects null, empty or
 * whitespace names and any pair that maps a name to itself, so every instance holds two distinct,
 * non-blank names.
 */
using System;

namespace CyroRex.mPOS.OrderManagement.Redirections
{
    internal sealed class OrderEndpointRedirectionItem
    {
        public OrderEndpointRedirectionItem(string originEndpointName, string destinationEndpointName)
        {
            if (string.IsNullOrWhiteSpace(originEndpointName))
            {
                throw new ArgumentException($"'{nameof(originEndpointName)}' cannot be null or whitespace", nameof(originEndpointName));
            }

            if (string.IsNullOrWhiteSpace(destinationEndpointName))
            {
                throw new ArgumentException($"'{nameof(destinationEndpointName)}' cannot be null or whitespace", nameof(destinationEndpointName));
            }

            // String == is ordinal and case-sensitive, so Bar→bar is accepted.
            if (originEndpointName == destinationEndpointName)
            {
                throw new InvalidOperationException($"Invalid order redirection item - origin and destination order endpoint names must not match.");
            }

            OriginEndpointName = originEndpointName;
            DestinationEndpointName = destinationEndpointName;
        }

        public string OriginEndpointName { get; }

        public string DestinationEndpointName { get; }
    }
}
