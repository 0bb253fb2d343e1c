/*
 * Immutable description of an activity: a required message, plus an optional cancel action name
 * and cancellation token source. The constructors chain, so the message check always runs.
 */
using System;
using System.Threading;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public sealed class ActivityContext
    {
        public ActivityContext(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Invalid activity message.", nameof(message));
            }

            Message = message;
        }

        public ActivityContext(string message, string cancelActionName)
            : this(message)
        {
            // Left null by the one-argument constructor. CancellationTokenSource likewise stays
            // null unless the three-argument constructor is used.
            CancelActionName = cancelActionName;
        }

        public ActivityContext(string message, string cancelActionName, CancellationTokenSource cancellationTokenSource)
            : this(message, cancelActionName)
        {
            CancellationTokenSource = cancellationTokenSource;
        }

        public string Message { get; }

        public string CancelActionName { get; }

        public CancellationTokenSource CancellationTokenSource { get; }

        /// <summary>
        /// Lets a plain string be passed where a context is expected; a null or empty string still
        /// throws ArgumentException through this conversion.
        /// </summary>
        public static implicit operator ActivityContext(string message) => new ActivityContext(message);
    }
}
