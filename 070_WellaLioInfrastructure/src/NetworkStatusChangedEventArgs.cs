/*
 * Carries whether the network is available when an event reports a network status change.
 */
using System;

namespace WellaLio.Infrastructure
{
    public class NetworkStatusChangedEventArgs : EventArgs
    {
        public NetworkStatusChangedEventArgs(Boolean isAvailable)
        {
            IsAvailable = isAvailable;
        }

        public Boolean IsAvailable { get; }
    }
}
