using System.Threading;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a timeout helpers.</summary>
    public static class TimeoutHelper
    {
        /// <summary>Determines whether the timeout value is valid, may be infinity.</summary>
        public static bool IsTimeout(int value)
        {
            // Zero counts as valid here, so a non-blocking check passes; Timeout.Infinite is -1.
            return value >= 0 || value == Timeout.Infinite;
        }

        /// <summary>Determines whether the timeout value doesn't equals to zero is valid, may be infinity.</summary>
        public static bool IsNonzeroTimeout(int value)
        {
            // Like IsTimeout but rejects zero.
            return value > 0 || value == Timeout.Infinite;
        }
    }
}
