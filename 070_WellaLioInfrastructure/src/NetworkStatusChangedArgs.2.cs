/*
 * Immutable event payload carrying one availability flag, fixed at construction.
 */
using System;

namespace WellaLio.Infrastructure
{
    public class NetworkStatusChangedArgs : EventArgs
    {
        public NetworkStatusChangedArgs(bool isAvailable)
        {
            IsAvailable = isAvailable;
        }

        public bool IsAvailable { get; }
    }
}
