using System;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// A null delay means stop retrying. Any value means wait that long before the next attempt.
    /// </summary>
    public interface IRetryPolicy
    {
        /// <summary>
        /// Gets the delay before the next retry.
        /// </summary>
        /// <param name="context">Current execution context.</param>
        /// <returns>Null duration means "do not retry".</returns>
        TimeSpan? GetNextRetryDelay(RetryContext context);
    }
}
