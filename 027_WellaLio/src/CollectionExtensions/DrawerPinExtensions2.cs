/*
 * Translates a drawer pin into a FailureReason value: Pin2 gives Timeout and Pin5 gives Cancelled.
 * Any other pin throws NotImplementedException.
 */
using Messages;
using Protocol;
using System;

namespace CollectionExtensions
{
    internal static class DrawerPinExtensions2
    {
        public static FailureReason ToDrawerPinType(this global::WellaLio.Core.Data.DrawerPin pin)
        {
            return pin switch
            {
                global::WellaLio.Core.Data.DrawerPin.Pin2 => FailureReason.Timeout,
                global::WellaLio.Core.Data.DrawerPin.Pin5 => FailureReason.Cancelled,
                _ => throw new NotImplementedException(Strings.LH()),
            };
        }
    }
}
